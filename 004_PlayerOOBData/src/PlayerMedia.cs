/*
 * Builds a media playback result from a server XML element: the status is parsed first, then the
 * response element, and then the entry element is deserialized with XmlSerializer into
 * ResponseEntry. Any failure leaves the constructor as a PlayerMediaException, which keeps the
 * code and message of a status error and wraps anything else. The static Current is assigned
 * before parsing starts, so it refers to the newest instance even when construction throws.
 * FillData later merges a separately supplied DownloadResponse and LicenserResponse into Response
 * and returns the same instance.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Linq;
using PlayerOOB.Data;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Class object getting the response from server
    /// </summary>
    public class PlayerMedia
    {
        /// <summary>
        /// Entry object
        /// </summary>
        public ResponseEntry Entry { get; set; }
        /// <summary>
        /// Status object
        /// </summary>
        public PlayerMediaStatus Status { get; set; }
        /// <summary>
        /// Response object
        /// </summary>
        public PlayerMediaResponse Response { get; set; }
        /// <summary>
        /// Response download object
        /// </summary>
        public DownloadMediaResponse DownloadResponse { get; set; }
        /// <summary>
        /// Purchase id
        /// </summary>
        public string Purchase_id { get; set; }
        /// <summary>
        /// Response string
        /// </summary>
        public string ResponseString { get; set; }
        /// <summary>
        /// Source xml
        /// </summary>
        public XElement xml;

        [XmlElement("licenser")]
        public PlayerMediaLicenserResponse LicenserResponse {get;set;}
		
		public string StreamType;
        public string UserToken;

        public static PlayerMedia Current;
        // Instance of object
        public PlayerMedia(ProviderType providerType, XElement source)
        {
            Current = this;
            try
            {
                xml = source;
                // Create Status Object
                Status = new PlayerMediaStatus(providerType, source);
                // Create Response Object
                Response = new PlayerMediaResponse(providerType, source.Element("response"));
                // Create Entry Object
                XmlReader reader = xml.Element("entry").CreateReader();
                XmlSerializer serializer = new XmlSerializer(typeof(ResponseEntry));
                Entry = (ResponseEntry)serializer.Deserialize(reader);
            }
            // Proper Error Status
            catch (PlayerMediaStatusException ex)
            {
                // On a status error the response element is still read for download_id, so
                // Purchase_id is set on this instance before the rethrow and is reachable only
                // through Current.
                XElement responseXML = source.Element("response");

                if (responseXML != null && responseXML.Element("download_id") != null)
                {
                    Purchase_id = XElementService.GetXElementStringValue(responseXML.Element("download_id"));
                }

                throw new PlayerMediaException(ex.Code, ex.Message);
            }
            // Other errors
            catch (Exception ex)
            {
                // Any other failure, including a missing entry element that makes CreateReader be
                // called on null, is wrapped with the MEDIA code.
                throw new PlayerMediaException(ex);
            }
        }

        /// <summary>
        /// LicenserResponse is assigned only after the XML constructor succeeds, so a parse failure
        /// throws before it is set.
        /// </summary>
        public PlayerMedia(ProviderType providerType, XElement source, PlayerMediaLicenserResponse licenser) : this(providerType, source) {
            this.LicenserResponse = licenser;
        }

        /// <summary>
        /// Needs DownloadResponse and LicenserResponse assigned beforehand, and Response with its
        /// group object already built by parsing. It copies the stream type, token, ids and video
        /// URL from the download response, and the play and renew URLs plus the purchase and
        /// expiration dates from the licenser. It then adds the download tracking URL and returns
        /// this so calls can chain.
        /// </summary>
        public PlayerMedia FillData(){
            // Without both responses there is nothing to fill: the caller gets a media error.
            if(this.DownloadResponse == null || this.LicenserResponse == null) throw new PlayerMedia.PlayerMediaException(new InvalidOperationException());

            PlayerMediaLicenserResponse licenser = this.LicenserResponse;
            PlayerOOB.Data.DownloadResponse.Response downloadResponse = this.DownloadResponse.Response;

            this.StreamType = this.DownloadResponse.Entry.stream_type;
            this.UserToken = this.DownloadResponse.Entry.user_token;

            this.Response.content_id = this.DownloadResponse.Entry.content_id;
            this.Response.group_id = this.DownloadResponse.Entry.group_id;
            this.Response.video_url = downloadResponse.Media.Video_url;
            this.Response.play_url = licenser.content_play_url;
            this.Response.renew_url = licenser.content_renew_url;
            // A new WasPurchased replaces whatever the parsed response held, so the purchase dates
            // come only from the licenser.
            this.Response.group.WasPurchased = new WasPurchased();
            this.Response.group.WasPurchased.PurchaseDate = licenser.purchase.Adquisition_date;
            this.Response.group.WasPurchased.PurchaseExpirationDate = licenser.purchase.Expiration_date;

            this.Response.TrackingList.Add(Track.Download, downloadResponse.Tracking.Urls.Download);
            return this;
        }

        #region Public Classes

        /// <summary>
        /// Play exception object
        /// </summary>
        public class PlayerMediaException : PlayerException
        {
            /// <summary>
            /// Uses the fixed code MEDIA for failures that are not status errors.
            /// </summary>
            public PlayerMediaException(Exception e)
                : base("MEDIA", e)
            {
            }

            public PlayerMediaException(string code, string message) : base(code, message) { }
        }
        
        #endregion
    }
}
