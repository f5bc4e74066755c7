/*
 * Relays user actions on video items (play, disabled play, delete, pause or resume download, renew
 * and retry) to whoever subscribes. Each Send method raises its event with the Video as sender and
 * fresh empty RoutedEventArgs, and does nothing when no handler is attached. Subscribers get the
 * video by casting the sender back to Video.
 */
using System.Windows;
using PlayerOOB.UI.Entity;

namespace PlayerOOB.UI.Service
{
    public class VideoItemEventsService
    {
        #region events
        public event RoutedEventHandler VideoEventServicePauseDownload;
        public event RoutedEventHandler VideoEventServicePlay;

        public event RoutedEventHandler VideoEventServiceDelete;

        public event RoutedEventHandler VideoEventServiceResumeDownload;

        public event RoutedEventHandler VideoEventServiceRenew;

        public event RoutedEventHandler VideoEventServiceRetry;

        public event RoutedEventHandler VideoEventServicePlayDisabled;

        #endregion

        /// <summary>
        /// Shared instance, created on the first GetInstance call and reused afterwards, so callers
        /// that obtain it this way share one set of subscribers.
        /// </summary>
        private static VideoItemEventsService instance;

        public static VideoItemEventsService GetInstance()
        {
            if (instance == null) instance = new VideoItemEventsService();
            return instance;
        }

        public void SendRetry(Video video)
        {
            // The Video is passed as the event sender, not in the event arguments.
            if (VideoEventServiceRetry != null)
                VideoEventServiceRetry(video, new RoutedEventArgs());
        }

        public void SendRenew(Video video)
        {
            if (VideoEventServiceRenew != null)
                VideoEventServiceRenew(video, new RoutedEventArgs());
        }

        public void SendPauseDownload(Video video)
        {
            if (VideoEventServicePauseDownload != null)
                VideoEventServicePauseDownload(video, new RoutedEventArgs());
        }

        public void SendPlay(Video video)
        {
            if (VideoEventServicePlay != null)
                VideoEventServicePlay(video, new RoutedEventArgs());
        }

        public void SendDelete(Video video)
        {
            if (VideoEventServiceDelete != null)
                VideoEventServiceDelete(video, new RoutedEventArgs());
        }


        public void SendResumeDownload(Video video)
        {
            if (VideoEventServiceResumeDownload != null)
                VideoEventServiceResumeDownload(video, new RoutedEventArgs());
        }

        public void SendPlayDisabled(Video video)
        {
            if (VideoEventServicePlayDisabled != null)
                VideoEventServicePlayDisabled(video, new RoutedEventArgs());
        }
        

    }
}
