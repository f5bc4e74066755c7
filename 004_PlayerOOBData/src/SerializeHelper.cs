/*
 * Defines the data shape of an offer. OneOffer groups a product, lists of prices and options, and
 * a buy link, and each price nests its credits, pay provider and currency. OneOffer alone has
 * extra constructors: it can start empty, be filled from XML by LoadFromXmlService, or be filled
 * from another OneOffer by LoadFromObjectService.
 */
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class OneOFferPriceCurrency
    {
        public string Id { get; set; }
        public string OriginalSymbol { get; set; }
        public string Symbol { get; set; }
        public string Description { get; set; }
    }

    public class OneOfferPricePayProvider
    {
        public int Id { get; set; }
        public string Gateway { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class OneOfferPriceCredits {
        public double Add { get; set; }
        public double AddDisplay { get; set; }
        public double Sub { get; set; }
        public double SubDisplay { get; set; }
    }

    public class OneOfferPrice {
        public int Id { get; set; }
        public bool Free { get; set; }
        public double Amount { get; set; }
        public string AmountDisplay { get; set; }
        public OneOfferPriceCredits Credits { get; set; }
        public OneOfferPricePayProvider PayProvider { get; set; }
        public OneOFferPriceCurrency Currency { get; set; }
        public string Description { get; set; }
    }

    public class OneOfferProduct {
        public int Id { get; set; }
        public string Type { get; set; }
    }

    public class OneOfferOption
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class OneOfferBuyLink {
        public string To { get; set; }
        public string Background { get; set; }
    }

    public class OneOffer {
        public XElement xml;

        public int Id { get; set; }
        public string Type { get; set; }
        public bool Promotion { get; set; }

        public OneOfferProduct Product { get; set; }
        /// <summary>
        /// The parameterless constructor leaves Prices, Options and the other reference properties
        /// null, so code reading an empty OneOffer must check them first.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<OneOfferPrice> Prices { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<OneOfferOption> Options { get; set; }
        public OneOfferBuyLink BuyLink { get; set; }
        public int Position { get; set; }
        public bool AdditionalOffers { get; set; }
        /**
         * Constructors
         */
        public OneOffer()
        {
        }
        /// <summary>
        /// Nothing here creates the collections before loading, unlike
        /// PlayerEstGetMediaEnabledResulResponse, which creates DownloadList first.
        /// </summary>
        public OneOffer(ProviderType providerType, XElement source) {
            LoadFromXmlService.Load(providerType, source, this);
        }
        /// <summary>
        /// The result depends on which members LoadFromObjectService copies from the source offer.
        /// </summary>
        public OneOffer(OneOffer source) {
            LoadFromObjectService.Load(source, this);
        }
    }
}
