/*
 * XmlSerializer-mapped types for root, entry and response XML replies. DownloadMediaResponse and
 * ContentData each deserialize their source into a temporary instance built with the parameterless
 * constructor and copy its members onto themselves. ContentData then reads the first options
 * element separately into language options, keeps only those offering a smooth_streaming or
 * smooth_streaming_ma encode, and records whether any kept option has the ma encode.
 * ContentDataRoutedEventArgs carries a ContentData to handlers.
 */
using System;
using System.Windows;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using PlayerOOB.Helper;
using PlayerOOB.Data.DownloadResponse;
using System.Text.RegularExpressions;

namespace PlayerOOB.Data
{
    [XmlRoot(ElementName = "root")]
    public class DownloadMediaResponse
    {
        [XmlElement(ElementName = "entry")]
        public Data.ResponseEntry Entry;        
        [XmlElement(ElementName = "response")] 
        public PlayerOOB.Data.DownloadResponse.Response Response { get; set; }
        [XmlElement(ElementName = "status")]
        public string Status { get; set; }
        [XmlElement(ElementName = "errors")] 
        public PlayerOOB.Data.DownloadResponse.Errors Errors { get; set; }
        public DownloadMediaResponse(XElement source)
        {
            var reader = source.CreateReader();            
            XmlSerializer Serializer = new XmlSerializer(typeof(DownloadMediaResponse));
            // The serializer builds its own instance through the parameterless constructor; the
            // four members are then copied so this object holds the result.
            DownloadMediaResponse content = (DownloadMediaResponse)Serializer.Deserialize(reader);
            this.Response = content.Response;
            this.Entry = content.Entry;
            this.Status = content.Status;
            this.Errors = content.Errors;
        }
        /// <summary>
        /// Required by XmlSerializer, which creates instances through a public parameterless
        /// constructor.
        /// </summary>
        public DownloadMediaResponse()
        { }
    }
}
namespace PlayerOOB.Data
{
    public class ContentDataRoutedEventArgs : RoutedEventArgs
    {
        public ContentData contentData { get; set; }
        public ContentDataRoutedEventArgs(ContentData d)
        {
            contentData = d;
        }
    }
}

namespace PlayerOOB.Data
{
    [XmlRoot(ElementName = "entry")]
    public class ResponseEntry
    {
        /// <summary>
        /// Each field maps to the child element named in its attribute; absent elements leave the
        /// field at its default.
        /// </summary>
        [XmlElement("content_id")]
        public string content_id;
        [XmlElement("authpn")]
        public string authpn;
        [XmlElement("authpt")]
        public string authpt;
        [XmlElement("api_version")]
        public string api_version;
        [XmlElement("format")]
        public string format;
        [XmlElement("device_category")]
        public string device_category;
        [XmlElement("device_model")]
        public string device_model;
        [XmlElement("device_type")]
        public string device_type;
        [XmlElement("device_so")]
        public string device_so;
        [XmlElement("device_manufacturer")]
        public string device_manufacturer;
        [XmlElement("device_name")]
        public string device_name;
        [XmlElement("group_id")]
        public string group_id;
        [XmlElement("user_id")]
        public string user_id;
        [XmlElement("user_hash")]
        public string user_hash;
        [XmlElement("HKS")]
        public string HKS;
        [XmlElement("device_id")]
        public string device_id;
        [XmlElement("region")]
        public string region;
        [XmlElement("stream_type")]
        public string stream_type;
        [XmlElement("user_token")]
        public string user_token;
        /// <summary>
        /// XmlSerializer reads this as an XML boolean, so true, false, 1 and 0 are accepted.
        /// </summary>
        [XmlElement("preview")]
        public bool Preview;
        [XmlElement("quality")]
        public string Quality;
    }
}
namespace PlayerOOB.Data
{
    [XmlRoot(ElementName = "response")]
    public class CommonResponse
    {
        /// <summary>
        /// Maps the group child of the response element.
        /// </summary>
        [XmlElement(ElementName = "group")] 
        public PlayerOOB.Data.ContentDataCommon.Group Group { get; set; }
    }
}
namespace PlayerOOB.Data
{
    [XmlRoot(ElementName = "root")]
    public class ContentData
    {
        [XmlElement(ElementName = "entry")]
        public ResponseEntry Entry;
        [XmlElement(ElementName = "response")]
        public Data.CommonResponse Response;
        /// <summary>
        /// Ignored by the serializer and filled afterwards from the options element.
        /// </summary>
        [XmlIgnoreAttribute]
        public List<ExtendedDataMediaLanguageOption> LangOptions;
        /// <summary>
        /// Starts false and is only ever OR-ed with each kept option's flag.
        /// </summary>
        [XmlIgnoreAttribute]
        public Boolean isMA;

        /// <summary>
        /// Made once: a serializer with its own root is not cached by the runtime, and each new one
        /// generates an assembly that is never unloaded.
        /// </summary>
        private static readonly XmlSerializer OptionsSerializer = new XmlSerializer(typeof(List<ExtendedDataMediaLanguageOption>),
                                       new XmlRootAttribute("options"));

        public ContentData(XDocument source)
        {
            var reader = source.CreateReader();
            XmlSerializer Serializer = new XmlSerializer(typeof(ContentData));
            ContentData content = (ContentData)Serializer.Deserialize(reader);
            this.Response = content.Response;
            this.Entry = content.Entry;


            // Only the first options element in document order is read, and the code expects one
            // to exist.
            var optionsEnumerator = source.Descendants("options").GetEnumerator();
            optionsEnumerator.MoveNext();
            var cleanReader = optionsEnumerator.Current.CreateReader();


            this.LangOptions = (List<ExtendedDataMediaLanguageOption>)OptionsSerializer.Deserialize(cleanReader);

            // Looping over a copy lets options be removed from LangOptions while the loop runs.
            new List<ExtendedDataMediaLanguageOption>(LangOptions).ForEach(o =>
            {
                List<String> Encodes = o.Encodes;
                // This local shadows the isMA field, so the field is updated through this.
                Boolean isMA = Encodes.Contains("smooth_streaming_ma");
                // Example: options encoded smooth_streaming, smooth_streaming_ma and something
                // else alone keep the first two with isMA false then true, drop the third, and set
                // this.isMA to true.
                if (!Encodes.Contains("smooth_streaming") && !isMA)
                {
                    LangOptions.Remove(o);
                }
                else
                {
                    o.isMA = isMA;
                    this.isMA |= isMA;
                }

            });
        }
        public ContentData()
        { }
    }
}
