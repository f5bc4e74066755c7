/*
 * Message carrying provider, language, region, auth, device and domain details, plus a container
 * of downloads.
 */
namespace PlayerOOB.Helper
{
    public class MessageHandWeb : Message
    {
        #region Public properties

        public string Data_Provider { get; set; }
        public string Data_ProviderVersion { get; set; }
        public string Data_refreshTime { get; set; }
        public string User_Lang { get; set; }
        public string User_Region { get; set; }
        public string Authpn { get; set; }
        public string Authpt { get; set; }
        public string Device { get; set; }
        public bool IsResponseEncrypted { get; set; }
        public string DomainIdentity { get; set; }
        public MessageContainer MessageContainer { get; set; }

        #endregion Public properties

        public MessageHandWeb()
            : base()
        {
            // The container is created up front so Download can be used at once. The other string
            // properties start null.
            MessageContainer = new MessageContainer();
        }
    }
}
