// Stand-in for Silverlight 5's BitmapImage (System.Windows.Media.Imaging): an image by its address.
namespace System.Windows.Media.Imaging
{
    public class BitmapImage : DependencyObject
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
