/*
 * Describes a media profile through audiotype, videotype and screenformat text plus a nested hd
 * element. The ContentDataCommon Media reaches it through its profile child.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "profile")]
    public class Profile
    {
        [XmlElement(ElementName = "audiotype")]
        public string Audiotype { get; set; }
        [XmlElement(ElementName = "videotype")]
        public string Videotype { get; set; }
        [XmlElement(ElementName = "screenformat")]
        public string Screenformat { get; set; }
        [XmlElement(ElementName = "hd")]
        public Hd Hd { get; set; }
    }

}
