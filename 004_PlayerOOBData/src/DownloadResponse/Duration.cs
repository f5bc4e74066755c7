/*
 * Holds a download's duration twice, as display text in string and as seconds, both kept as
 * unparsed strings.
 */
using System;
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{
    [XmlRoot(ElementName = "duration")]
    public class Duration
    {
        [XmlElement(ElementName = "string")]
        public string String { get; set; }
        [XmlElement(ElementName = "seconds")]
        public string Seconds { get; set; }
    }

}
