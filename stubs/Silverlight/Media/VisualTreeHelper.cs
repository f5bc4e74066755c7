// Stand-in for Silverlight 5's VisualTreeHelper (System.Windows.Media): walks the element tree. An
// element's children are its template's root (if a template is applied) followed by its own children
// (panel children, content, border or popup child, item containers).
using System.Linq;

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            return (reference as FrameworkElement)?.VisualChildren().Count() ?? 0;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((FrameworkElement)reference).VisualChildren().ElementAt(childIndex);
        }

        public static DependencyObject GetParent(DependencyObject reference)
        {
            return (reference as UIElement)?.VisualParent;
        }
    }
}
