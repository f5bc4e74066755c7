/*
 * Holds one user's video as it is saved locally: identity fields from the constructor, store data
 * copied in by setMediaData and setMediaLicense, and download and licence state. Identifier builds
 * the key that names the video's folder through PlayerOOBDownloader.GetVideoPath. VideoStatus and
 * ExpirationDate raise their events only when the value really changes. The licence checks decode
 * KID from base64 into a Guid and ask LicenseManagement for matching licences. With no KID set,
 * they all answer false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using PlayerOOB.Data;
using PlayerOOB.Data.Parser.Entities;

namespace PlayerOOB.UI.Entity
{
    /// <summary>
    /// One downloaded (or queued) video of a user: what the store said about it, its download and
    /// licence state. Saved with the users by XmlSerializer; PlayerMedia is not saved.
    /// </summary>
    public class Video
    {
        public enum Status
        {
            NoDownload,
            Synchronizing,
            Downloading,
            DownloadPaused,
            Ready,
            LoadingPlaying,
            Playing,
            RenewLicense,
            RenewingLicense,
            Error
        }

        public event RoutedEventHandler StatusChanged;
        public event RoutedEventHandler ExpirationDateChanged;

        private Status _videoStatus;
        private string _expirationDate;

        /// <summary>
        /// XmlSerializer needs this constructor: it builds the object and then sets each public
        /// property. Event handlers are not part of what is saved.
        /// </summary>
        public Video()
        {
        }

        /// <summary>
        /// Sets only the identity fields and the image address. The store fields keep their
        /// defaults until setMediaData or setMediaLicense fills them.
        /// </summary>
        public Video(string group_id, string content_id, string dubsub, string quality, string user_id, string user_hash, string img)
        {
            Group_id = group_id;
            Content_id = content_id;
            Dubsub = dubsub;
            VideoQuality = quality;
            User_Id = user_id;
            User_Hash = user_hash;
            ImageSyncUrl = img;
        }

        #region Properties
        public string Group_id { get; set; }
        public string Content_id { get; set; }
        public string Dubsub { get; set; }
        public string VideoQuality { get; set; }
        public string User_Id { get; set; }
        public string User_Hash { get; set; }
        public string ImageSyncUrl { get; set; }

        public string Title { get; set; }
        public bool IsSerie { get; set; }
        public ExtendedDataMedia Media { get; set; }
        public PurchaseType Purchase_type { get; set; }
        public string VideoUrl { get; set; }
        public string PlayUrl { get; set; }
        public string RenewUrl { get; set; }
        public string Server_url { get; set; }
        public string Challenge { get; set; }
        public string Download_id { get; set; }

        /// <summary>
        /// The store's download tracking address (PlayerMedia is not saved, and a download resumed
        /// after a restart is tracked too).
        /// </summary>
        public string TrackingUrl { get; set; }

        public string AdquisitionDate { get; set; }

        /// <summary>
        /// The PlayReady key id: a GUID in base64, from the manifest's protection header.
        /// </summary>
        public string KID { get; set; }
        public string LA_URL { get; set; }
        public string VideoBitrate { get; set; }
        public string AudioBitrate { get; set; }
        public double PercentDownloaded { get; set; }
        public Subtitle ExtSub { get; set; }
        public int CurrentIndex { get; set; }
        public bool NewLicense { get; set; }
        public bool FirstTimeShown { get; set; }

        [XmlIgnore]
        public PlayerMedia PlayerMedia { get; set; }

        /// <summary>
        /// group, content and quality joined by '_' (never '-': callers split "key-lang" on it).
        /// </summary>
        public string Identifier
        {
            // Example: group "12", content "34" and quality "HD" give "12_34_HD".
            get { return GenerateKey(Group_id, Content_id, VideoQuality); }
        }

        public bool HasKID
        {
            get { return !string.IsNullOrEmpty(KID); }
        }

        public bool IsHD
        {
            // The match ignores case, so "hd" also counts; a null VideoQuality gives false.
            get { return "HD".Equals(VideoQuality, StringComparison.OrdinalIgnoreCase); }
        }

        public PurchaseType VideoPurchaseType
        {
            get { return Purchase_type; }
        }

        public Status VideoStatus
        {
            get { return _videoStatus; }
            set
            {
                // StatusChanged fires once for each real change, and it fires synchronously on the
                // thread that sets the value.
                if (_videoStatus == value) return;
                _videoStatus = value;
                if (StatusChanged != null) StatusChanged(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// The licence's expiry as text, or null when it has none.
        /// </summary>
        public string ExpirationDate
        {
            get { return _expirationDate; }
            set
            {
                // Strings compare by value, so setting the same text again, or null over null,
                // raises nothing.
                if (_expirationDate == value) return;
                _expirationDate = value;
                if (ExpirationDateChanged != null) ExpirationDateChanged(this, new RoutedEventArgs());
            }
        }
        #endregion

        #region Methods
        public static string GenerateKey(string group_id, string content_id, string quality)
        {
            return string.Format("{0}_{1}_{2}", group_id, content_id, quality);
        }

        public Uri GetVideoUri()
        {
            // Throws when VideoUrl is null or is not an absolute address.
            return new Uri(VideoUrl);
        }

        public string GetVideoPath()
        {
            // Gives Documents\CentroDeDescarga\<User_Id>\<Identifier>, the same folder the
            // downloader fills.
            return PlayerOOBDownloader.GetVideoPath(User_Id, Identifier);
        }

        /// <summary>
        /// Copies what the list, the downloader and the player read from the store's media data.
        /// </summary>
        public void setMediaData(PlayerMedia playerMedia)
        {
            // playerMedia and its Response must not be null. The group, licenser and download
            // parts are optional, and when one is missing the fields it would set keep their old
            // values.
            PlayerMedia = playerMedia;
            PlayerMediaResponse response = playerMedia.Response;
            VideoUrl = response.video_url;
            PlayUrl = response.play_url;
            RenewUrl = response.renew_url;
            Purchase_type = response.purchase_type;
            string tracking;
            // TrackingUrl changes only when a Download entry is present, so a saved address
            // survives a response that lacks one.
            if (response.TrackingList != null && response.TrackingList.TryGetValue(Track.Download, out tracking)) TrackingUrl = tracking;
            IsSerie = response.IsSerie;
            if (response.group != null)
            {
                Title = response.group.Title;
                if (response.group.ExtendedCommon != null) Media = response.group.ExtendedCommon.Media;
                if (response.group.WasPurchased != null) AdquisitionDate = response.group.WasPurchased.PurchaseDate;
            }
            if (playerMedia.LicenserResponse != null)
            {
                Server_url = playerMedia.LicenserResponse.server_url;
                Challenge = playerMedia.LicenserResponse.challenge;
            }
            if (playerMedia.DownloadResponse != null && playerMedia.DownloadResponse.Response != null)
            {
                Download_id = playerMedia.DownloadResponse.Response.Download_uuid;
            }
        }

        /// <summary>
        /// Copies the licence request's answer: where to ask PlayReady and with what, and the
        /// store's addresses for playing and renewing.
        /// </summary>
        public void setMediaLicense(PlayerMediaLicenser playerMediaLicenser)
        {
            PlayerMediaLicenserResponse response = playerMediaLicenser.Response;
            Server_url = response.server_url;
            Challenge = response.challenge;
            // An empty play or renew address in the licence answer leaves the current address in
            // place.
            if (!string.IsNullOrEmpty(response.content_play_url)) PlayUrl = response.content_play_url;
            if (!string.IsNullOrEmpty(response.content_renew_url)) RenewUrl = response.content_renew_url;
            NewLicense = true;
        }

        public void SetCompleteDownload()
        {
            // Progress is set before the status, so StatusChanged handlers already see 100
            // percent.
            PercentDownloaded = 100;
            VideoStatus = Status.Ready;
        }

        public bool hasLicense()
        {
            // All three licence checks go through Licenses(), so with no KID each of them returns
            // false.
            return Licenses().Any();
        }

        public bool hasUsableLicense()
        {
            return Licenses().Any(l => l.Usable);
        }

        public bool hasExpirationDate()
        {
            // Reads expiry from the licence store. This is separate from the ExpirationDate text,
            // which this class never sets.
            return Licenses().Any(l => l.ExpirationDate.HasValue);
        }

        /// <summary>
        /// The live-purchase notice is shown once per video.
        /// </summary>
        public bool FirstTimeToShow()
        {
            // Returns true until FirstTimeShowed runs. FirstTimeShown is a saved property, so the
            // flag outlasts a restart once the video is saved.
            return !FirstTimeShown;
        }

        public void FirstTimeShowed()
        {
            FirstTimeShown = true;
        }

        private IEnumerable<MediaLicense> Licenses()
        {
            if (!HasKID) return Enumerable.Empty<MediaLicense>();
            // KID holds the GUID's 16 bytes in base64. Bad base64 throws FormatException, and a
            // byte count other than 16 makes the Guid constructor throw.
            return LicenseManagement.SelectLicenses(new Guid(Convert.FromBase64String(KID)));
        }
        #endregion
    }
}
