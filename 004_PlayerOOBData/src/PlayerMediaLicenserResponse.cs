/*
 * Reads a licenser reply element in two passes: the fields under its media child are filled by
 * LoadFromXmlService, then the whole element is run through XmlSerializer into a second instance,
 * and only purchase is copied back from it.
 */
using System.Xml.Linq;
using System.Xml.Serialization;
using PlayerOOB.Helper;

namespace PlayerOOB.Data
{
    [XmlRoot("response")]
    public class PlayerMediaLicenserResponse
    {
        [XmlIgnore]
        public string server_url { get; set; }

        [XmlIgnore]
        public string challenge { get; set; }

        [XmlElement("purchase")]
        public LicenserResponse.Purchase purchase;

        [XmlElement("content_play_url")]
        public string content_play_url { get; set; }

        [XmlElement("content_renew_url")]
        public string content_renew_url { get; set; }
        
        public PlayerMediaLicenserResponse(ProviderType providerType, XElement source)
        {
                        
            LoadFromXmlService.Load(providerType, source.Element("media"), this);

            // XmlSerializer builds its object through the parameterless constructor, so this pass
            // does not re-enter the XElement constructor; the element must be named response to
            // match XmlRoot, and the copy's content_play_url and content_renew_url are not taken
            // over.
            var reader = source.CreateReader();
            XmlSerializer deserializer = new XmlSerializer(typeof(PlayerMediaLicenserResponse));
            var lResponse = (PlayerMediaLicenserResponse)deserializer.Deserialize(reader);
            purchase = lResponse.purchase;

        }

        public PlayerMediaLicenserResponse() { }
    }
}
