// Stand-in for Silverlight 5's routed events, their arguments and handlers, Point and Duration (System.Windows).
namespace System.Windows
{
    /// <summary>A routed event's identifier (UIElement.AddHandler).</summary>
    public sealed class RoutedEvent
    {
        internal RoutedEvent(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public ExceptionRoutedEventArgs(Exception errorException)
        {
            ErrorException = errorException;
        }

        public Exception ErrorException { get; }
    }

    /// <summary>
    /// Defines no == or != operator, unlike Silverlight's Point.
    /// </summary>
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// Holds only a time span, with no Automatic or Forever as Silverlight's Duration has.
    /// </summary>
    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; }
    }
}
