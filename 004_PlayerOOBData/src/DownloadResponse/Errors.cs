/*
 * Maps an errors element's message, code and exception children to strings. Response has no errors
 * property, so this type is not part of that tree.
 */
using System.Xml.Serialization;
namespace PlayerOOB.Data.DownloadResponse
{

    [XmlRoot(ElementName = "errors")]
    public class Errors
    {
        [XmlElement(ElementName = "message")]
        public string Message { get; set; }
        [XmlElement(ElementName = "code")]
        public string Code { get; set; }
        [XmlElement(ElementName = "exception")]
        public string Exception { get; set; }
    }

}
