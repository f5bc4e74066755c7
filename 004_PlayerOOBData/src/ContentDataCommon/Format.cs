/*
 * Maps a format element's id, name, types, sell_type and est children to string properties.
 * XmlSerializer leaves a property null when its element is absent.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "format")]
    public class Format
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "types")]
        public string Types { get; set; }
        [XmlElement(ElementName = "sell_type")]
        public string Sell_type { get; set; }
        [XmlElement(ElementName = "est")]
        public string Est { get; set; }
    }
}
