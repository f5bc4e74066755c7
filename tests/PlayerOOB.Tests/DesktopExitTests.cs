/*
 * Starts the desktop app against a fresh store and checks two exit paths. An exception thrown on
 * the UI dispatcher must show in the ctrlMessage panel, titled Error, with the exception's text.
 * After a login, quitting must write the user and their queued videos to isolated storage under
 * est_users. Each test quits the host in a finally block.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using PlayerOOB.Helper;
using PlayerOOB.UI.Entity;
using Xunit;

namespace PlayerOOB.Tests
{
    [Collection("Store")]
    public class DesktopExitTests
    {
        [Fact]
        public void UnhandledErrorShowsTheErrorMessage()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                // BeginInvoke queues the throw, so it is raised on the UI thread outside any
                // caller's try block and only the app's unhandled-error path can catch it.
                Dispatcher.Main.BeginInvoke(() => throw new InvalidOperationException("Fallo inesperado"));
                host.Until(() => host.Shows("ctrlMessage") && host.Text("ctrlMessage/Description") == "Fallo inesperado", "the error message");
                Assert.Equal("Error", host.Text("ctrlMessage/Title"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void ExitSavesTheUsersWithTheirVideos()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.LogIn();
                // Nothing is bought, so both queued videos end in Error; only the exit saves them.
                host.Until(() => ((ListBox)host.Find("cmbVideos")).Items.Cast<Video>().Count(v => v.VideoStatus == Video.Status.Error) == 2, "the refused downloads");
            }
            finally
            {
                host.Quit();
            }

            // Read after Quit, so this is what the exit wrote. The group ids are sorted because
            // the saved order is not checked.
            Users saved = IsolatedStorageHelper.LoadContentFromIsoStorageAll("est_users").XmlDeserializeFromString<Users>();
            Assert.Equal(new[] { "5001", "5002" }, saved.GetUser("1001").Videos.Select(v => v.Group_id).OrderBy(g => g));
        }
    }
}
