/*
 * Holds an enabled flag and expiration hours, either defaulted to disabled or handed with an XML
 * element to LoadFromXmlService.
 */
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class FirstTime
    {
        public bool Enabled;
        public int ExpirationHours;

        /// <summary>
        /// ExpirationHours keeps its default of zero here.
        /// </summary>
        public FirstTime()
        {
            Enabled = false;
        }

        public FirstTime(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
