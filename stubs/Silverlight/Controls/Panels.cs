// Stand-in for Silverlight 5's panels, border, popup, image and text elements (System.Windows.Controls,
// .Primitives): they hold their children and values; nothing is measured or drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            owner.Release(this[index]);
            base.SetItem(index, item);
            owner.Adopt(item);
        }

        protected override void RemoveItem(int index)
        {
            owner.Release(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this) owner.Release(item);
            base.ClearItems();
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> ContentChildren()
        {
            return Children;
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);

        public static void SetLeft(UIElement element, double length)
        {
            element.SetValue(LeftProperty, length);
        }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                Release(child);
                child = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<UIElement> ContentChildren()
        {
            if (child != null) yield return child;
        }
    }

    /// <summary>
    /// This Image has no Source, so it holds no picture; Silverlight's Image shows the one its
    /// Source gives.
    /// </summary>
    public class Image : FrameworkElement
    {
    }

    [ContentProperty("Text")]
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    /// <summary>Setting Text (as typing does) raises TextChanged.</summary>
    public class TextBox : Control
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set
            {
                value = value ?? "";
                if (value == text) return;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this });
            }
        }

        public event TextChangedEventHandler TextChanged;
    }

    /// <summary>Setting Password (as typing does) raises PasswordChanged.</summary>
    public sealed class PasswordBox : Control
    {
        private string password = "";

        public string Password
        {
            get { return password; }
            set
            {
                value = value ?? "";
                if (value == password) return;
                password = value;
                PasswordChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        public event RoutedEventHandler PasswordChanged;
    }

    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService), null);

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    [ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                Release(child);
                child = value;
                Adopt(value);
            }
        }

        /// <summary>
        /// IsOpen is a plain value here: changing it raises neither Opened nor Closed, unlike
        /// Silverlight's Popup, which raises them.
        /// </summary>
        public bool IsOpen { get; set; }

        internal override IEnumerable<UIElement> ContentChildren()
        {
            if (child != null) yield return child;
        }
    }
}
