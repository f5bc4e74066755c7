// Stand-in for Silverlight 5's animation classes (System.Windows.Media.Animation).
namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
    }
}
