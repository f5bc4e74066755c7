// Stand-in for Silverlight 5's Control (System.Windows.Controls).
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }
}
