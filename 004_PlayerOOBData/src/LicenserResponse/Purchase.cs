/*
 * Maps a purchase element's id, adquisition_date and expiration_date to strings. The dates are
 * kept as raw text and are not parsed here.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.LicenserResponse
{

    [XmlRoot(ElementName = "purchase")]
    public class Purchase
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "adquisition_date")]
        public string Adquisition_date { get; set; }
        [XmlElement(ElementName = "expiration_date")]
        public string Expiration_date { get; set; }
    }

}
