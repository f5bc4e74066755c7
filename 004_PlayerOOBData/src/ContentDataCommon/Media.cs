/*
 * Defines the content description tree that XmlSerializer fills from a common element. Common
 * carries the title, descriptions, image fields, duration, date and media type. It also holds an
 * Extendedcommon with keywords, genres, roles, format and media details, and a Ranking with view
 * and vote counts. Media gathers production and playback details and points to the Rating,
 * Countryoforigin, Profile, Encoder_tecnology and Proveedor types. Every leaf value is kept as raw
 * element text in a string, so numbers, years, flags and dates must be parsed by the caller. A
 * missing element leaves its property null.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    /// <summary>
    /// This Media belongs to ContentDataCommon. DownloadResponse has a different Media type with
    /// the same media element name, so pick the right one when building a serializer.
    /// </summary>
    [XmlRoot(ElementName = "media")]
    public class Media
    {
        [XmlElement(ElementName = "originaltitle")]
        public string Originaltitle { get; set; }
        [XmlElement(ElementName = "description_extended")]
        public string Description_extended { get; set; }
        /// <summary>
        /// Kept as text, so a caller needing the year must parse it and handle an empty or missing
        /// value.
        /// </summary>
        [XmlElement(ElementName = "publishyear")]
        public string Publishyear { get; set; }
        [XmlElement(ElementName = "boxoffice")]
        public string Boxoffice { get; set; }
        /// <summary>
        /// A nested object rather than text; it stays null when the media element has no rating
        /// child.
        /// </summary>
        [XmlElement(ElementName = "rating")]
        public Rating Rating { get; set; }
        [XmlElement(ElementName = "duration")]
        public string Duration { get; set; }
        [XmlElement(ElementName = "haspreview")]
        public string Haspreview { get; set; }
        [XmlElement(ElementName = "countryoforigin")]
        public Countryoforigin Countryoforigin { get; set; }
        [XmlElement(ElementName = "profile")]
        public Profile Profile { get; set; }
        /// <summary>
        /// Islive, Livetype, Liveref and Timeshift are stored exactly as the element text, with no
        /// conversion to bool or numbers.
        /// </summary>
        [XmlElement(ElementName = "islive")]
        public string Islive { get; set; }
        [XmlElement(ElementName = "livetype")]
        public string Livetype { get; set; }
        [XmlElement(ElementName = "liveref")]
        public string Liveref { get; set; }
        [XmlElement(ElementName = "timeshift")]
        public string Timeshift { get; set; }
        [XmlElement(ElementName = "encoder_tecnology")]
        public Encoder_tecnology Encoder_tecnology { get; set; }
        [XmlElement(ElementName = "rollingcreditstime")]
        public string Rollingcreditstime { get; set; }
        [XmlElement(ElementName = "proveedor")]
        public Proveedor Proveedor { get; set; }
    }

    /// <summary>
    /// Reached through Common.Extendedcommon; each of its sections is optional and may be null.
    /// </summary>
    [XmlRoot(ElementName = "extendedcommon")]
    public class Extendedcommon
    {
        [XmlElement(ElementName = "keywords")]
        public Keywords Keywords { get; set; }
        [XmlElement(ElementName = "genres")]
        public Genres Genres { get; set; }
        [XmlElement(ElementName = "roles")]
        public Roles Roles { get; set; }
        [XmlElement(ElementName = "format")]
        public Format Format { get; set; }
        [XmlElement(ElementName = "media")]
        public Media Media { get; set; }
    }

    /// <summary>
    /// Views, votes and the average are strings, so an average such as 4.5 must be parsed with the
    /// right number format.
    /// </summary>
    [XmlRoot(ElementName = "ranking")]
    public class Ranking
    {
        [XmlElement(ElementName = "views_count")]
        public string Views_count { get; set; }
        [XmlElement(ElementName = "votes_count")]
        public string Votes_count { get; set; }
        [XmlElement(ElementName = "average_votes")]
        public string Average_votes { get; set; }
    }

    /// <summary>
    /// Root of one content item. Group wraps it under a group element, and its XmlRoot name only
    /// matters when common itself is the document root.
    /// </summary>
    [XmlRoot(ElementName = "common")]
    public class Common
    {
        [XmlElement(ElementName = "position")]
        public string Position { get; set; }
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "title")]
        public string Title { get; set; }
        [XmlElement(ElementName = "description")]
        public string Description { get; set; }
        [XmlElement(ElementName = "large_description")]
        public string Large_description { get; set; }
        /// <summary>
        /// Each image field holds the text of its own element. The _alt fields are separate
        /// elements, not derived from the main ones.
        /// </summary>
        [XmlElement(ElementName = "image_large")]
        public string Image_large { get; set; }
        [XmlElement(ElementName = "image_large_alt")]
        public string Image_large_alt { get; set; }
        [XmlElement(ElementName = "image_medium")]
        public string Image_medium { get; set; }
        [XmlElement(ElementName = "image_medium_alt")]
        public string Image_medium_alt { get; set; }
        [XmlElement(ElementName = "image_small")]
        public string Image_small { get; set; }
        [XmlElement(ElementName = "image_small_alt")]
        public string Image_small_alt { get; set; }
        [XmlElement(ElementName = "image_still")]
        public string Image_still { get; set; }
        [XmlElement(ElementName = "image_background")]
        public string Image_background { get; set; }
        [XmlElement(ElementName = "image_base_horizontal")]
        public string Image_base_horizontal { get; set; }
        [XmlElement(ElementName = "image_base_vertical")]
        public string Image_base_vertical { get; set; }
        [XmlElement(ElementName = "image_base_square")]
        public string Image_base_square { get; set; }
        /// <summary>
        /// Unlike DownloadResponse.Duration, this duration is one text value, not split into
        /// display string and seconds.
        /// </summary>
        [XmlElement(ElementName = "duration")]
        public string Duration { get; set; }
        [XmlElement(ElementName = "date")]
        public string Date { get; set; }
        [XmlElement(ElementName = "media_type")]
        public string Media_type { get; set; }
        [XmlElement(ElementName = "title_uri")]
        public string Title_uri { get; set; }
        [XmlElement(ElementName = "extendedcommon")]
        public Extendedcommon Extendedcommon { get; set; }
        [XmlElement(ElementName = "ranking")]
        public Ranking Ranking { get; set; }
    }
    
}
