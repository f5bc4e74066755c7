/*
 * Holds a talent's id, name, surname and fullname as separate element texts. Fullname is read as
 * given, not built from name and surname.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "talent")]
    public class Talent
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "surname")]
        public string Surname { get; set; }
        [XmlElement(ElementName = "fullname")]
        public string Fullname { get; set; }
    }

}
