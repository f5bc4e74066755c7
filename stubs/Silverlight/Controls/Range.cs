// Stand-in for Silverlight 5's range controls and thumb (System.Windows.Controls, .Primitives): Value kept
// between Minimum and Maximum, ValueChanged raised when it changes (setting Value is how the host moves a
// slider), and the thumb's drag events.
namespace System.Windows.Controls.Primitives
{
    public delegate void DragStartedEventHandler(object sender, DragStartedEventArgs e);

    public delegate void DragDeltaEventHandler(object sender, DragDeltaEventArgs e);

    public delegate void DragCompletedEventHandler(object sender, DragCompletedEventArgs e);

    public class DragStartedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// Carries no HorizontalChange or VerticalChange, unlike Silverlight's DragDeltaEventArgs.
    /// </summary>
    public class DragDeltaEventArgs : RoutedEventArgs
    {
    }

    public class DragCompletedEventArgs : RoutedEventArgs
    {
    }

    public abstract class RangeBase : Control
    {
        private double minimum;
        private double maximum = 1;
        private double value;

        public double Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                if (maximum < value) maximum = value;
                Value = this.value;
            }
        }

        public double Maximum
        {
            get { return maximum; }
            set
            {
                maximum = Math.Max(value, minimum);
                Value = this.value;
            }
        }

        public double Value
        {
            get { return value; }
            set
            {
                double old = this.value;
                this.value = Math.Min(Math.Max(value, minimum), maximum);
                if (old != this.value)
                    ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, this.value) { OriginalSource = this });
            }
        }

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;
    }

    public class Thumb : Control
    {
        /// <summary>
        /// Nothing here raises these three events, while Silverlight's Thumb raises them as the
        /// mouse drags it.
        /// </summary>
        public event DragStartedEventHandler DragStarted;
        public event DragDeltaEventHandler DragDelta;
        public event DragCompletedEventHandler DragCompleted;
    }
}

namespace System.Windows.Controls
{
    public class Slider : Primitives.RangeBase
    {
        public Slider()
        {
            Maximum = 10;
        }
    }
}
