/*
 * Holds one language option: its group, content and option ids, a current-selection flag and short
 * and long labels, all filled from XML by LoadFromXmlService.
 */
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// All Language Lists (lang)
    /// </summary>
    public class PlayerMediaLangOption
    {
        public bool Is_current { get; set; }
        public string Group_id { get; set; }
        public string Content_id { get; set; }
        public string Option_id { get; set; }
        public string Label_short { get; set; }
        public string Label_large { get; set; }

        public PlayerMediaLangOption(ProviderType providerType, XElement source) {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
