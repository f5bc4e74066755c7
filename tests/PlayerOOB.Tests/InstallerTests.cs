/*
 * Runs the installer's custom action under Mono for install and then uninstall, and checks the
 * record file the sllauncher tool writes. Install leaves one tab-separated line with the xap's
 * origin URI, the installed xap path and the shortcut targets, and uninstall empties it. Mono
 * starts the WindowsInstaller.exe build with XDG_DATA_HOME set to a test folder, where the record
 * lands under "Microsoft Silverlight". It also puts the sllauncher build first on PATH, so that
 * build is the one found.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// The custom action, run under Mono by the installer's example, installs and uninstalls
    /// through the sllauncher stand-in.
    /// </summary>
    public class InstallerTests
    {
        [Fact]
        public void InstallRecordsTheXapAndOriginAndUninstallRemovesThem()
        {
            string root = Repo.Root;
            string dataHome = Path.Combine(TestHome.Path, "installer");
            string record = Path.Combine(dataHome, "Microsoft Silverlight", "installed.txt");
            string target = Path.Combine(TestHome.Path, "Program Files", "PlayerOOB");

            Assert.Contains("install done", Mono(root, dataHome, "install", target));
            Assert.Equal(Config.CurrentConfig.OriginUriXap + "\t" + Path.Combine(target, "PlayerSSV3.est.xap") + "\tdesktop+startmenu",
                File.ReadAllText(record).Trim());

            Assert.Contains("uninstall done", Mono(root, dataHome, "uninstall", target));
            Assert.Equal("", File.ReadAllText(record).Trim());
        }

        /// <summary>
        /// Returns everything the action printed, read to the end before waiting for exit.
        /// </summary>
        private static string Mono(string root, string dataHome, string action, string target)
        {
            // Redirecting standard output requires UseShellExecute to be false.
            var info = new ProcessStartInfo("mono")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            };
            info.ArgumentList.Add(Path.Combine(root, "stubs", "WindowsInstaller", "bin", "Debug", "net48", "WindowsInstaller.exe"));
            info.ArgumentList.Add(action);
            info.ArgumentList.Add(target);
            info.Environment["XDG_DATA_HOME"] = dataHome;
            // PATH entries are joined with ':' as on Unix.
            info.Environment["PATH"] = Path.Combine(root, "stubs", "sllauncher", "bin", "Debug", "net10.0") + ":" + info.Environment["PATH"];
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
