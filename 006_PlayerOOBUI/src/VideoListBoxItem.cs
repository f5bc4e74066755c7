/*
 * A list item bound to a Video that maps the video's status, HD flag and expiration date to named
 * visual states of its template. It also turns clicks on the template's buttons into status
 * changes and requests sent through the VideoItemEventsService singleton. Button handlers are
 * attached in OnApplyTemplate. Subscriptions to the video's own change events are made in
 * refreshStatus. refreshStatus runs when the template is applied, on Loaded, when the DataContext
 * changes, and whenever the bound video reports a status or expiration change.
 */
using System.Windows;
using System.Windows.Controls;
using PlayerOOB.UI.Entity;
using System.Windows.Input;
using PlayerOOB.UI.Service;

namespace PlayerOOB.UI
{
    public class VideoListBoxItem : ListBoxItem
    {
        /// <summary>
        /// These names must match VisualState names in the item's control template; GoToState does
        /// nothing for a name it cannot find.
        /// </summary>
        private const string cVisualState_Normal = "Normal";
        private const string cVisualState_Synchronizing = "SynchronizingState";
        private const string cVisualState_Downloading = "DownloadingState";
        private const string cVisualState_PausedDownloading = "PausedDownloadingState";
        private const string cVisualState_CompleteDownload = "CompleteDownloadState";
        private const string cVisualState_Disabled = "Disabled";
        private const string cVisualState_Playing = "PlayingState";
        private const string cVisualState_RenewLicense = "RenewLicenseState";
        private const string cVisualState_ErrorRetry = "ErrorRetryState";
        private const string cVisualState_VideoQualityHD = "VideoQualityHD";
        private const string cVisualState_VideoQualitySD = "VideoQualitySD";
        private const string cVisualState_ShowExpiration = "ShowExpiration";
        private const string cVisualState_HideExpiration = "HideExpiration";

        /// <summary>
        /// Counts right-button releases on the pause button; it goes back to 0 each time it reaches
        /// 20.
        /// </summary>
        private int dummyComplete = 0;

        /// <summary>
        /// Null when the DataContext is missing or is not a Video, which every handler checks
        /// before acting, except the right-button handler.
        /// </summary>
        private Video CurrentVideo
        {
            get
            {
                if (this.DataContext != null && this.DataContext is Video)
                    return (Video)this.DataContext;
                return null;
            }
        }

        /// <summary>
        /// True while a play is loading or a license is being renewed, the same two statuses that
        /// refreshStatus shows as Disabled. Play, delete and renew clicks are ignored while it
        /// holds.
        /// </summary>
        public bool Waiting
        {
            get
            {
                var video = CurrentVideo;
                return (video != null && (video.VideoStatus == Video.Status.LoadingPlaying || video.VideoStatus == Video.Status.RenewingLicense));
            }
        }


        /// <summary>
        /// The template must contain all six named buttons, since a missing one gives null here and
        /// the subscription below it then throws.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var buttonPause = GetTemplateChild("buttonPause") as Button;
            var buttonPlay = GetTemplateChild("buttonPlay") as Button;
            var buttonDelete = GetTemplateChild("buttonDelete") as Button;
            var buttonResume = GetTemplateChild("buttonResume") as Button;
            var buttonRenew = GetTemplateChild("buttonRenew") as Button;
            var buttonPlayDisabled = GetTemplateChild("buttonPlayDisabled") as Button;

            // Removing before adding keeps one handler per event even when the template is applied
            // more than once, because a new delegate for the same method and instance removes the
            // earlier one.
            buttonPause.Click -= new RoutedEventHandler(this.buttonPause_Click);
            buttonPause.Click += new RoutedEventHandler(this.buttonPause_Click);
            buttonPause.MouseRightButtonUp -= new MouseButtonEventHandler(this.buttonPause_MouseRightButtonUp);
            buttonPause.MouseRightButtonUp += new MouseButtonEventHandler(this.buttonPause_MouseRightButtonUp);
            buttonPause.MouseRightButtonDown -= new MouseButtonEventHandler(this.buttonPause_MouseRightButtonDown);
            buttonPause.MouseRightButtonDown += new MouseButtonEventHandler(this.buttonPause_MouseRightButtonDown);
            
