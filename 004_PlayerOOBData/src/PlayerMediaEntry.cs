using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Entry Response
    /// </summary>
    public class PlayerMediaEntry
    {
        /// <summary>
        /// Preview
        /// </summary>
        public bool Preview { get; set; }
        /// <summary>
        /// Quality
        /// </summary>
        public string Quality { get; set; }
        // Instance of object
        public PlayerMediaEntry(ProviderType providerType, XElement source)
        {
            // Fills Preview and Quality from the entry XML.
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
