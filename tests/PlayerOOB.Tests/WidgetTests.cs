/*
 * Drives the store page's widget end to end. Widget-only tests start it in this process as an
 * in-browser app and read its page calls from the captured console. Tests that also need the
 * desktop app start that in-process and run the widget in a child sllauncher process, sending it
 * stdin commands and reading its stdout. The constructor gives each test its own install-record
 * folder and console capture, and Dispose undoes both. Tests with the desktop app end by waiting
 * for IsESTOpend to turn true, the handshake between the two.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PlayerOOB.UI.Entity;
using SlLauncher;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// The widget in the store's page and its messages to the desktop app. Both are
    /// Silverlight applications with process-wide state (Application.Current, the HTML bridge), so
    /// when both run, the widget runs in a child sllauncher process as the browser would.
    /// </summary>
    [Collection("Store")]
    public class WidgetTests : IDisposable
    {
        /// <summary>
        /// Appended to a mode and split by Widget at ',' and '=', so no value may contain either
        /// character.
        /// </summary>
        private const string Luis = "user_id=1002,user_hash=0f9e8d7c6b5a49382716f5e4d3c2b1a0";

        /// <summary>
        /// Kept so Dispose can restore the real console.
        /// </summary>
        private readonly TextWriter console = Console.Out;
        /// <summary>
        /// Receives all console output during the test, where the in-process widget's page calls
        /// show up as lines starting with "page: ".
        /// </summary>
        private readonly StringWriter page = new StringWriter();

        public WidgetTests()
        {
            // An install record of each test's own; the page's calls are printed on the console.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            Console.SetOut(page);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            // Unset again, as TestHome left it, so the next test does not see this test's install
            // record.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        }

        [Fact]
        public void WidgetLoadsAsDownloaderAndInstallsTheApp()
        {
            var host = Widget("mode=downloader," + Luis);
            try
            {
                // est_loaded is the page call that tells the page the widget is ready, so the
                // checks below start only after it.
                host.Until(() => page.ToString().Contains("page: est_loaded()"), "est_loaded");
                Assert.True(host.OnUI(() => State(host, "Downloader")));
                // With the fresh install-record folder from the constructor, the app starts out
                // not installed.
                Assert.Equal(false, host.Call("player", "IsESTInstalled"));

                host.Click("btnInstall");
                host.Until(() => State(host, "InstalledOK"), "InstalledOK");
                Assert.Equal(true, host.Call("player", "IsESTInstalled"));
                // Sender and event args are passed as nulls, and the widget asks the page to
                // navigate to centrodedescarga in _self.
                host.Call("player", "OpenApp_Click", null, null);
                Assert.Contains("page: navigate centrodedescarga: _self", host.OnUI(() => page.ToString()));
            }
            finally
            {
                // Quitting in finally keeps a failed assert from leaving the app running for the
                // next test in the collection.
                host.Quit();
            }
        }

        [Fact]
        public void DownloadWithNoDesktopAppIsNorun()
        {
            var host = Widget("mode=downloaderwithoutinstall," + Luis);
            try
            {
                Assert.Equal(true, host.Call("player", "SetVideo", "5003", "7003", "ES", "SD"));
                host.Call("player", "StartDownload");
                // No desktop app was started, so the page is sent est_onerror with the norun code.
                host.Until(() => page.ToString().Contains("page: est_onerror(norun, "), "est_onerror norun");
                Assert.Equal(false, host.Call("player", "IsESTOpend"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void InvalidVideosAreRefusedAndNothingIsSent()
        {
            var host = Widget("mode=downloaderwithoutinstall," + Luis);
            try
            {
                // An empty content id and option make SetVideo refuse the video.
                Assert.Equal(false, host.Call("player", "SetVideo", "5003", "", "", "SD"));
                Assert.Equal(false, host.Call("player", "Download", ""));
                // A truncated JSON list throws instead of returning false.
                Assert.ThrowsAny<Exception>(() => host.Call("player", "Download", "{\"download\":[{\"group_id\""));
                // First the six-argument form with an empty group id, then the bare form. Each
                // must leave its own refusal line in the widget's log.
                host.Call("player", "StartDownload", "1002", "0f9e8d7c6b5a49382716f5e4d3c2b1a0", "", "7003", "ES", "SD");
                host.Call("player", "StartDownload");

                string log = (string)host.Call("player", "Log");
                Assert.Contains("web: StartDownload invalid params", log);
                Assert.Contains("web: StartDownload not videos", log);
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void InstalledWidgetShakesHandsWithTheDesktopApp()
        {
            Store.Fresh();
            // Records the app's own XAP as installed so the widget finds a desktop app.
            InstallRecord.Install(Config.CurrentConfig.OriginUriXap, Config.CurrentConfig.OriginUriXap, "");
            var desktop = Desktop.Start();
            try
            {
                // An open login panel shows the desktop app is up before the widget process
                // starts.
                desktop.Until(() => desktop.LoginOpen(), "the desktop app");
                using (var widget = new WidgetProcess("mode=downloader," + Luis))
                {
                    widget.UntilOpend();
                }
            }
            finally
            {
                desktop.Quit();
            }
        }

        [Fact]
        public void PageDownloadsArriveInTheAppsListAndStopAtTheStoresRefusal()
        {
            Store.Fresh();
            var desktop = Desktop.Start();
            try
            {
                desktop.Until(() => desktop.LoginOpen(), "the login panel");
                desktop.Type("ctrlLogin/txtUserName", "luis@videoportal.test");
                desktop.Type("ctrlLogin/txtPassword", "Prueba456");
                desktop.Click("ctrlLogin/btnLogin");
                // The login panel closing marks a successful login.
                desktop.Until(() => !desktop.LoginOpen(), "the login");
                using (var widget = new WidgetProcess("mode=downloaderwithoutinstall," + Luis))
                {
                    widget.Send("call Download {\"download\":[{\"group_id\":\"5003\",\"content_id\":\"7003\",\"preferred_dubsub_option\":\"ES\",\"quality\":\"SD\"}]}");
                    widget.Send("call StartDownload");
                    // The six-argument form over stdin separates its arguments with " | ".
                    widget.Send("call StartDownload 1002 | 0f9e8d7c6b5a49382716f5e4d3c2b1a0 | 5001 | 7001 | ES | SD");
                    desktop.Until(() => Videos(desktop) == "5001 Error, 5003 Error", "both downloads refused in the list");
                    widget.UntilOpend();
                }
            }
            finally
            {
                desktop.Quit();
            }
        }

        /// <summary>
        /// Turns "a=1,b=2" into init params {a: 1, b: 2} and starts the widget in this process as
        /// an in-browser app with a cleared store.
        /// </summary>
        private static Host Widget(string initParams) =>
            Desktop.Start(inBrowser: true, initParams: initParams.Split(',').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]));

        /// <summary>
        /// True when LayoutRoot's current visual state is the named one.
        /// </summary>
        private static bool State(Host host, string state) => PlayerOOB.Helper.VisualStateHelper.IsCurrent(host.Find("LayoutRoot"), state);

        /// <summary>
        /// Each entry is the group id and status, sorted and joined, for example "5001 Error, 5003
        /// Error".
        /// </summary>
        private static string Videos(Host desktop) => string.Join(", ", ((ItemsControl)desktop.Find("cmbVideos")).Items
            .Cast<Video>().Select(v => v.Group_id + " " + v.VideoStatus).OrderBy(v => v));

        /// <summary>The widget in a page of its own: an sllauncher process driven through its commands.</summary>
        private sealed class WidgetProcess : IDisposable
        {
            private readonly Process process;
            private readonly StringBuilder output = new StringBuilder();

            public WidgetProcess(string initParams)
            {
                var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
                // Runs the built sllauncher stub, so a Debug net10.0 build of it must exist under
                // the checkout.
                info.ArgumentList.Add(Path.Combine(Repo.Root, "stubs", "sllauncher", "bin", "Debug", "net10.0", "sllauncher.dll"));
                info.ArgumentList.Add("/browser");
                info.ArgumentList.Add("/initParams:" + initParams);
                process = Process.Start(info);
                // The handler runs on another thread, so output is locked here and in Output.
                process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                // Polls every 100 ms for up to 15 s. On timeout the assert fails the test with the
                // output so far.
                for (DateTime end = DateTime.Now.AddSeconds(15); !Output().Contains("page: est_loaded()"); System.Threading.Thread.Sleep(100))
                    Assert.True(DateTime.Now < end, "the widget never loaded\n" + Output());
            }

            private string Output()
            {
                lock (output) return output.ToString();
            }

            public void Send(string command) => process.StandardInput.WriteLine(command);

            /// <summary>Asks IsESTOpend until the widget has had the desktop app's handshake.</summary>
            public void UntilOpend()
            {
                for (DateTime end = DateTime.Now.AddSeconds(15); ; System.Threading.Thread.Sleep(200))
                {
                    // Clearing first keeps an earlier round's answer from matching.
                    lock (output) output.Clear();
                    Send("call IsESTOpend");
                    // Gives the child time to print its answer. With the loop's own pause, each
                    // round takes about 400 ms.
                    System.Threading.Thread.Sleep(200);
                    if (Output().Contains("= True")) return;
                    Assert.True(DateTime.Now < end, "no handshake from the desktop app\n" + Output());
                }
            }

            public void Dispose()
            {
                Send("quit");
                // Gives the child 10 s to quit, then kills it so the test run does not hang.
                if (!process.WaitForExit(10000)) process.Kill();
                process.Dispose();
            }
        }
    }
}
