/*
 * Defines event-argument types that carry the Video a license outcome belongs to. The success type
 * adds the user and device id, the failure type a MessageType, and the error type a text message.
 * A LicenseAcquirer subclass stores the video and device id it was created for. Its acquisition
 * override hands the challenge and server address straight to the base class, so requests follow
 * the standard Silverlight license flow.
 */
using System;
using System.Json;
using System.IO;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using PlayerOOB.UI.Entity;
using PlayerOOB.Helper;
using Microsoft.MediaPlatform.EnhancedMovies.Cache;
using System.Windows.Threading;

namespace PlayerOOB.UI.Service
{
    public class MediaLiceseOkEventArgs : EventArgs
    {
        public Video Video { get; private set; }

        public User User { get; private set; }

        public string DeviceId { get; private set; }

        public MediaLiceseOkEventArgs(Video video, User user, string deviceId)
        {
            this.Video = video;
            this.User = user;
            this.DeviceId = deviceId;
        }
    }

    public class MediaLiceseFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Failure carries a MessageType value, whereas the error arguments below carry free text.
        /// </summary>
        public MessageType Message { get; private set; }
        public Video Video { get; private set; }
        public MediaLiceseFailedEventArgs(Video video, MessageType message)
        {
            this.Video = video;
            this.Message = message;
        }
    }

    public class MediaLiceseErrorEventArgs : EventArgs
    {
        public String Message { get; private set; }
        public Video Video { get; private set; }
        public MediaLiceseErrorEventArgs(Video video, string message)
        {
            this.Video = video;
            this.Message = message;
        }
    }

    public class OOBLicenseAcquirer : LicenseAcquirer
    {
        /// <summary>
        /// Both properties stay settable after construction, so the same acquirer can be pointed at
        /// another video or device.
        /// </summary>
        public Video CurrentVideo { get; set; }
        public String CurrentDeviceId { get; set; }
        public OOBLicenseAcquirer(Video video, String deviceId)
        {
            CurrentVideo = video;
            CurrentDeviceId = deviceId;
        }
        protected override void OnAcquireLicense(Stream licenseChallenge, Uri licenseServerUri)
        {
            base.OnAcquireLicense(licenseChallenge, licenseServerUri);
        }
    }
}
