// Stand-in for Silverlight 5's styles, control templates and resource dictionaries (System.Windows):
// a style sets its setters' values on the element; a control template keeps its XAML and builds a new
// tree, with its own name scope, for each control it is applied to.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        /// <summary>The resource under the key, or null.</summary>
        public object this[object key]
        {
            get
            {
                object value;
                return items.TryGetValue(key, out value) ? value : null;
            }
            set { items[key] = value; }
        }

        public bool Contains(object key)
        {
            return items.ContainsKey(key);
        }

        public void Add(object key, object value)
        {
            items.Add(key, value);
        }
    }

    [ContentProperty("Setters")]
    public sealed class Style : DependencyObject
    {
        public Type TargetType { get; set; }
        public List<Setter> Setters { get; } = new List<Setter>();

        /// <summary>Each setter's property is looked up by name on the element (dependency or plain property).</summary>
        internal void Apply(FrameworkElement element)
        {
            foreach (Setter setter in Setters)
            {
                if (setter.Property == null || setter.Value == null) continue;
                DependencyProperty dp = XamlLoader.FindDependencyProperty(element.GetType(), setter.Property);
                if (dp != null && element.ReadLocalValue(dp) != DependencyProperty.UnsetValue) continue;
                XamlLoader.SetPropertyValue(element, setter.Property, setter.Value);
            }
        }
    }

    public sealed class Setter : DependencyObject
    {
        /// <summary>The property's name, as written in the XAML.</summary>
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public sealed class ControlTemplate : DependencyObject
    {
        internal XElement Content { get; set; }
        internal XamlLoader Loader { get; set; }

        /// <summary>Builds a new copy of the template's tree; its names go to the root's own name scope.</summary>
        internal FrameworkElement LoadContent()
        {
            return Content == null ? null : Loader.LoadTemplate(Content);
        }
    }
}
