using System;
using System.IO;
using PlayerOOB.Helper;
using Xunit;

namespace PlayerOOB.Tests
{
    [Collection("Store")]
    public class LogTests
    {
        private static string LogFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CentroDeDescarga.log");
        private static string NoObfuscateFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "NoObfuscate.log");

        [Fact]
        public void OutOfBrowserLinesAreObfuscatedUnlessNoObfuscateExists()
        {
            // IsOOB is static, so the finally block resets it and deletes the marker to leave
            // later tests unaffected.
            LogHelper.IsOOB = true;
            try
            {
                File.Delete(NoObfuscateFile);
                LogHelper.SaveLog("first plain line");
                string obfuscated = File.ReadAllText(LogFile);
                // The encoded output still starts with a line element; only its text is hidden.
                Assert.StartsWith("<line ", obfuscated);
                Assert.DoesNotContain("first plain line", obfuscated);

                // An empty marker file is enough; only its presence is checked.
                File.WriteAllText(NoObfuscateFile, "");
                LogHelper.SaveLog("second plain line");
                Assert.Contains("second plain line</line>", File.ReadAllText(LogFile));
            }
            finally
            {
                File.Delete(NoObfuscateFile);
                LogHelper.IsOOB = false;
            }
        }

        [Fact]
        public void InBrowserLinesAreKeptInMemory()
        {
            LogHelper.IsOOB = false;
            LogHelper.LogLines = "";
            // The exception's message follows the text after a space, giving "one boom".
            LogHelper.SaveLog("one", new InvalidOperationException("boom"));
            Assert.StartsWith("one boom", LogHelper.LogLines);

            // A logged cache response is still whole for its reader.
            var response = new Microsoft.Web.Media.SmoothStreaming.CacheResponse { Response = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("fragment")) };
            LogHelper.SaveLog("cache", response);
            Assert.Equal("fragment", new StreamReader(response.Response).ReadToEnd());
        }
    }

    [Collection("Store")]
    public class GuidHelperTests
    {
        [Fact]
        public void DeviceGuidIsKeptAcrossReads()
        {
            Guid first = GuidHelper.Guid;
            Assert.NotEqual(Guid.Empty, first);
            Assert.Equal(first, GuidHelper.Guid);
        }
    }
}
