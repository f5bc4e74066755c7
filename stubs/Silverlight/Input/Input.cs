// Stand-in for Silverlight 5's input types (System.Windows.Input): keys, mouse and key event arguments,
// cursors and the focused element.
namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    /// <summary>Silverlight's key numbers for the keys listed.</summary>
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18,
        Delete = 19, Unknown = 255
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }
        public bool Handled { get; set; }
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        /// <summary>No pointer here: the position is the element's origin.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            return new Point(0, 0);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
    }

    public sealed class Cursor
    {
        private readonly string name;

        internal Cursor(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class Cursors
    {
        public static Cursor Arrow { get; } = new Cursor("Arrow");
        public static Cursor None { get; } = new Cursor("None");
    }

    public static class FocusManager
    {
        private static UIElement focused;

        /// <summary>The element that has the focus (Control.Focus moves it), or null.</summary>
        public static object GetFocusedElement()
        {
            return focused;
        }

        internal static void Focus(UIElement element)
        {
            UIElement old = focused;
            if (old == element) return;
            focused = element;
            if (old != null) old.Raise("LostFocus", new RoutedEventArgs(), true);
            element.Raise("GotFocus", new RoutedEventArgs(), true);
        }
    }
}
