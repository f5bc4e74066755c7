/*
 * Starts the desktop app against a freshly reset store and checks what it shows on start. It
 * covers the login panel and its texts, the message shown when another copy already listens on the
 * single-instance channel, and the new-version notice. It also checks that a kept session comes
 * back logged in with its queue synced. Each test quits its host in a finally block, so a failed
 * assertion does not leave the app running into the next test.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Messaging;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these tests share the store and the
    /// app's data without overlapping.
    /// </summary>
    [Collection("Store")]
    public class DesktopStartTests
    {
        [Fact]
        public void FreshStartOpensTheLoginPanelWithTheStoreTexts()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.LoginOpen(), "the login panel");
                Assert.Equal("Centro de descargas", host.Text("ctrlLogin/txtLoginTitle"));
                Assert.Equal("v3.2.4.0", host.Text("ctrlLogin/lblVersion"));
                // The message panel must be fully collapsed at start, not merely empty.
                Assert.Equal(Visibility.Collapsed, host.OnUI(() => host.Find("ctrlMessage").Visibility));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void SecondCopyShowsAlreadyRunning()
        {
            Store.Fresh();
            // Listening on the name before the app starts makes the app the second copy, so its
            // own registration finds the name taken.
            var firstCopy = new LocalMessageReceiver("singleinstance");
            firstCopy.Listen();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlMessage") && host.Text("ctrlMessage/Title") == "Centro de descargas abierto", "the AlreadyRunning message");
            }
            finally
            {
                host.Quit();
                // The listener is disposed only after the app quits, so the name stays taken for
                // the app's whole run.
                firstCopy.Dispose();
            }
        }

        [Fact]
        public void NewVersionFoundAtStartIsNoticedInTheStoresWords()
        {
            Store.Fresh();
            var host = Desktop.Start(updateAvailable: true);
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                host.Until(() => host.Shows("ctrlMessage") && host.Text("ctrlMessage/Title") == "Nueva versión", "the new-version notice");
                Assert.Equal("Hay una nueva versión del centro de descargas. Instálala para seguir descargando.", host.Text("ctrlMessage/Description"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void KeptSessionIsRestoredAndSyncedOnTheNextStart()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                // Logging in with keep set stores the session for the next start.
                host.LogIn(keep: true);
            }
            finally
            {
                host.Quit();
            }

            // keepStore carries the first run's stored data into this start, so the session is
            // restored without the login panel and the two queued videos are listed.
            host = Desktop.Start(keepStore: true);
            try
            {
                host.Until(() => host.UserName() == "Ana Lopez"
                    && PlayerOOB.Helper.VisualStateHelper.IsCurrent(host.Find("userControl/LayoutRoot"), "SyncCloseState"), "the kept user and the queue synced");
                Assert.Equal(2, host.OnUI(() => ((ListBox)host.Find("cmbVideos")).Items.Count));
                Assert.False(host.Shows("ctrlLogin"));
                Assert.True(host.OnUI(() => ((Control)host.Find("btnSync")).IsEnabled));
            }
            finally
            {
                host.Quit();
            }
        }
    }
}