            buttonPlay.Click -= new RoutedEventHandler(this.buttonPlay_Click);
            buttonPlay.Click += new RoutedEventHandler(this.buttonPlay_Click);
            buttonDelete.Click -= new RoutedEventHandler(this.buttonDelete_Click);
            buttonDelete.Click += new RoutedEventHandler(this.buttonDelete_Click);
            buttonResume.Click -= new RoutedEventHandler(this.buttonResume_Click);
            buttonResume.Click += new RoutedEventHandler(this.buttonResume_Click);
            buttonRenew.Click -= new RoutedEventHandler(this.buttonRenew_Click);
            buttonRenew.Click += new RoutedEventHandler(this.buttonRenew_Click);
            buttonPlayDisabled.Click -= new RoutedEventHandler(this.buttonPlayDisabled_Click);
            buttonPlayDisabled.Click += new RoutedEventHandler(this.buttonPlayDisabled_Click);

            this.Loaded -= new RoutedEventHandler(this.VideoListBoxItem_Loaded);
            this.Loaded += new RoutedEventHandler(this.VideoListBoxItem_Loaded);
            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(this.VideoListBoxItem_DataContextChanged);
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.VideoListBoxItem_DataContextChanged);
            // Refreshing here makes a template applied after data binding show the current status
            // at once.
            this.refreshStatus();
        }

        void VideoListBoxItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The previous video no longer reaches this item.
            Video previous = e.OldValue as Video;
            if (previous != null)
            {
                previous.StatusChanged -= new RoutedEventHandler(this.video_StatusChanged);
                previous.ExpirationDateChanged -= new RoutedEventHandler(this.video_ExpirationDateChanged);
            }
            // A new DataContext that is not a Video leaves the visual states as they were, since
            // refreshStatus only acts on a Video.
            this.refreshStatus();
        }

        /// <summary>
        /// Loaded can come after the template and data are set, so the states are applied again
        /// here.
        /// </summary>
        void VideoListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            this.refreshStatus();
        }

        /// <summary>
        /// Marking the right-button press handled is what lets Silverlight deliver
        /// MouseRightButtonUp to this button and skip its default context menu.
        /// </summary>
        private void buttonPause_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Only every twentieth release acts: the first 19 just count, and the 20th sends a pause
        /// request, marks the video's download complete and resets the count.
        /// </summary>
        private void buttonPause_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        { 
            dummyComplete++;
            if (dummyComplete >= 20)
            {
                var video = this.CurrentVideo;
                VideoItemEventsService.GetInstance().SendPauseDownload(video);
                video.SetCompleteDownload();
                dummyComplete = 0;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only reports the click; unlike the other buttons it does not change the video's status.
        /// </summary>
        private void buttonPlayDisabled_Click(object sender, RoutedEventArgs e)
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                VideoItemEventsService.GetInstance().SendPlayDisabled(video);
            }
        }

        /// <summary>
        /// Setting RenewingLicense before sending the request turns Waiting on and moves the item
        /// to Disabled, so repeated clicks are ignored until the status changes again.
        /// </summary>
        private void buttonRenew_Click(object sender, RoutedEventArgs e)
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                if (!this.Waiting)
                {
                    //If error try download again!!!
                    if (video.VideoStatus == Video.Status.Error)
                    {
                        video.VideoStatus = Video.Status.RenewingLicense;
                        VideoItemEventsService.GetInstance().SendRetry(video);
                    }
                    else
                    {
                        video.VideoStatus = Video.Status.RenewingLicense;
                        VideoItemEventsService.GetInstance().SendRenew(video);
                    }
                }
            }
        }

        private void video_StatusChanged(object sender, RoutedEventArgs e)
        {
            this.refreshStatus();
        }

        /// <summary>
        /// Resume is not gated by Waiting; the status moves to Downloading before the request is
        /// sent.
        /// </summary>
        private void buttonResume_Click(object sender, RoutedEventArgs e)
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                video.VideoStatus = Video.Status.Downloading;
                VideoItemEventsService.GetInstance().SendResumeDownload(video);
            }
        }

        /// <summary>
        /// Delete leaves the status unchanged and only sends the request.
        /// </summary>
        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                if (!this.Waiting)
                {
                    VideoItemEventsService.GetInstance().SendDelete(video);
                }
            }
        }

        

        /// <summary>
        /// LoadingPlaying is set before the request, so a second click arriving before playback
        /// starts finds Waiting true and is dropped.
        /// </summary>
        private void buttonPlay_Click(object sender, RoutedEventArgs e)
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                if (!this.Waiting)
                {
                    video.VideoStatus = Video.Status.LoadingPlaying;
                    VideoItemEventsService.GetInstance().SendPlay(video);
                }
            }
        }

        /// <summary>
        /// Pause sets DownloadPaused first, which shows the paused state through the StatusChanged
        /// handler before the request is sent.
        /// </summary>
        private void buttonPause_Click(object sender, RoutedEventArgs e)
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                video.VideoStatus = Video.Status.DownloadPaused;
                VideoItemEventsService.GetInstance().SendPauseDownload(video);
            }
        }

        /// <summary>
        /// Re-subscribes to the current video's events on every refresh, removing first so the
        /// handlers stay single; a previous DataContext video is released when it changes.
        /// </summary>
        private void refreshStatus()
        {
            var video = this.CurrentVideo;
            if (video != null)
            {
                video.StatusChanged -= new RoutedEventHandler(this.video_StatusChanged);
                video.StatusChanged += new RoutedEventHandler(this.video_StatusChanged);
                video.ExpirationDateChanged -= new RoutedEventHandler(this.video_ExpirationDateChanged);
                video.ExpirationDateChanged += new RoutedEventHandler(this.video_ExpirationDateChanged);
                // The item goes to Normal first. NoDownload, and any status not listed below,
                // request no further state and so end in Normal.
                VisualStateManager.GoToState(this, cVisualState_Normal, false);
                switch (video.VideoStatus)
                {
                    case Video.Status.Synchronizing:
                        VisualStateManager.GoToState(this, cVisualState_Synchronizing, false);
                        break;
                    case Video.Status.NoDownload:
                        break;
                    case Video.Status.Downloading:
                        VisualStateManager.GoToState(this, cVisualState_Downloading, false);
                        break;
                    case Video.Status.DownloadPaused:
                        VisualStateManager.GoToState(this, cVisualState_PausedDownloading, false);
                        break;
                    case Video.Status.Ready:
                        VisualStateManager.GoToState(this, cVisualState_CompleteDownload, false);
                        break;
                    case Video.Status.LoadingPlaying:
                    // Both waiting statuses share the Disabled state.
                    case Video.Status.RenewingLicense:
                        VisualStateManager.GoToState(this, cVisualState_Disabled, false);
                        break;
                    case Video.Status.Playing:
                        VisualStateManager.GoToState(this, cVisualState_Playing, false);
                        break;
                    case Video.Status.RenewLicense:
                        VisualStateManager.GoToState(this, cVisualState_RenewLicense, false);
                        break;
                    case Video.Status.Error:
                        VisualStateManager.GoToState(this, cVisualState_ErrorRetry, false);
                        break;
                }
                // Quality and expiration states are set on every refresh, independent of the
                // status chosen above.
                if (video.IsHD)
                {
                    VisualStateManager.GoToState(this, cVisualState_VideoQualityHD, false);
                }else{
                    VisualStateManager.GoToState(this, cVisualState_VideoQualitySD, false);
                }
                // A non-empty expiration text shows the expiration part; null or empty hides it.
                if (!string.IsNullOrEmpty(video.ExpirationDate))
                {
                    VisualStateManager.GoToState(this, cVisualState_ShowExpiration, false);
                }else{
                    VisualStateManager.GoToState(this, cVisualState_HideExpiration, false);
                }
            }
        }

        /// <summary>
        /// Expiration changes rerun the whole refresh, like status changes do.
        /// </summary>
        private void video_ExpirationDateChanged(object sender, RoutedEventArgs e)
        {
            this.refreshStatus();
        }
    }
}
