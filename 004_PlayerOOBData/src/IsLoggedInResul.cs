/*
 * Parses an XML reply about a login session. The status is read from the root and checked first,
 * then the response child supplies the login flag, user id, session values and region, and any
 * failure is raised as IsLoggedInResulException. IsLoggedInRoutedEventArgs hands either the parsed
 * result or that exception to handlers.
 */
using System;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    /// <summary>
    /// A non-zero status throws IsLoggedInResulStatusException with the service's code.
    /// </summary>
    public class IsLoggedInResulStatus : ResulStatus
    {
        public IsLoggedInResulStatus(ProviderType providerType, XElement source)
            : base(providerType, source)
        {
            if (this.status != 0) throw new IsLoggedInResulStatusException(this.code, this.error);
        }
    }
    public class IsLoggedInResulResponse
    {
        public bool is_user_logged_in { get; set; }
        public string user_id { get; set; }
        public string session_userhash { get; set; }
        public string user_session { get; set; }
        public string region { get; set; }
        public IsLoggedInResulResponse(ProviderType providerType, XElement source)
        {
            // Fields are filled by LoadFromXmlService from the response child handed in by
            // IsLoggedInResul.
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    public class IsLoggedInResul
    {
        public IsLoggedInResulStatus status { get; set; }
        public IsLoggedInResulResponse response { get; set; }
        /// <summary>
        /// A status error keeps its code; any other failure is wrapped without one.
        /// </summary>
        public IsLoggedInResul(ProviderType providerType, XElement source)
        {
            try
            {
                this.status = new IsLoggedInResulStatus(providerType, source);
                // Built only after the status check passes; a non-zero status throws before this
                // line.
                this.response = new IsLoggedInResulResponse(providerType, source.Element("response"));
            }
            catch (IsLoggedInResulStatusException ex1)
            {
                throw new IsLoggedInResulException(ex1.Code, ex1.Message);
            }
            catch (Exception ex)
            {
                throw new IsLoggedInResulException(ex);
            }
        }
    }

    public class IsLoggedInRoutedEventArgs : System.Windows.RoutedEventArgs
    {
        public IsLoggedInResul data { get; set; }
        public IsLoggedInResulException exception { get; set; }

        public IsLoggedInRoutedEventArgs()
        { }
        /// <summary>
        /// Only the field matching the constructor used is set, and the parameterless form leaves
        /// both null, so handlers check each one before use.
        /// </summary>
        public IsLoggedInRoutedEventArgs(IsLoggedInResul resul)
        {
            this.data = resul;
        }
        public IsLoggedInRoutedEventArgs(IsLoggedInResulException ex)
        {
            this.exception = ex;
        }
    }
}
