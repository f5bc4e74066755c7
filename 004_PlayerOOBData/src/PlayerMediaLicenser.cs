/*
 * Reads an XML reply in two ways: status and response come from types filled by
 * LoadFromXmlService, while the entry comes from running XmlSerializer over the whole root and
 * copying its Entry. Failures surface as the nested PlayerMediaLicenserException, which keeps the
 * service code for status errors and uses MEDIA otherwise.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace PlayerOOB.Data
{
	public class PlayerMediaLicenserEntry
	{
        public string group_id { get; set; }
        public string content_id { get; set; }
        public string quality { get; set; }
		public PlayerMediaLicenserEntry(ProviderType providerType, XElement source)
		{
            LoadFromXmlService.Load(providerType, source, this);
		}
	}


	[XmlRoot("root")]
	public class PlayerMediaLicenser
	{
        [XmlElement("entry")]
        public ResponseEntry Entry { get; set; }            
        [XmlIgnore]
        public PlayerMediaLicenserStatus Status { get; set; }
        [XmlIgnore]
        public PlayerMediaLicenserResponse Response { get; set; }               

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the instance it
        /// fills.
        /// </summary>
        public PlayerMediaLicenser()
        { }
        public PlayerMediaLicenser(ProviderType providerType, XElement source)
		{
			try
			{
                this.Status = new PlayerMediaLicenserStatus(providerType, source);
                this.Response = new PlayerMediaLicenserResponse(providerType, source.Element("response"));

                var reader = source.CreateReader();
                XmlSerializer Serializer = new XmlSerializer(typeof(PlayerMediaLicenser));
                // Status and Response are XmlIgnore, so the serializer fills only Entry; the
                // temporary instance is dropped once its Entry is copied.
                PlayerMediaLicenser content = (PlayerMediaLicenser)Serializer.Deserialize(reader);
                this.Entry = content.Entry;
            }
			catch (PlayerMediaLicenserStatusException ex1)
			{
                throw new PlayerMediaLicenserException(ex1.Code, ex1.messageError);
			}
			catch (Exception ex)
			{
                throw new PlayerMediaLicenserException(ex);
			}			
		}
        public class PlayerMediaLicenserException : PlayerException
        {
            public PlayerMediaLicenserException(Exception e) : base("MEDIA", e) { }
            public PlayerMediaLicenserException(String code, string message) : base(code,message) { }
        }
    }
}
