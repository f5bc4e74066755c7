/*
 * Plays videos from the downloads list and drives the player. A bought video is refused by the
 * licence server, and the store's two attach limits each give their own description. When the
 * store no longer has the purchase, playing shows the ended rent and moves the item to
 * RenewLicense, and a video still downloading is refused. Volume and mute are saved and survive a
 * restart; full screen toggles with its checkbox and Escape leaves it. The Playback helpers act on
 * the list's first item: Status reads it, LogInWithAReadyVideo waits for its download, and
 * PlayRefused clicks a button and returns the new message's title.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Web.Media.SmoothStreaming;
using PlayerOOB.Helper;
using PlayerOOB.UI;
using PlayerOOB.UI.Entity;
using SlLauncher;
using Xunit;

namespace PlayerOOB.Tests
{
    [Collection("Store")]
    public class PlaybackTests
    {
        [Fact]
        public void BoughtVideoIsRefusedByTheLicenceServerAndByTheStoresAttachLimits()
        {
            var store = Store.Fresh();
            store.MarkPurchase("1001", "5001");
            var host = Desktop.Start();
            try
            {
                host.LogInWithAReadyVideo();
                // Before any RefuseLicence the refusal gets the general licence-problem title; for
                // the attach reasons below only the descriptions are checked.
                Assert.Equal("Problema con la licencia", host.PlayRefused("buttonPlay"));
                store.RefuseLicence("1001", "5001", "attach_error_accountattachraiselimit");
                host.PlayRefused("buttonPlay");
                Assert.Equal("Tu cuenta llegó al límite de dispositivos. Libera uno en Mis dispositivos.", host.Text("ctrlMessage/Description"));
                store.RefuseLicence("1001", "5001", "attach_error_purchaseattachraiselimit");
                host.PlayRefused("buttonPlay");
                Assert.Equal("Este video llegó al límite de dispositivos en que puede verse.", host.Text("ctrlMessage/Description"));

                host.Click("ctrlMessage/btnOK");
                // After OK the item stays Ready and the player has no source, so a refused licence
                // opens nothing.
                Assert.Equal(Video.Status.Ready, host.Status());
                Assert.Null(host.OnUI(() => ((SmoothStreamingMediaElement)host.Find("ctrlPlayer/mediaPlayer")).SmoothStreamingSource));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void NotBoughtShowsTheEndedRentAndRenewAsksTheStoreAgain()
        {
            var bought = Store.Fresh();
            bought.MarkPurchase("1001", "5001");
            var host = Desktop.Start();
            try
            {
                host.LogInWithAReadyVideo();
                // The download's last requests (tracking, then remove_queue) end before that store goes.
                host.Until(() => bought.TrackingHits.Count > 0, "the tracking hit");
                System.Threading.Thread.Sleep(500);
                // A fresh store has no purchase for 5001, so the next play finds the video not
                // bought.
                Store.Fresh();
                Assert.Equal("Renta terminada", host.PlayRefused("buttonPlay"));
                host.Click("ctrlMessage/btnOK");
                // Acknowledging the ended rent moves the item to RenewLicense.
                Assert.Equal(Video.Status.RenewLicense, host.Status());

                // Renew asks the store again, which still has no purchase, so the item keeps Renew
                // and no Play button.
                Assert.Equal("Renta terminada", host.PlayRefused("buttonRenew"));
                Assert.True(host.Shows("cmbVideos/#0/buttonRenew") && !host.Shows("cmbVideos/#0/buttonPlay"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void VideoStillDownloadingIsNotPlayed()
        {
            var store = Store.Fresh();
            store.MarkPurchase("1001", "5001");
            // Three seconds per media request keeps the video Downloading for the whole test.
            store.MediaDelay = TimeSpan.FromSeconds(3);
            var host = Desktop.Start();
            try
            {
                host.LogIn();
                host.Until(() => host.Status() == Video.Status.Downloading, "the download");
                // While downloading, the item shows the disabled play button, and clicking it
                // still answers with a message.
                Assert.Equal("Descarga en curso", host.PlayRefused("buttonPlayDisabled"));
                Assert.Equal("El video aún se está descargando. Mientras tanto puedes verlo en el navegador.", host.Text("ctrlMessage/Description"));
                // The refusal leaves the download running.
                Assert.Equal(Video.Status.Downloading, host.Status());

                // Paused, the transfer ends here rather than in the next test's run.
                host.Click("ctrlMessage/btnOK");
                host.Click("cmbVideos/#0/buttonPause");
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void VolumeAndMuteAreSavedFullScreenTogglesAndEscapeLeavesIt()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                // Offline reaches the player without logging in; the volume starts at 0.5.
                host.Click("ctrlLogin/btnOffline");
                Assert.Equal(0.5, host.MediaVolume());
                // The slider is in hundredths of the volume: 30 gives 0.3, as the restart below
                // checks.
                host.OnUI(() => ((SliderEx)host.Find("ctrlPlayer/ctrlBar/sldVolume")).Value = 30);
                host.Click("ctrlPlayer/ctrlBar/chkMute");
                Assert.True(host.OnUI(() => ((SmoothStreamingMediaElement)host.Find("ctrlPlayer/mediaPlayer")).IsMuted));
                // The mute is saved to the isolated-storage settings at once, on the click.
                Assert.Equal(true, host.OnUI(() => IsolatedStorageSettings.ApplicationSettings["isMuted"]));

                host.Click("ctrlPlayer/ctrlBar/chkFullScreen");
                Assert.True(host.OnUI(() => Application.Current.Host.Content.IsFullScreen && VisualStateHelper.IsCurrent(host.Find("userControl/LayoutRoot"), "FullScreenState")));
                // In full screen the downloads list is not shown.
                Assert.False(host.Shows("ctrlMisDescargas"));
                host.Key("ctrlPlayer", Key.Escape);
                // Escape both leaves full screen and unchecks the full-screen checkbox.
                Assert.False(host.OnUI(() => Application.Current.Host.Content.IsFullScreen || ((CheckBox)host.Find("ctrlPlayer/ctrlBar/chkFullScreen")).IsChecked == true));

                // No media is open: Space and play/pause start nothing.
                host.Key("ctrlPlayer", Key.Space);
                host.Click("ctrlPlayer/ctrlBar/chkPlayPause");
                Assert.Equal(SmoothStreamingMediaElementState.Closed, host.OnUI(() => ((SmoothStreamingMediaElement)host.Find("ctrlPlayer/mediaPlayer")).CurrentState));
                Assert.False(host.Shows("ctrlMessage"));
            }
            finally
            {
                host.Quit();
            }

            // With the store kept, the restart restores the volume 0.3 and the slider position 30
            // from the saved settings.
            host = Desktop.Start(keepStore: true);
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                Assert.Equal(0.3, host.MediaVolume());
                Assert.Equal(30, host.OnUI(() => ((SliderEx)host.Find("ctrlPlayer/ctrlBar/sldVolume")).Value));
            }
            finally
            {
                host.Quit();
            }
        }
    }

    /// <summary>The first item of "Mis descargas" and the player, read and driven in tests.</summary>
    internal static class Playback
    {
        /// <summary>
        /// Returns null when there is no first item or its DataContext is not a Video.
        /// </summary>
        public static Video.Status? Status(this Host host) => host.OnUI(() => (host.Find("cmbVideos/#0")?.DataContext as Video)?.VideoStatus);

        public static double MediaVolume(this Host host) => host.OnUI(() => ((SmoothStreamingMediaElement)host.Find("ctrlPlayer/mediaPlayer")).Volume);

        /// <summary>Ana logs in; the sync downloads her bought "El viaje" (the list's first item).</summary>
        public static void LogInWithAReadyVideo(this Host host)
        {
            host.LogIn();
            host.Until(() => host.Status() == Video.Status.Ready, "the download", 30);
        }

        /// <summary>Clicks the first item's button and waits for the message; its title.</summary>
        public static string PlayRefused(this Host host, string button)
        {
            // An open message is closed first, so the wait below sees the new message and not an
            // old one.
            if (host.Shows("ctrlMessage")) host.Click("ctrlMessage/btnOK");
            host.Click("cmbVideos/#0/" + button);
            host.Until(() => host.Shows("ctrlMessage"), "the message");
            return host.Text("ctrlMessage/Title");
        }
    }
}
