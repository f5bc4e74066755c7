using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Class object getting the response from server (Resource group data)
    /// </summary>
    public class PlayerMediaConcurrence
    {
        /// <summary>
        /// The gets or sets the stream id.
        /// </summary>
        /// <value>The stream id.</value>
        public string StreamId { get; set; }
        public int Tick { get; set; }
        public int Retries { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerMediaConcurrence"/> class.
        /// </summary>
        /// <param name="providerType">Provider type.</param>
        /// <param name="source">Source.</param>
        public PlayerMediaConcurrence(ProviderType providerType, XElement source)
        {
            // -1 marks "not supplied"; values present in the XML overwrite it.
            Tick = Retries = -1;
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
