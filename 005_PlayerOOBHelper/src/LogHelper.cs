using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media;
using Microsoft.Web.Media.SmoothStreaming;

namespace PlayerOOB.Helper
{
    public class LogHelper
    {
        #region Constants.

        private const string cFileNameLog = "CentroDeDescarga.log";
        private const string cFileNameNoObfuscate = "NoObfuscate.log";

        public static bool IsOOB { get; set;}
        public static string LogLines { get; set; }
        #endregion Constants.
        /// <summary>
        /// Size in bytes at or above which the file is deleted before the next append. A single
        /// entry can therefore push the file past this limit.
        /// </summary>
        public static float TruncateFileSize = 10000000;
        public static bool Obfuscate = true;

        public static void SaveLog(string text)
        {
            if (IsOOB)
            {
                try
                {
                    //OOB - Salva arquivo na pasta Documentos
                    String logFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        cFileNameLog);
                    String logFileNoObfuscate = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        cFileNameNoObfuscate);


                    IObfuscator obfuscator = new NoObfuscator();
                    if (Obfuscate && !File.Exists(logFileNoObfuscate))
                    {
                        obfuscator = new XorObfuscator();
                    }

                    // The timestamp is month/day/two-digit year, then 24-hour time with no leading
                    // zero on the hour, then the UTC offset.
                    StringSurrounder s = new StringSurrounder("<line " + DateTime.Now.ToString("MM/dd/yy H:mm:ss zzz") + " >", "</line>");

                    StreamWriter w;
                    if (File.Exists(logFile))
                    {
                        FileInfo logFI = new FileInfo(logFile);
                        if (logFI.Length >= TruncateFileSize)
                        {
                            File.Delete(logFile);
                        }
                    }

                    w = File.AppendText(logFile);

                    w.WriteLine(s.Surround(obfuscator.Obfuscate(text)));
                    w.Close();

                }
                catch
                {

                }
            }
            else
            {
                // Entries are joined with no separator. A null LogLines is treated as empty by
                // string concatenation.
                LogLines += text;
            }
        }

        public static void SaveLog(string text, Exception ex)
        {
            SaveLog(text + " " + ex.Message);
            // The stack trace goes in as a separate entry after the message.
            if (ex.StackTrace != null)
            {
                SaveLog(ex.StackTrace);
            }

        }
        
        public static void SaveLog(string text, CacheResponse resp)
        {
            // The text entry is written even when resp is null.
            SaveLog(text);

            if (resp != null)
            {
                SaveLog("ContentType: " + resp.ContentType);
                SaveLog("ContentLength: " + resp.ContentLength);

                SaveLog("ContinueProcessing: " + resp.ContinueProcessing.ToString());
                SaveLog("ExpiryTime: " + resp.ExpiryTime);

                if (resp.Headers != null)
                {
                    foreach (string headerName in resp.Headers.AllKeys)
                    {
                        SaveLog("Header " + headerName + ": " + resp.Headers[headerName]);
                    }
                }

                if (resp.Response != null)
                {
                    SaveLog("Response.Length: " + resp.Response.Length);
                    SaveLog("Response.Position: " + resp.Response.Position);

                    SaveLog("Response.CanRead: " + resp.Response.CanRead.ToString());
                    SaveLog("Response.CanSeek: " + resp.Response.CanSeek.ToString());
                    SaveLog("Response.CanWrite: " + resp.Response.CanWrite.ToString());

                    SaveLog("Response.CanTimeout: " + resp.Response.CanTimeout.ToString());

                    // Hashing reads the stream to its end, so its position is put back after. The
                    // hash bytes are decoded as UTF-8 text, not as hex.
                    long position = resp.Response.Position;
                    // ComputeHash reads from the current position, so the hash covers only the
                    // bytes from there to the end.
                    SHA1Managed sha1 = new SHA1Managed();
                    byte[] hash = sha1.ComputeHash(resp.Response);
                    resp.Response.Position = position;
                    string enc = Encoding.UTF8.GetString(hash, 0, hash.Length);
                    SaveLog("Response.hash: " + enc);
                }

                SaveLog("StatusCode: " + resp.StatusCode);
                SaveLog("StatusDescription: " + resp.StatusDescription);
            }
        }

        public static void SaveLog(string text, MediaLicense ml, String KID)
        {
            // No space is added before kid, so the text Loaded gives Loadedkid: followed by the
            // id.
            SaveLog(text + "kid: " + KID);

            if (ml != null)
            {
                SaveLog("MediaLicense.ExpirationDate: " + ml.ExpirationDate);

                SaveLog("MediaLicense.KeyId: " + ml.KeyId);
                SaveLog("MediaLicense.UplinkKeyId: " + ml.UplinkKeyId);

                SaveLog("MediaLicense.Usable: " + ml.Usable.ToString());
            }
        }
    }
}
