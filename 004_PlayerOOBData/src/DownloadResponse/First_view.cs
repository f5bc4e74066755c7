/*
 * Describes first-view rules for a download. It holds flags by device account, by device purchase
 * and by purchase, and an expiration given both as a date and as hours. It also holds a begin date
 * and an enabled value. All of these are raw element text that callers must parse before comparing
 * or doing arithmetic.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "first_view")]
    public class First_view
    {
        [XmlElement(ElementName = "by_device_account")]
        public string By_device_account { get; set; }
        [XmlElement(ElementName = "by_device_purchase")]
        public string By_device_purchase { get; set; }
        [XmlElement(ElementName = "by_purchase")]
        public string By_purchase { get; set; }
        [XmlElement(ElementName = "expiration_date")]
        public string Expiration_date { get; set; }
        /// <summary>
        /// Kept separately from expiration_date; nothing here derives one from the other.
        /// </summary>
        [XmlElement(ElementName = "expiration_hours")]
        public string Expiration_hours { get; set; }
        [XmlElement(ElementName = "begin_date")]
        public string Begin_date { get; set; }
        [XmlElement(ElementName = "enabled")]
        public string Enabled { get; set; }
    }

}
