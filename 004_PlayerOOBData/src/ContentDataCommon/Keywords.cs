/*
 * Collects each repeated keyword child of keywords as one string in the Keyword list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace PlayerOOB.Data.ContentDataCommon
{
    [XmlRoot(ElementName = "keywords")]
    public class Keywords
    {
        [XmlElement(ElementName = "keyword")]
        public List<string> Keyword { get; set; }
    }
}
