/*
 * Carries one downloadable media item's identifiers, user credentials, dub/sub option, quality and
 * image as strings. The constructors chain from the parameterless one, which blanks every field,
 * through the user pair. Each overload therefore starts from empty strings and then fills what it
 * is given, and the XML overload applies LoadFromXmlService last.
 */
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Class object getting the response from server
    /// </summary>
    public class MediaDownload
    {
        /// <summary>
        /// User Id
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// User Hash
        /// </summary>
        public string user_hash { get; set; }
        /// <summary>
        /// Group Id
        /// </summary>
        public string group_id { get; set; }
        /// <summary>
        /// Content Id
        /// </summary>
        public string content_id { get; set; }
        /// <summary>
        /// language_Audio_DubSub_ID
        /// </summary>
        public string preferred_dubsub_option { get; set; }
        /// <summary>
        /// Preferred Quality
        /// </summary>
        public string quality { get; set; }
        /// <summary>
        /// Image
        /// </summary>
        public string img { get; set; }
        
        /// <summary>
        /// Every field starts as an empty string, so a property that no later overload or loader
        /// sets reads as "" rather than null.
        /// </summary>
        public MediaDownload() {
            user_id = "";
            user_hash = "";
            group_id = "";
            content_id = "";
            preferred_dubsub_option = "";
            quality = "";
            img = "";
        }
        public MediaDownload(string user_id, string user_hash) : this() {
            this.user_id = user_id;
            this.user_hash = user_hash;
        }
        /// <summary>
        /// img is not a parameter here, so it keeps the empty string from the parameterless
        /// constructor.
        /// </summary>
        public MediaDownload(
            string user_id,
            string user_hash,
            string group_id,
            string content_id,
            string preferred_dubsub_option,
            string quality
        ) : this(user_id, user_hash) {
            this.group_id = group_id;
            this.content_id = content_id;
            this.preferred_dubsub_option = preferred_dubsub_option;
            this.quality = quality;
        }
        // Instance of object
        public MediaDownload(string user_id, string user_hash,
            ProviderType providerType, XElement source)
            : this(user_id, user_hash)
        {
            // Runs after the chained constructors, so any value the loader assigns replaces the
            // passed user_id and user_hash as well as the empty defaults.
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
