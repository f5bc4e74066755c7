// Stand-in for Silverlight 5's PlayReady client classes (System.Windows.Media): the licences held on
// this machine (none: no licence is ever stored here) and the licence acquirer, which posts its challenge
// to the licence server and reports the server's answer.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security;
using System.Text;

namespace System.Windows.Media
{
    public enum ContentKeyType
    {
        Unprotected,
        Aes128Bit
    }

    public class MediaLicense
    {
        public DateTimeOffset? ExpirationDate { get; internal set; }
        public Guid KeyId { get; internal set; }
        public Guid UplinkKeyId { get; internal set; }
        public bool Usable { get; internal set; }
    }

    public static class LicenseManagement
    {
        /// <summary>The licences held for the key: none here.</summary>
        public static IEnumerable<MediaLicense> SelectLicenses(Guid keyId)
        {
            return new MediaLicense[0];
        }
    }

    public sealed class AcquireLicenseCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal AcquireLicenseCompletedEventArgs(Exception error, bool cancelled) : base(error, cancelled, null)
        {
        }
    }

    public class LicenseAcquirer
    {
        public Uri LicenseServerUriOverride { get; set; }
        public string ChallengeCustomData { get; set; }

        public event EventHandler<AcquireLicenseCompletedEventArgs> AcquireLicenseCompleted;

        /// <summary>Builds the challenge for the key and hands it to OnAcquireLicense; the answer raises AcquireLicenseCompleted.</summary>
        public void AcquireLicenseAsync(Guid keyId, ContentKeyType keyType, Guid serviceId)
        {
            string challenge = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<AcquireLicense xmlns=\"http://schemas.microsoft.com/DRM/2007/03/protocols\"><challenge><LA>"
                + "<KID>" + Convert.ToBase64String(keyId.ToByteArray()) + "</KID>"
                + "<CustomData>" + SecurityElement.Escape(ChallengeCustomData ?? "") + "</CustomData>"
                + "</LA></challenge></AcquireLicense></soap:Body></soap:Envelope>";
            OnAcquireLicense(new MemoryStream(Encoding.UTF8.GetBytes(challenge)), LicenseServerUriOverride);
        }

        /// <summary>Posts the challenge to the licence server (WebClient, so the proxy settings apply).</summary>
        protected virtual void OnAcquireLicense(Stream licenseChallenge, Uri licenseServerUri)
        {
            var body = new MemoryStream();
            licenseChallenge.CopyTo(body);
            var client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
            client.Headers["SOAPAction"] = "\"http://schemas.microsoft.com/DRM/2007/03/protocols/AcquireLicense\"";
            client.UploadDataCompleted += (sender, e) =>
                AcquireLicenseCompleted?.Invoke(this, new AcquireLicenseCompletedEventArgs(e.Error, e.Cancelled));
            client.UploadDataAsync(licenseServerUri, "POST", body.ToArray());
        }
    }

    public enum MediaStreamType
    {
        Audio,
        Video,
        Script
    }

    public delegate void TimelineMarkerRoutedEventHandler(object sender, TimelineMarkerRoutedEventArgs e);

    public class TimelineMarker : DependencyObject
    {
        public string Text { get; set; }
        public TimeSpan Time { get; set; }
        public string Type { get; set; }
    }

    public class TimelineMarkerRoutedEventArgs : RoutedEventArgs
    {
        public TimelineMarker Marker { get; set; }
    }
}
