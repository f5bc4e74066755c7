// Stand-in for Silverlight 5's element base classes (System.Windows): visibility, input events that
// bubble to the parents, a parent and children (for VisualTreeHelper), name scopes (FindName), resources,
// styles, the data context, and Loaded raised when an element joins the live tree (the root visual).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Input;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);

        public static readonly DependencyProperty OpacityProperty =
            DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));

        public static readonly RoutedEvent MouseLeftButtonDownEvent = new RoutedEvent("MouseLeftButtonDown");

        private readonly Dictionary<string, Delegate> handlers = new Dictionary<string, Delegate>();

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public event MouseButtonEventHandler MouseLeftButtonDown { add { Add("MouseLeftButtonDown", value); } remove { Remove("MouseLeftButtonDown", value); } }
        public event MouseButtonEventHandler MouseLeftButtonUp { add { Add("MouseLeftButtonUp", value); } remove { Remove("MouseLeftButtonUp", value); } }
        public event MouseButtonEventHandler MouseRightButtonDown { add { Add("MouseRightButtonDown", value); } remove { Remove("MouseRightButtonDown", value); } }
        public event MouseButtonEventHandler MouseRightButtonUp { add { Add("MouseRightButtonUp", value); } remove { Remove("MouseRightButtonUp", value); } }
        public event MouseEventHandler MouseMove { add { Add("MouseMove", value); } remove { Remove("MouseMove", value); } }
        public event MouseEventHandler MouseEnter { add { Add("MouseEnter", value); } remove { Remove("MouseEnter", value); } }
        public event MouseEventHandler MouseLeave { add { Add("MouseLeave", value); } remove { Remove("MouseLeave", value); } }
        public event KeyEventHandler KeyDown { add { Add("KeyDown", value); } remove { Remove("KeyDown", value); } }
        public event RoutedEventHandler GotFocus { add { Add("GotFocus", value); } remove { Remove("GotFocus", value); } }
        public event RoutedEventHandler LostFocus { add { Add("LostFocus", value); } remove { Remove("LostFocus", value); } }

        /// <summary>Host hook: a key press on this element; KeyDown bubbles up the parents until handled.</summary>
        public void PerformKeyDown(Key key)
        {
            Raise("KeyDown", new KeyEventArgs(key), true);
        }

        /// <summary>Adds a handler for the event; handledEventsToo changes nothing here, as no stand-in control
        /// marks a mouse press handled.</summary>
        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            Add(routedEvent.Name, handler);
        }

        internal FrameworkElement VisualParent { get; set; }

        private void Add(string name, Delegate d)
        {
            Delegate old;
            handlers.TryGetValue(name, out old);
            handlers[name] = Delegate.Combine(old, d);
        }

        private void Remove(string name, Delegate d)
        {
            Delegate old;
            if (handlers.TryGetValue(name, out old)) handlers[name] = Delegate.Remove(old, d);
        }

        /// <summary>Calls the handlers of this element, then (bubble) of each parent, until one sets Handled.</summary>
        internal void Raise(string name, RoutedEventArgs e, bool bubble)
        {
            if (e.OriginalSource == null) e.OriginalSource = this;
            for (UIElement element = this; element != null; element = bubble ? element.VisualParent : null)
            {
                Delegate d;
                if (element.handlers.TryGetValue(name, out d) && d != null) Invoke(d, element, e);
                if ((e as KeyEventArgs)?.Handled == true || (e as MouseButtonEventArgs)?.Handled == true) break;
            }
        }

        private static void Invoke(Delegate d, object sender, EventArgs e)
        {
            try
            {
                d.DynamicInvoke(sender, e);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));

        private object dataContext;
        private ResourceDictionary resources;
        private Style style;

        public string Name { get; set; }

        /// <summary>The element that holds this one (panel, content owner, templated control, items control).</summary>
        public DependencyObject Parent => VisualParent;

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>No layout here: the set size, or 0.</summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;

        public Cursor Cursor { get; set; }

        /// <summary>The local value, or the parent's (inherited as in Silverlight).</summary>
        public object DataContext
        {
            get { return dataContext ?? VisualParent?.DataContext; }
            set
            {
                object old = DataContext;
                dataContext = value;
                if (!Equals(old, value)) DataContextChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(null, old, value));
            }
        }

        public ResourceDictionary Resources
        {
            get { return resources ?? (resources = new ResourceDictionary()); }
            set { resources = value; }
        }

        /// <summary>Applies the style's setters (values set on the element itself are kept).</summary>
        public Style Style
        {
            get { return style; }
            set
            {
                style = value;
                value?.Apply(this);
            }
        }

        public event RoutedEventHandler Loaded;

        public event DependencyPropertyChangedEventHandler DataContextChanged;

        /// <summary>The object registered under the name in this element's name scope (its XAML file or template).</summary>
        public object FindName(string name)
        {
            for (FrameworkElement element = this; element != null; element = element.VisualParent)
            {
                if (element.NameScope != null)
                {
                    object found;
                    return element.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }

        public virtual void OnApplyTemplate()
        {
        }

        /// <summary>Names of the XAML file (or template) this element is the root of.</summary>
        internal Dictionary<string, object> NameScope { get; set; }

        /// <summary>The root of the applied control template, if any.</summary>
        internal FrameworkElement TemplateRoot { get; set; }

        internal bool IsLive { get; private set; }

        /// <summary>The template root, then the element's own children.</summary>
        internal IEnumerable<UIElement> VisualChildren()
        {
            if (TemplateRoot != null) yield return TemplateRoot;
            foreach (UIElement child in ContentChildren()) yield return child;
        }

        internal virtual IEnumerable<UIElement> ContentChildren()
        {
            return Enumerable.Empty<UIElement>();
        }

        internal void Adopt(UIElement child)
        {
            if (child == null) return;
            child.VisualParent = this;
            if (IsLive) (child as FrameworkElement)?.GoLive();
        }

        internal void Release(UIElement child)
        {
            if (child == null || child.VisualParent != this) return;
            child.VisualParent = null;
            (child as FrameworkElement)?.Leave();
        }

        /// <summary>
        /// Joins the live tree: implicit styles and templates are applied through the subtree, then
        /// Loaded is raised from the top down.
        /// </summary>
        internal void GoLive()
        {
            var entered = new List<FrameworkElement>();
            Enter(this, entered);
            foreach (FrameworkElement element in entered)
            {
                element.Loaded?.Invoke(element, new RoutedEventArgs { OriginalSource = element });
            }
        }

        private static void Enter(FrameworkElement element, List<FrameworkElement> entered)
        {
            if (element == null || element.IsLive) return;
            element.IsLive = true;
            if (element.style == null)
            {
                Style implicitStyle = element.FindResource(element.GetType()) as Style;
                if (implicitStyle != null) element.Style = implicitStyle;
            }
            (element as Controls.Control)?.ApplyTemplate();
            entered.Add(element);
            foreach (UIElement child in element.VisualChildren().ToList()) Enter(child as FrameworkElement, entered);
        }

        private void Leave()
        {
            if (!IsLive) return;
            IsLive = false;
            foreach (UIElement child in VisualChildren()) (child as FrameworkElement)?.Leave();
        }

        /// <summary>True when this element and its parents are Visible and no popup holding it is closed.</summary>
        internal bool IsShownInTree()
        {
            for (FrameworkElement element = this; element != null; element = element.VisualParent)
            {
                if (element.Visibility != Visibility.Visible) return false;
                if (element is Controls.Primitives.Popup popup && !popup.IsOpen) return false;
            }
            return true;
        }

        internal object FindResource(object key)
        {
            for (FrameworkElement element = this; element != null; element = element.VisualParent)
            {
                if (element.resources != null && element.resources.Contains(key)) return element.resources[key];
            }
            ResourceDictionary appResources = Application.Current?.Resources;
            return appResources != null && appResources.Contains(key) ? appResources[key] : null;
        }
    }
}
