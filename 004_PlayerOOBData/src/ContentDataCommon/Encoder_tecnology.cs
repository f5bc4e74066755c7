/*
 * Holds the id and desc children of an encoder_tecnology element, both read by XmlSerializer as
 * plain strings.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "encoder_tecnology")]
    public class Encoder_tecnology
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "desc")]
        public string Desc { get; set; }
    }

}
