/*
 * Turns an XML reply into an HKSResul: HKSResulStatus reads the status from the root and throws on
 * a non-zero status, then HKSResulResponse reads the response child, and any failure surfaces as
 * HKSResulException. Two routed event argument types carry results to handlers, one of them with a
 * raw string.
 */
using System;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class HKSResulStatus : ResulStatus
    {
        public HKSResulStatus(ProviderType providerType, XElement source)
            : base(providerType, source)
        {
            // A non-zero status stops construction and carries the reply's code and error text.
            if (this.status != 0) throw new HKSResulStatusException(this.code, this.error);
        }
    }
    public class HKSResulResponse
    {
        public string region { get; set; }
        public string session_stringvalue { get; set; }
        public string session_parametername { get; set; }
        public string date { get; set; }
        public HKSResulResponse(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    public class HKSResul
    {
        public HKSResulStatus status { get; set; }
        public HKSResulResponse response { get; set; }
        public HKSResul(ProviderType providerType, XElement source)
        {
            try
            {
                this.status = new HKSResulStatus(providerType, source);
                // Reached only when the status is zero, since the status constructor throws first.
                this.response = new HKSResulResponse(providerType, source.Element("response"));
            }
            catch (HKSResulStatusException ex1)
            {
                // A status failure keeps the service's code and message; anything else is wrapped
                // whole below.
                throw new HKSResulException(ex1.Code, ex1.Message);
            }
            catch (Exception ex)
            {
                throw new HKSResulException(ex);
            }
        }
    }

    public class APARoutedEventArgs : System.Windows.RoutedEventArgs
    {
        public string data { get; set; }

        public APARoutedEventArgs()
        { }
        public APARoutedEventArgs(string resul)
        {
            this.data = resul;
        }
    }

    public class HKSRoutedEventArgs : System.Windows.RoutedEventArgs
    {
        public HKSResul data { get; set; }
        public HKSResulException exception { get; set; }

        public HKSRoutedEventArgs()
        { }
        /// <summary>
        /// Each constructor fills only one of data and exception, leaving the other null.
        /// </summary>
        public HKSRoutedEventArgs(HKSResul resul)
        {
            this.data = resul;
        }
        public HKSRoutedEventArgs(HKSResulException ex)
        {
            this.exception = ex;
        }
    }
}
