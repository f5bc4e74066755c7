/*
 * Drives downloads end to end through the desktop app against the test store. A bought video goes
 * through sync, download and ready, with its files on disk, a tracking hit and its queue entry
 * removed. Unbought videos end in Error and can be retried, the page's timer picks up later queue
 * entries, and pause, delete, media failure and the limit of two concurrent downloads are each
 * tested. The Downloads helpers read the cmbVideos list box on the UI thread: Video finds a
 * group's item, Item builds its path for Click and Shows, and Follow records one video's status
 * changes while polling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;
using PlayerOOB.StoreApi;
using PlayerOOB.UI;
using PlayerOOB.UI.Entity;
using SlLauncher;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// The shared collection keeps these tests from running alongside others that reset the same
    /// store.
    /// </summary>
    [Collection("Store")]
    public class DownloadTests
    {
        [Fact]
        public void ABoughtVideoIsSyncedDownloadedTrackedAndLeavesTheQueue()
        {
            var store = Store.Fresh();
            // Only group 5001 is bought for user 1001; the other queued group, 5002, stays
            // unbought and must end in Error.
            store.MarkPurchase("1001", "5001");
            // A 20 ms delay per media request keeps the download slow enough for Follow to see a
            // percentage strictly between 0 and 100.
            store.MediaDelay = TimeSpan.FromMilliseconds(20);
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                host.Type("ctrlLogin/txtUserName", Ui.Ana);
                host.Type("ctrlLogin/txtPassword", "Prueba123");
                host.Click("ctrlLogin/btnLogin");
                var percents = new List<double>();
                // Follow records only changes of status, so the expected sequence has no repeats
                // even though it polls many times per status.
                List<Video.Status> seen = host.Follow("5001", Video.Status.Ready, v => percents.Add(v.PercentDownloaded));
                Assert.Equal(new[] { Video.Status.Synchronizing, Video.Status.Downloading, Video.Status.Ready }, seen);
                Assert.Contains(percents, p => p > 0 && p < 100);
                Assert.True(host.Shows(host.Item("5001") + "/buttonPlay"));
                Assert.Equal(100, host.OnUI(() => host.Video("5001").PercentDownloaded));

                // Documents/CentroDeDescarga/<user>/<video>: the manifest, 10 video and 10 audio fragments.
                string folder = Path.Combine(TestHome.Path, "Documents", "CentroDeDescarga", "1001", "5001_7001_SD");
                Assert.True(File.Exists(Path.Combine(folder, "Manifest")));
                // 21 files are the manifest plus 10 video and 10 audio fragments.
                Assert.Equal(21, Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length);
                // The tracking hit and the queue removal come after Ready, so they are waited on
                // rather than asserted at once.
                host.Until(() => store.TrackingHits.Any(h => h.Contains("group_id=5001")), "the tracking hit");
                host.Until(() => store.GetQueue("1001").All(e => e.GroupId != "5001"), "the queue entry removed");
                // The unbought 5002 has already ended in Error in the same sync.
                Assert.Equal(Video.Status.Error, host.OnUI(() => host.Video("5002").VideoStatus));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void NothingBoughtEndsInTheRefusalAndRetryDownloadsOnceBought()
        {
            var store = Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.LogIn();
                // With nothing bought, both queued groups end in Error; the ?. keeps the condition
                // false while the list has not got them yet.
                host.Until(() => host.Video("5001")?.VideoStatus == Video.Status.Error && host.Video("5002")?.VideoStatus == Video.Status.Error, "the store's refusal");
                // An errored item offers Renew instead of the disabled play button, shows no
                // message, and leaves both entries queued in the store.
                Assert.True(host.Shows("cmbVideos/#0/buttonRenew") && !host.Shows("cmbVideos/#0/buttonPlayDisabled"));
                Assert.False(host.Shows("ctrlMessage"));
                Assert.Equal(2, store.GetQueue("1001").Count);

                // The login starts its own sync, so the test waits for the sync button before
                // starting the manual one.
                host.Until(() => host.Shows("btnSync"), "the login's sync");
                host.Click("btnSync");
                host.Until(() => host.Shows("ctrlMessage"), "the manual sync's result");
                // Unlike the login's sync, the manual sync reports its result in the message
                // panel, which must be closed before the list can be used.
                Assert.Equal("Todos tus videos ya están descargados.", host.Text("ctrlMessage/Description"));
                host.Click("ctrlMessage/btnOK");

                // Marking the purchase before Renew makes the retried request succeed; the 30 is
                // given for a whole download.
                store.MarkPurchase("1001", "5001");
                host.Click(host.Item("5001") + "/buttonRenew");
                host.Until(() => host.Video("5001")?.VideoStatus == Video.Status.Ready, "the retried download", 30);
                Assert.True(host.Shows(host.Item("5001") + "/buttonPlay"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void AnEmptyQueueSaysSoAndTheTimerFetchesWhatIsQueuedLater()
        {
            var store = Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                host.Type("ctrlLogin/txtUserName", "luis@videoportal.test");
                host.Type("ctrlLogin/txtPassword", "Prueba456");
                host.Click("ctrlLogin/btnLogin");
                // Waiting until btnSync is enabled means the login's sync has ended, so the click
                // below starts a new sync.
                host.Until(() => host.Shows("btnSync") && host.OnUI(() => ((Button)host.Find("btnSync")).IsEnabled), "the login's sync");
                host.Click("btnSync");
                host.Until(() => host.Shows("ctrlMessage"), "the manual sync's result");
                // User 1002 starts with an empty queue, so the manual sync reports nothing
                // pending.
                Assert.Equal("No tienes videos pendientes de descarga.", host.Text("ctrlMessage/Description"));
                host.Click("ctrlMessage/btnOK");

                // Enqueued after the manual sync, this entry can reach the list only through the
                // page's timer.
                store.Enqueue(new QueueEntry { UserId = "1002", GroupId = "5003", ContentId = "7003", Dubsub = "ES", Quality = "SD" });
                // The timer is MainPage's private _timer field, read by reflection on the UI
                // thread.
                DispatcherTimer timer = host.OnUI(() => (DispatcherTimer)typeof(MainPage).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Page()));
                // The app sets 900 seconds (15 minutes); the test then shortens it to 100 ms so
                // the next tick comes soon.
                Assert.Equal(TimeSpan.FromSeconds(900), timer.Interval);
                Assert.True(timer.IsEnabled);
                host.OnUI(() => timer.Interval = TimeSpan.FromMilliseconds(100));
                // 5003 is not bought, so the timer's sync ends it in Error, and unlike a manual
                // sync it opens no message.
                host.Until(() => host.Video("5003")?.VideoStatus == Video.Status.Error, "the timer's sync");
                Assert.False(host.Shows("ctrlMessage"));

                // The same title in another quality is another download.
                store.Enqueue(new QueueEntry { UserId = "1002", GroupId = "5003", ContentId = "7003", Dubsub = "ES", Quality = "HD" });
                // Two items with group 5003 show that an entry differing only in quality is listed
                // separately.
                host.Until(() => ((ListBox)host.Find("cmbVideos")).Items.Cast<Video>().Count(v => v.Group_id == "5003") == 2, "the HD entry");
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void APausedDownloadStaysStoppedAndResumesAfterARestart()
        {
            var store = Store.Fresh();
            store.MarkPurchase("1001", "5001");
            // 100 ms per fragment leaves time to pause before all 21 files land.
            store.MediaDelay = TimeSpan.FromMilliseconds(100);
            var host = Desktop.Start();
            try
            {
                host.LogIn(keep: true);
                host.Until(() => host.Shows("cmbVideos/#0/buttonPause"), "the download");
                host.Click("cmbVideos/#0/buttonPause");
                Assert.True(host.Shows("cmbVideos/#0/buttonResume") && !host.Shows("cmbVideos/#0/buttonPause"));

                // A fragment already on its way may still land; then nothing more.
                Thread.Sleep(300);
                // The first count is taken 300 ms after the pause, once a fragment already
                // requested has had time to land; the count 800 ms later must be the same.
                int files = Files("5001_7001_SD");
                Thread.Sleep(800);
                Assert.Equal(files, Files("5001_7001_SD"));
                // Fewer than 21 files shows the pause came before the download finished.
                Assert.True(files < 21);
                Assert.Equal(Video.Status.DownloadPaused, host.OnUI(() => host.Video("5001").VideoStatus));
            }
            finally
            {
                host.Quit();
            }

            // The kept session's next start lists it paused; resumed, it finishes and is tracked.
            host = Desktop.Start(keepStore: true);
            try
            {
                // Video is null until the restored session's list is loaded, so it is checked
                // before its Resume button is looked for.
                host.Until(() => host.Video("5001") != null && host.Shows(host.Item("5001") + "/buttonResume"), "the paused download after a restart");
                host.Click(host.Item("5001") + "/buttonResume");
                host.Until(() => host.Video("5001").VideoStatus == Video.Status.Ready, "the resumed download", 30);
                // Resuming after the restart completes the folder to all 21 files.
                Assert.Equal(21, Files("5001_7001_SD"));
                host.Until(() => store.TrackingHits.Any(h => h.Contains("group_id=5001")), "the tracking hit");
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void DeleteAsksFirstThenRemovesTheFilesAndTheEntry()
        {
            var store = Store.Fresh();
            store.MarkPurchase("1001", "5001");
            store.MediaDelay = TimeSpan.FromMilliseconds(50);
            var host = Desktop.Start();
            try
            {
                host.LogIn();
                // The Pause button showing means the download is under way when Delete is clicked.
                host.Until(() => host.Shows("cmbVideos/#0/buttonPause"), "the download");
                host.Click("cmbVideos/#0/buttonDelete");
                // Delete asks first through the message panel; Cancel closes it and keeps the
                // video.
                Assert.Equal("Borrar video", host.Text("ctrlMessage/Title"));
                host.Click("ctrlMessage/btnCancel");
                Assert.False(host.Shows("ctrlMessage"));
                Assert.NotNull(host.OnUI(() => host.Video("5001")));

                host.Click("cmbVideos/#0/buttonDelete");
                host.Click("ctrlMessage/btnOK");
                // OK removes the item at once, while the files and the queue entry go later, so
                // those are waited on below.
                Assert.Null(host.OnUI(() => host.Video("5001")));
                Assert.NotNull(host.OnUI(() => host.Video("5002")));
                host.Until(() => !Directory.Exists(PlayerOOBDownloader.GetVideoPath("1001", "5001_7001_SD")), "the files deleted");
                host.Until(() => store.GetQueue("1001").All(e => e.GroupId != "5001"), "the queue entry removed");
                // The stopped download writes nothing more.
                Thread.Sleep(500);
                // Half a second later the folder still does not exist, so the stopped download did
                // not recreate it.
                Assert.False(Directory.Exists(PlayerOOBDownloader.GetVideoPath("1001", "5001_7001_SD")));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void AFailedDownloadIsShownAndResumedOnceTheMediaIsBack()
        {
            var store = Store.Fresh();
            store.MarkPurchase("1001", "5001");
            // MediaFails makes the media requests fail, so the download stops part way.
            store.MediaFails = true;
            var host = Desktop.Start();
            try
            {
                host.LogIn();
                host.Until(() => host.Shows("ctrlMessage"), "the download error");
                Assert.Equal("Sin conexión", host.Text("ctrlMessage/Title"));
                // A failed download ends paused rather than in Error, which is why it can be
                // resumed below.
                Assert.Equal(Video.Status.DownloadPaused, host.OnUI(() => host.Video("5001").VideoStatus));
                host.Click("ctrlMessage/btnOK");

                // The media must be back before Resume so the resumed download can finish with all
                // 21 files.
                store.MediaFails = false;
                Assert.True(host.Shows("cmbVideos/#0/buttonResume"));
                host.Click("cmbVideos/#0/buttonResume");
                host.Until(() => host.Video("5001").VideoStatus == Video.Status.Ready, "the resumed download", 30);
                Assert.Equal(21, Files("5001_7001_SD"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void AtMostTwoDownloadAtOnceTheThirdWaitsPaused()
        {
            var store = Store.Fresh();
            // A third queue entry plus purchases for all three groups give three downloads that
            // want to start together.
            store.Enqueue(new QueueEntry { UserId = "1001", GroupId = "5003", ContentId = "7003", Dubsub = "ES", Quality = "SD" });
            foreach (string group in new[] { "5001", "5002", "5003" }) store.MarkPurchase("1001", group);
            store.MediaDelay = TimeSpan.FromMilliseconds(100);
            var host = Desktop.Start();
            try
            {
                host.LogIn();
                int most = 0;
                // At each poll of 5003 and then 5002, most keeps the highest number of items seen
                // in Downloading.
                host.Follow("5003", Video.Status.DownloadPaused, v => most = Math.Max(most, host.Downloading()));
                host.Follow("5002", Video.Status.Ready, v => most = Math.Max(most, host.Downloading()));
                host.Until(() => host.Video("5001").VideoStatus == Video.Status.Ready, "the first download");
                // A peak of exactly two means two ran together and a third never joined them.
                Assert.Equal(2, most);
                Assert.Equal(Video.Status.DownloadPaused, host.OnUI(() => host.Video("5003").VideoStatus));
                // The held-back 5003 has fewer than 21 files; clicking Resume downloads the rest.
                Assert.True(Files("5003_7003_SD") < 21);

                host.Click(host.Item("5003") + "/buttonResume");
                host.Until(() => host.Video("5003").VideoStatus == Video.Status.Ready, "the third download", 30);
            }
            finally
            {
                host.Quit();
            }
        }

        /// <summary>
        /// Counts every file under one of user 1001's video folders, giving 0 when the folder is
        /// not there yet or has been deleted.
        /// </summary>
        private static int Files(string video)
        {
            string folder = PlayerOOBDownloader.GetVideoPath("1001", video);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length : 0;
        }
    }

    /// <summary>Reading the "Mis descargas" list in tests (on the UI thread).</summary>
    internal static class Downloads
    {
        /// <summary>
        /// Runs on the caller's thread, so tests call it inside OnUI; it returns null while the
        /// group is not listed.
        /// </summary>
        public static Video Video(this Host host, string groupId) =>
            ((ListBox)host.Find("cmbVideos")).Items.Cast<Video>().FirstOrDefault(v => v.Group_id == groupId);

        /// <summary>The path of the group's list item.</summary>
        public static string Item(this Host host, string groupId) =>
            "cmbVideos/#" + host.OnUI(() => ((ListBox)host.Find("cmbVideos")).Items.Cast<Video>().ToList().FindIndex(v => v.Group_id == groupId));

        /// <summary>
        /// Counts the items whose status is Downloading; Follow calls it from its callback, which
        /// runs on the UI thread.
        /// </summary>
        public static int Downloading(this Host host) =>
            ((ListBox)host.Find("cmbVideos")).Items.Cast<Video>().Count(v => v.VideoStatus == UI.Entity.Video.Status.Downloading);

        /// <summary>
        /// Walks up the list box's parents until it reaches the MainPage holding it; it reads the
        /// tree, so it is called inside OnUI.
        /// </summary>
        public static MainPage Page(this Host host)
        {
            System.Windows.FrameworkElement e = host.Find("cmbVideos");
            while (!(e is MainPage)) e = (System.Windows.FrameworkElement)e.Parent;
            return (MainPage)e;
        }

        /// <summary>
        /// Reads the group's video at every turn of the UI thread (each also given to look) until it
        /// is in the final status; the statuses it went through, in order.
        /// </summary>
        public static List<Video.Status> Follow(this Host host, string groupId, Video.Status final, Action<Video> look = null, int seconds = 30)
        {
            // seen keeps each status in the order first met, adding one only when it differs from
            // the last, so Ready, Ready, Error gives Ready, Error.
            var seen = new List<Video.Status>();
            // The deadline is checked before each poll; on timeout the assertion message carries
            // the statuses seen so far and the visual tree.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            // The loop ends only when the last status seen is final; if the group is never listed,
            // seen stays empty until the timeout fails the test.
            while (seen.Count == 0 || seen[seen.Count - 1] != final)
            {
                Assert.True(DateTime.Now < end, "timed out following " + groupId + ": " + string.Join(", ", seen) + "\n" + host.Tree());
                // The lookup and look both run on the UI thread, so look may read the item and the
                // list freely.
                host.OnUI(() =>
                {
                    Video video = host.Video(groupId);
                    if (video != null && (seen.Count == 0 || seen[seen.Count - 1] != video.VideoStatus)) seen.Add(video.VideoStatus);
                    if (video != null && look != null) look(video);
                    return true;
                });
            }
            return seen;
        }
    }
}
