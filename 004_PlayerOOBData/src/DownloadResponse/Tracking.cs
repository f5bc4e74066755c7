/*
 * Groups the tracking policies and URLs of a download response; Response refers to it through its
 * tracking element.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "tracking")]
    public class Tracking
    {
        [XmlElement(ElementName = "policies")]
        public Policies Policies { get; set; }
        [XmlElement(ElementName = "urls")]
        public Urls Urls { get; set; }
    }

}
