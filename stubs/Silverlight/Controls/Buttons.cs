// Stand-in for Silverlight 5's buttons (System.Windows.Controls, .Primitives): Click (PerformClick is the
// host's way to click), toggling with Checked/Unchecked, and the hyperlink's navigation, which prints the
// address it would open.
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>Host hook: a click by the user; a button that is disabled or not shown (its own or a parent's
        /// state, or a closed popup) throws, as the user could not click it.</summary>
        public void PerformClick()
        {
            if (!IsEnabledInTree()) throw new InvalidOperationException((Name ?? GetType().Name) + " is disabled");
            if (!IsShownInTree()) throw new InvalidOperationException((Name ?? GetType().Name) + " is not shown");
            Focus();
            OnClick();
        }

        protected virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class RepeatButton : ButtonBase
    {
    }

    public class ToggleButton : ButtonBase
    {
        private bool? isChecked = false;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked) return;
                isChecked = value;
                if (value == true) Checked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                else if (value == false) Unchecked?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        protected override void OnClick()
        {
            IsChecked = IsChecked != true;
            base.OnClick();
        }
    }
}

namespace System.Windows.Controls
{
    public class Button : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (NavigateUri != null) Console.WriteLine("HyperlinkButton: navigate {0} {1}", NavigateUri, TargetName);
        }
    }
}
