/*
 * Maps a proveedor element's id and nombre children to strings. The ContentDataCommon Media holds
 * one of these.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "proveedor")]
    public class Proveedor
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "nombre")]
        public string Nombre { get; set; }
    }

}
