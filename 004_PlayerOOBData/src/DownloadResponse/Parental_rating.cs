/*
 * Holds the requires_validation value of parental_rating as text; User carries it for the download
 * response.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "parental_rating")]
    public class Parental_rating
    {
        [XmlElement(ElementName = "requires_validation")]
        public string Requires_validation { get; set; }
    }

}
