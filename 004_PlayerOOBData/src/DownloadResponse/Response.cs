/*
 * Root of a download response. Its XmlRoot makes response the document element, holding
 * download_uuid and the media, user and tracking sections defined in this namespace.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "response")]
    public class Response
    {
        [XmlElement(ElementName = "download_uuid")]
        public string Download_uuid { get; set; }
        [XmlElement(ElementName = "media")]
        public Media Media { get; set; }
        [XmlElement(ElementName = "user")]
        public User User { get; set; }
        [XmlElement(ElementName = "tracking")]
        public Tracking Tracking { get; set; }
    }

}
