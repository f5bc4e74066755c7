/*
 * Holds the enabled value of an hd element as raw text, not as a bool.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "hd")]
    public class Hd
    {
        [XmlElement(ElementName = "enabled")]
        public string Enabled { get; set; }
    }

}
