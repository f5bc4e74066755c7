/*
 * Defines a role with id, name, desc and its talents, and a roles wrapper that Extendedcommon
 * refers to.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "role")]
    public class Role
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "desc")]
        public string Desc { get; set; }
        [XmlElement(ElementName = "talents")]
        public Talents Talents { get; set; }
    }

    [XmlRoot(ElementName = "roles")]

    public class Roles
    {
        /// <summary>
        /// Role is a single property, not a list, so roles maps to one Role object here.
        /// </summary>
        [XmlElement(ElementName = "role")]
        public Role Role { get; set; }
    }
}
