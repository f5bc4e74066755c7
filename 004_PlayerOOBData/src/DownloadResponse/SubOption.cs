/*
 * Carries the internal and external subtitle texts for one language. It has no XmlRoot, so its
 * element name comes from the Options property.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    public class SubOption
    {
        [XmlElement(ElementName = "internal")]
        public string Internal { get; set; }
        [XmlElement(ElementName = "external")]
        public string External { get; set; }
    }

}
