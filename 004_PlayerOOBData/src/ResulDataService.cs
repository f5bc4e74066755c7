/*
 * Defines the shared status block and the track reply. ResulStatus loads its status number,
 * messages and error fields from the element it is given through LoadFromXmlService, and
 * subclasses such as TrackResulStatus throw when status is non-zero. TrackResul reads the status
 * from the root first, then the entry and response children, and rethrows any failure as
 * TrackResulException; TrackRoutedEventArgs carries either outcome to handlers.
 */
using System;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class ResulStatus
    {
        public int status { get; set; }
        public string msg { get; set; }
        public string error { get; set; }
        public string code { get; set; }
        public string errorsMessasge { get; set; }
        public string errorsCode { get; set; }
        public string errorsException { get; set; }
        /// <summary>
        /// No check happens here; deciding what a non-zero status means is left to subclasses.
        /// </summary>
        public ResulStatus(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    public class TrackResulStatus : ResulStatus
    {
        public TrackResulStatus(ProviderType providerType, XElement source)
            : base(providerType, source)
        {
            // Zero means success; any other value throws with the reply's code and error text.
            if (this.status != 0) throw new TrackResulStatusException(this.code, this.error);
        }
    }
    public class TrackResulEntry
    {
        public string token { get; set; }
        public TrackResulEntry(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }
    public class TrackResulResponse
    {
        public bool success { get; set; }
        public TrackResulResponse(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }
    }

    public class TrackResul
    {
        public TrackResulEntry entry { get; set; }
        public TrackResulStatus status { get; set; }
        public TrackResulResponse response { get; set; }

        public TrackResul(ProviderType providerType, XElement source)
        {
            try
            {
                this.status = new TrackResulStatus(providerType, source);
                this.entry = new TrackResulEntry(providerType, source.Element("entry"));
                // Entry and response are read only once the status is zero.
                this.response = new TrackResulResponse(providerType, source.Element("response"));
            }
            catch (TrackResulStatusException ex1)
            {
                // A status error keeps its code; other exceptions are wrapped whole.
                throw new TrackResulException(ex1.Code, ex1.Message);
            }
            catch (Exception ex)
            {
                throw new TrackResulException(ex);
            }
        }
    }

    public class TrackRoutedEventArgs : System.Windows.RoutedEventArgs
    {
        public TrackResul data { get; set; }
        public TrackResulException exception { get; set; }

        public TrackRoutedEventArgs()
        { }
        public TrackRoutedEventArgs(TrackResul resul)
        {
            this.data = resul;
        }
        /// <summary>
        /// Each constructor sets only its own field.
        /// </summary>
        public TrackRoutedEventArgs(TrackResulException ex)
        {
            this.exception = ex;
        }
    }
}
