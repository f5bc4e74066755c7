/*
 * Describes one genre by id, name and desc, and a genres wrapper whose list collects the genre
 * child elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "genre")]
    public class Genre
    {
        [XmlElement(ElementName = "id")]
        public string Id { get; set; }
        [XmlElement(ElementName = "name")]
        public string Name { get; set; }
        [XmlElement(ElementName = "desc")]
        public string Desc { get; set; }
    }

    [XmlRoot(ElementName = "genres")]

    public class Genres
    {
        /// <summary>
        /// With XmlElement on a List, each genre child of genres becomes one list item, with no
        /// extra wrapper element around them.
        /// </summary>
        [XmlElement(ElementName = "genre")]
        public List<Genre> Genre { get; set; }
    }
}
