/*
 * Registers the Silverlight out-of-browser application with the system after setup and removes it
 * on uninstall. It does so by running sllauncher.exe with install or uninstall switches. Both
 * paths use the origin from Config.CurrentConfig.OriginUriXap and write failures to the
 * Application event log under the source "MyApp".
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;

namespace PlayerOOB.CustomInstaller
{
    [RunInstaller(true)]
    public class CustomInstaller : Installer
    {
        public EventLog log;

        public const string cFileName = "PlayerSSV3.est.xap";
        private string Launcher => string.Format(@"{0}\Microsoft Silverlight\sllauncher.exe", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));

        private string XAP
        {
            get
            {
                // INSTALLDIR must be supplied as a non-empty installer parameter; otherwise
                // Substring or the null access throws, which Install catches and logs.
                string installDir = Context.Parameters["INSTALLDIR"];
                return string.Format(@"{0}{1}", installDir.Substring(0, installDir.Length - 1), cFileName);
            }
        }
      
        protected override void OnAfterInstall(IDictionary savedState)
        {
            // The source must be registered before the EventLog below can write entries under it.
            if (!EventLog.SourceExists("MyApp"))
                EventLog.CreateEventSource("MyApp", "Application");

            // The log is created before Install runs, so its catch block has somewhere to write.
            log = new EventLog { Source = "MyApp" };
            Install();
            base.OnAfterInstall(savedState);
        }

        public override void Uninstall(IDictionary savedState)
        {
            // Uninstall runs in an installer of its own, where OnAfterInstall never made the log.
            log = log ?? new EventLog { Source = "MyApp" };
            Uninstall();
            base.Uninstall(savedState);
        }

        private void Install()
        {
            try
            {
                string args = string.Format(@"/install:""{0}"" /origin:""{1}"" /shortcut:""desktop+startmenu"" /overwrite", XAP, Config.CurrentConfig.OriginUriXap);
                StartProcess(args);
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, so a failed launcher run does not fail
                // the surrounding setup.
                log?.WriteEntry(ex.Message, EventLogEntryType.Error);
            }
        }

        private void Uninstall()
        {
            try
            {
                string args = string.Format(@"/uninstall /origin:""{0}""", Config.CurrentConfig.OriginUriXap);
                StartProcess(args);
            }
            catch (Exception ex)
            {
                log?.WriteEntry(ex.Message, EventLogEntryType.Error);
            }
        }

        private void StartProcess(string args)
        {
            var info = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                FileName = Launcher,
                Arguments = args
            };

            using (Process p = Process.Start(info))
            {
                // Draining the redirected output blocks until the launcher closes it, so the
                // install or uninstall step waits for sllauncher to finish its work.
                p.StandardOutput.ReadToEnd();
            }
        }
    }
}
