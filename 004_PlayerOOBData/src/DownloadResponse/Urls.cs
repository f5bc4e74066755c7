/*
 * Holds the download tracking URL from the urls element as text.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "urls")]
    public class Urls
    {
        [XmlElement(ElementName = "download")]
        public string Download { get; set; }
    }

}
