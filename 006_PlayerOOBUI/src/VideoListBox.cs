using System.Windows;
using System.Windows.Controls;

namespace PlayerOOB.UI
{
    /// <summary>
    /// The "Mis descargas" list: each video gets a VideoListBoxItem, whose buttons act on it.
    /// </summary>
    public class VideoListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new VideoListBoxItem();
        }
    }
}
