/*
 * Wraps a single common element, the Common type defined with the ContentDataCommon Media, under a
 * group element.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "group")]
    public class Group
    {
        [XmlElement(ElementName = "common")]
        public Common Common { get; set; }
    }

}
