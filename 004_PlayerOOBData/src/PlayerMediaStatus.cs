/*
 * Turns reply statuses into exceptions: each status subclass hands the element to the ResulStatus
 * base constructor, then throws if status is above 200, so a constructor that returns means the
 * status was at most 200. PlayerMediaQuality is a plain type and bitrate pair filled from XML.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace PlayerOOB.Data
{
    public class PlayerMediaLicenserStatus : ResulStatus
    {
        public PlayerMediaLicenserStatus(ProviderType providerType, XElement source)
            : base(providerType, source)
        {
            // Only values strictly above 200 throw: 200 passes, while 201 throws with the parsed
            // error code and message, and the caller gets no object.
            if (status > 200)
            {
                throw new PlayerMediaLicenserStatusException(errorsCode, errorsMessasge);
            }
        }
    }

    public class PlayerMediaStatus : ResulStatus
    {
        public PlayerMediaStatus(ProviderType providerType, XElement source)
            : base(providerType, source)
        {
            if (status > 200)
                throw new PlayerMediaStatusException(this.code, this.error);            
        }
    }

    public class PlayerMediaQuality
    {
        public string Type { get; set; }
        public string Bitrate { get; set; }

        public PlayerMediaQuality(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
}
