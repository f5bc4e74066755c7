/*
 * Holds the tracking settings tick_interval and retries as unparsed text; Tracking reaches it
 * through its policies element.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "policies")]
    public class Policies
    {
        [XmlElement(ElementName = "tick_interval")]
        public string Tick_interval { get; set; }
        [XmlElement(ElementName = "retries")]
        public string Retries { get; set; }
    }

}
