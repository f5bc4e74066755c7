/*
 * Maps a countryoforigin element's code and desc children onto two string properties for
 * XmlSerializer.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "countryoforigin")]
    public class Countryoforigin
    {
        [XmlElement(ElementName = "code")]
        public string Code { get; set; }
        [XmlElement(ElementName = "desc")]
        public string Desc { get; set; }
    }

}
