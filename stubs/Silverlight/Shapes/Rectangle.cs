// Stand-in for Silverlight 5's shapes (System.Windows.Shapes): elements with a size; nothing is drawn.
namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
    }

    public sealed class Rectangle : Shape
    {
    }
}
