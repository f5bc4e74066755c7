/*
 * Holds the subtitle options by language and the selected value, as text, for a download's media.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "subtitles")]
    public class Subtitles
    {
        [XmlElement(ElementName = "options")]
        public Options Options { get; set; }
        [XmlElement(ElementName = "selected")]
        public string Selected { get; set; }
    }

}
