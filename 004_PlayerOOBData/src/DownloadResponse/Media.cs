/*
 * Holds the video URL, duration and subtitles of a download response. It is a separate type from
 * ContentDataCommon.Media despite sharing the media element name.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "media")]
    public class Media
    {
        [XmlElement(ElementName = "video_url")]
        public string Video_url { get; set; }
        [XmlElement(ElementName = "duration")]
        public Duration Duration { get; set; }
        [XmlElement(ElementName = "subtitles")]
        public Subtitles Subtitles { get; set; }
    }

}
