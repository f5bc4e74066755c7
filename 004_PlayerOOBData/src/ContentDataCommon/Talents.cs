/*
 * Wraps one talent element; Talent is a single property, not a list.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "talents")]
    public class Talents
    {
        [XmlElement(ElementName = "talent")]
        public Talent Talent { get; set; }
    }

}
