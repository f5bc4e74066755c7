/*
 * Holds the id, code and desc of a rating element as text. Media refers to it through its rating
 * child and leaves it null if absent.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "rating")]
    public class Rating
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "code")]
        public string Code { get; set; }
        [XmlElement(ElementName = "desc")]
        public string Desc { get; set; }
    }

}
