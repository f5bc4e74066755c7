/*
 * Holds whether playback requires parental validation and the PIN code field, both filled from XML
 * by LoadFromXmlService.
 */
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Parental rating
    /// </summary>
    public class PlayerMediaParentalRating
    {
        public bool Requires_validation { get; set; }
        public string Sha1_pincode { get; set; }

        public PlayerMediaParentalRating(ProviderType providerType, XElement source) {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
