/*
 * Groups per-user download rules: the parental_rating validation value and the first_view window,
 * both as nested elements.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "user")]
    public class User
    {
        [XmlElement(ElementName = "parental_rating")]
        public Parental_rating Parental_rating { get; set; }
        [XmlElement(ElementName = "first_view")]
        public First_view First_view { get; set; }
    }

}
