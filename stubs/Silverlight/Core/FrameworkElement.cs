// Stand-in for Silverlight 5's element base classes (System.Windows): a name, a parent and the
// attached values such as the visual state groups.
namespace System.Windows
{
    public class UIElement : DependencyObject
    {
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
    }
}
