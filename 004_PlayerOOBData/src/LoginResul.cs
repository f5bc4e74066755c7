using System;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Login resul complete object
    /// </summary>
    public class LoginResulStatus : ResulStatus
    {
        // Instance of object
        public LoginResulStatus(ProviderType providerType, XElement source) : base(providerType, source)
        {
            // If code difference then throw exeption status
            if (status != 0)
                throw new LoginResulStatusException(code, error);
        }
    }

    /// <summary>
    /// Login resul entry
    /// </summary>
    public class LoginResulEntry
    {
        public string username { get; set; }
        public string password { get; set; }
        // Instance of object
        public LoginResulEntry(ProviderType providerType, XElement source)
        {
            // Fills the public properties from the XML; their names must match what the server
            // sends for each provider type.
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    /// <summary>
    /// Login resul response
    /// </summary>
    public class LoginResulResponse
    {
        public string last_touch { get; set; }
        public string user_id { get; set; }
        public string username { get; set; }
        public string email { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string country_code { get; set; }
        public string region { get; set; }
        public string session_servername { get; set; }
        public string session_stringvalue { get; set; }
        public string session_parametername { get; set; }
        public string session_userhash { get; set; }
        public string language { get; set; }
        public string status { get; set; }
        public string newWorkflow { get; set; }
        public string user_token { get; set; }
        public string user_session { get; set; }
        // Instance of object
        public LoginResulResponse(ProviderType providerType, XElement source)
        {
            // Every field is kept as a string, so callers parse numbers or flags such as status
            // themselves.
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    /// <summary>
    /// Class object getting the response from server
    /// </summary>
    public class LoginResul
    {
        /// <summary>
        /// Entry object
        /// </summary>
        public LoginResulEntry entry { get; set; }
        /// <summary>
        /// Status object
        /// </summary>
        public LoginResulStatus status { get; set; }
        /// <summary>
        /// Response object
        /// </summary>
        public LoginResulResponse response { get; set; }
        /// <summary>
        /// Instance of object
        /// </summary>
        public LoginResul(ProviderType providerType, XElement source)
        {
            // Status is built first so that a server error surfaces before entry or response are
            // read.
            try
            {
                #region Load Objects
                status = new LoginResulStatus(providerType, source);
                entry = new LoginResulEntry(providerType, source.Element("entry"));
                // A missing "entry" or "response" element passes null to the loader; any failure
                // there becomes the generic wrapped exception below.
                response = new LoginResulResponse(providerType, source.Element("response"));
                #endregion
            }
            // Proper Error Status
            catch (LoginResulStatusException ex)
            {
                // Keeps the server's code and message rather than wrapping, so InnerCode parses
                // the server text.
                throw new LoginResulException(ex.Code, ex.Message);
            }
            // Other errors
            catch (Exception ex)
            {
                // Any other failure is wrapped, and Message then reports the inner exception's
                // text.
                throw new LoginResulException(ex);
            }
        }
    }
}
