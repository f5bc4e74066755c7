// Stand-in for Silverlight 5's Control and content controls (System.Windows.Controls): the enabled
// state, focus, the control template (applied when the control joins the live tree or its Template
// changes there; OnApplyTemplate and GetTemplateChild work on the copy), and single content.
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));

        public static readonly DependencyProperty TemplateProperty =
            DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null);

        private ControlTemplate applied;

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public ControlTemplate Template
        {
            get { return (ControlTemplate)GetValue(TemplateProperty); }
            set { SetValue(TemplateProperty, value); }
        }

        /// <summary>Builds the template's tree for this control (once per template) and calls OnApplyTemplate.</summary>
        public bool ApplyTemplate()
        {
            ControlTemplate template = Template;
            if (template == null || template == applied) return false;
            applied = template;
            FrameworkElement old = TemplateRoot;
            TemplateRoot = null;
            Release(old);
            TemplateRoot = template.LoadContent();
            Adopt(TemplateRoot);
            OnApplyTemplate();
            return true;
        }

        public bool Focus()
        {
            if (!IsEnabled || Visibility != Visibility.Visible) return false;
            FocusManager.Focus(this);
            return true;
        }

        protected internal DependencyObject GetTemplateChild(string childName)
        {
            object child = null;
            TemplateRoot?.NameScope?.TryGetValue(childName, out child);
            return child as DependencyObject;
        }

        /// <summary>True when this control and the controls holding it are enabled.</summary>
        internal bool IsEnabledInTree()
        {
            for (FrameworkElement element = this; element != null; element = element.VisualParent)
            {
                if (element is Control control && !control.IsEnabled) return false;
            }
            return true;
        }

        internal override void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            if (dp == TemplateProperty && IsLive) ApplyTemplate();
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                Release(content as UIElement);
                content = value;
                Adopt(value as UIElement);
            }
        }

        internal override IEnumerable<UIElement> ContentChildren()
        {
            if (content is UIElement element) yield return element;
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                Release(content);
                content = value;
                Adopt(value);
            }
        }

        internal override IEnumerable<UIElement> ContentChildren()
        {
            if (content != null) yield return content;
        }
    }

    /// <summary>A place in a template; the templated control's content is its own child here.</summary>
    public class ContentPresenter : FrameworkElement
    {
    }

    public class Label : ContentControl
    {
    }

    public class ScrollViewer : ContentControl
    {
    }
}
