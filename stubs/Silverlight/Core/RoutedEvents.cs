// Stand-in for Silverlight 5's routed event arguments and handlers (System.Windows).
namespace System.Windows
{
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }
}
