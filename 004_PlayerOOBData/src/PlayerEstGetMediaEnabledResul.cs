using System;
using System.Xml.Linq;
using System.Collections.ObjectModel;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Media enabled resul status object
    /// </summary>
    public class PlayerEstGetMediaEnabledResulStatus : ResulStatus
    {
        // Instance of object
        public PlayerEstGetMediaEnabledResulStatus(ProviderType providerType, XElement source) : base(providerType, source)
        {
            // If code difference then throw exeption status
            if (status != 0)
                throw new PlayerEstGetMediaEnabledResulStatusException(code, error);
        }
    }

    /// <summary>
    /// Media enabled resul entry
    /// </summary>
    public class PlayerEstGetMediaEnabledResulEntry
    {
        /// <summary>
        /// Typed as int, so the loader must turn the XML text into a number.
        /// </summary>
        public int user_id { get; set; }
        // Instance of object
        public PlayerEstGetMediaEnabledResulEntry(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    /// <summary>
    /// Media enabled resul response
    /// </summary>
    public class PlayerEstGetMediaEnabledResulResponse
    {
        public ObservableCollection<MediaDownload> DownloadList { get; set; }
        // Instance of object
        public PlayerEstGetMediaEnabledResulResponse(ProviderType providerType, XElement source)
        {
            // Created before loading so the loader can add items and the list is never null, even
            // when the response has no downloads.
            this.DownloadList = new ObservableCollection<MediaDownload>();
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    /// <summary>
    /// Class object getting the response from server
    /// </summary>
    public class PlayerEstGetMediaEnabledResul
    {
        /// <summary>
        /// Entry object
        /// </summary>
        public PlayerEstGetMediaEnabledResulEntry entry { get; set; }
        /// <summary>
        /// Status object
        /// </summary>
        public PlayerEstGetMediaEnabledResulStatus status { get; set; }
        /// <summary>
        /// Response object
        /// </summary>
        public PlayerEstGetMediaEnabledResulResponse response { get; set; }
        /// <summary>
        /// Instance of object
        /// </summary>
        public PlayerEstGetMediaEnabledResul(ProviderType providerType, XElement source)
        {
            // Status is checked first so a server error stops loading early.
            try
            {
                #region Load Objects
                status = new PlayerEstGetMediaEnabledResulStatus(providerType, source);
                entry = new PlayerEstGetMediaEnabledResulEntry(providerType, source.Element("entry"));
                // Unlike the entry, this receives the whole source rather than its "response"
                // child element.
                response = new PlayerEstGetMediaEnabledResulResponse(providerType, source);
                #endregion
            }
            // Proper Error Status
            catch (PlayerEstGetMediaEnabledResulStatusException ex)
            {
                // Server error codes pass through unchanged; other failures are wrapped below.
                throw new PlayerEstGetMediaEnabledResulException(ex.Code, ex.Message);
            }
            // Other errors
            catch (Exception ex)
            {
                throw new PlayerEstGetMediaEnabledResulException(ex);
            }
        }
    }
}
