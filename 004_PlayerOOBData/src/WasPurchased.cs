/*
 * Purchase state of an item, filled from XML or copied from another instance; the dates are kept
 * as strings and not parsed here.
 */
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class WasPurchased
    {
        public bool Purchased { get; set; }
        public bool Consumed { get; set; }
        public bool ExistsRelatedPurchases { get; set; }
        public string PurchaseDate { get; set; }
        public string PurchaseExpirationDate { get; set; }

        public WasPurchased() { }
        public WasPurchased(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }

        public WasPurchased(WasPurchased source)
        {
            LoadFromObjectService.Load(source, this);
        }
    }
}
