/*
 * AllowAnyDomainMessaging set to true makes receivers accept messages from any domain.
 */
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace PlayerOOB.Helper
{
    public class MessageSettings
    {
        public const bool AllowAnyDomainMessaging = true;
    }
}
