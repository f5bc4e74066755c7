// Stand-in for Silverlight 5's PlayReady client classes (System.Windows.Media): the licences held on
// this machine.
namespace System.Windows.Media
{
    public class MediaLicense
    {
        public DateTimeOffset? ExpirationDate { get; internal set; }
        public Guid KeyId { get; internal set; }
        public Guid UplinkKeyId { get; internal set; }
        public bool Usable { get; internal set; }
    }
}
