/*
 * Holds subtitle options for the ES and PT elements, each a SubOption. XmlSerializer skips other
 * language elements by default.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "options")]
    public class Options
    {
        [XmlElement(ElementName = "ES")]
        public SubOption ES { get; set; }
        [XmlElement(ElementName = "PT")]
        public SubOption PT { get; set; }
    }

}
