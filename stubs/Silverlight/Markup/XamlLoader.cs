// Stand-in for Silverlight 5's XAML parser (System.Windows.Markup), as Application.LoadComponent uses it:
// builds the tree of an embedded .xaml by reflection. Elements map to types (the presentation namespace
// to System.Windows and its sub-namespaces, clr-namespace:X;assembly=Y as written, falling back to any
// loaded assembly); x:Name registers in the file's name scope; attributes set properties (text, numbers,
// bool, enums, Uri, types, {StaticResource}) or wire events to the code-behind; Owner.Prop attributes call
// Owner.SetProp; property elements fill properties, resources (keyed by x:Key, x:Name or a style's
// TargetType) and attached collections (VisualStateManager.VisualStateGroups); other content goes to the
// type's [ContentProperty]. What has no counterpart here (brushes, margins, Grid.Row, bindings,
// transforms, unknown elements) is passed over.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }

    internal sealed class XamlLoader
    {
        internal static readonly object NoValue = new object();

        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media",
            "System.Windows.Media.Animation", "System.Windows.Shapes"
        };
        private static readonly ConcurrentDictionary<XName, Type> types = new ConcurrentDictionary<XName, Type>();

        private readonly object component;
        private readonly Assembly assembly;
        private readonly List<object> ancestors;
        private readonly Dictionary<string, object> scope = new Dictionary<string, object>();

        private XamlLoader(object component, Assembly assembly, List<object> ancestors)
        {
            this.component = component;
            this.assembly = assembly;
            this.ancestors = ancestors;
        }

        /// <summary>Fills the component (the x:Class instance) from the .xaml embedded as "Assembly;component/path".</summary>
        internal static void LoadComponent(object component, Uri resourceLocator)
        {
            StreamResourceInfo info = Application.GetResourceStream(resourceLocator);
            if (info == null) throw new XamlParseException("No XAML resource " + resourceLocator);
            XElement root;
            using (info.Stream)
            {
                root = XDocument.Load(info.Stream).Root;
            }
            var loader = new XamlLoader(component, component.GetType().Assembly, new List<object>());
            if (component is FrameworkElement element) element.NameScope = loader.scope;
            loader.Fill(component, root);
        }

        /// <summary>A new copy of a template's tree, with its own name scope on the root.</summary>
        internal FrameworkElement LoadTemplate(XElement content)
        {
            var loader = new XamlLoader(component, assembly, new List<object>(ancestors));
            var root = loader.Create(content) as FrameworkElement;
            if (root != null) root.NameScope = loader.scope;
            return root;
        }

        private object Create(XElement e)
        {
            if (e.Name.Namespace == X)
            {
                Type primitive = e.Name.LocalName == "Boolean" ? typeof(bool) : e.Name.LocalName == "Double" ? typeof(double)
                    : e.Name.LocalName == "Int32" ? typeof(int) : typeof(string);
                return ConvertValue(e.Value.Trim(), primitive);
            }
            Type type = ResolveType(e.Name);
            // An element whose type does not resolve yields null, and its whole subtree is
            // skipped, so the parent receives nothing. Silverlight's parser instead fails the load
            // with a XamlParseException for an unknown element.
            if (type == null) return null;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                object value = ConvertValue(e.Value.Trim(), type);
                return value == NoValue ? null : value;
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            object obj;
            try
            {
                obj = Activator.CreateInstance(type);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            if (obj is ControlTemplate template)
            {
                template.Content = e.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains("."));
                template.Loader = new XamlLoader(component, assembly, new List<object>(ancestors));
            }
            Fill(obj, e);
            return obj;
        }

        private void Fill(object obj, XElement e)
        {
            ancestors.Add(obj);
            try
            {
                string name = (string)e.Attribute(X + "Name") ?? (string)e.Attribute("Name");
                if (name != null)
                {
                    scope[name] = obj;
                    SetPropertyValue(obj, "Name", name);
                }
                if (obj is Storyboard storyboard) storyboard.NameScope = scope;

                foreach (XAttribute attribute in e.Attributes().OrderBy(a => a.Name.LocalName == "Style" ? 0 : 1))
                {
                    string ns = attribute.Name.NamespaceName;
                    if (!attribute.IsNamespaceDeclaration && (ns == "" || ns == Presentation || ns.StartsWith("clr-namespace:")))
                        SetAttribute(obj, attribute);
                }
                if (obj is ControlTemplate) return;

                var content = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
                if (!e.HasElements && content != null)
                {
                    string text = string.Concat(e.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
                    if (text.Length > 0) SetPropertyValue(obj, content.Name, text);
                }
                foreach (XElement child in e.Elements())
                {
                    if (child.Name.LocalName.Contains("."))
                    {
                        SetPropertyElement(obj, child);
                        continue;
                    }
                    object value = Create(child);
                    if (value != null && content != null) AddOrSet(obj, FindProperty(obj.GetType(), content.Name), value);
                }
            }
            finally
            {
                ancestors.RemoveAt(ancestors.Count - 1);
            }
        }

        private void SetAttribute(object obj, XAttribute attribute)
        {
            string local = attribute.Name.LocalName;
            int dot = local.IndexOf('.');
            if (dot >= 0)
            {
                string ns = attribute.Name.NamespaceName == "" ? Presentation : attribute.Name.NamespaceName;
                Type owner = ResolveType(XName.Get(local.Substring(0, dot), ns));
                MethodInfo setter = owner?.GetMethod("Set" + local.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
                ParameterInfo[] parameters = setter?.GetParameters();
                if (parameters == null || parameters.Length != 2 || !parameters[0].ParameterType.IsInstanceOfType(obj)) return;
                object attached = Value(attribute.Value, parameters[1].ParameterType, attribute.Parent);
                if (attached != NoValue) setter.Invoke(null, new[] { obj, attached });
                return;
            }
            EventInfo ev = obj.GetType().GetEvent(local);
            if (ev != null)
            {
                WireEvent(obj, ev, attribute.Value);
                return;
            }
            PropertyInfo property = FindProperty(obj.GetType(), local);
            // An attribute that names no event, attached setter or public settable property is
            // passed over here. So is a value that does not convert, such as Width="abc".
            // Silverlight raises a XamlParseException in both cases.
            if (property?.SetMethod == null || !property.SetMethod.IsPublic) return;
            object value = Value(attribute.Value, property.PropertyType, attribute.Parent);
            if (value != NoValue) property.SetValue(obj, value);
        }

        private void WireEvent(object obj, EventInfo ev, string handler)
        {
            if (component == null) return;
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != handler) continue;
                    Delegate d = Delegate.CreateDelegate(ev.EventHandlerType, component, method, false);
                    if (d == null) continue;
                    ev.AddEventHandler(obj, d);
                    return;
                }
            }
            throw new XamlParseException(component.GetType().FullName + " has no method " + handler + " for the event " + ev.Name);
        }

        private void SetPropertyElement(object obj, XElement element)
        {
            string local = element.Name.LocalName;
            string ownerName = local.Substring(0, local.IndexOf('.'));
            string name = local.Substring(local.IndexOf('.') + 1);
            PropertyInfo property = FindProperty(obj.GetType(), name);
            if (name == "Resources" && property?.GetValue(obj) is ResourceDictionary resources)
            {
                foreach (XElement child in element.Elements())
                {
                    object resource = Create(child);
                    object key = (string)child.Attribute(X + "Key") ?? (string)child.Attribute(X + "Name") ?? (object)(resource as Style)?.TargetType;
                    // A resource with no x:Key, no x:Name and no style TargetType is dropped
                    // without error. Silverlight rejects such a dictionary entry with a
                    // XamlParseException.
                    if (resource != null && key != null) resources[key] = resource;
                }
                return;
            }
            if (property != null)
            {
                if (!element.HasElements)
                {
                    if (property.SetMethod == null) return;
                    object text = Value(element.Value.Trim(), property.PropertyType, element);
                    if (text != NoValue) property.SetValue(obj, text);
                    return;
                }
                foreach (XElement child in element.Elements())
                {
                    object value = Create(child);
                    if (value != null) AddOrSet(obj, property, value);
                }
                return;
            }
            Type owner = ResolveType(XName.Get(ownerName, element.Name.NamespaceName));
            MethodInfo getter = owner?.GetMethod("Get" + name, BindingFlags.Public | BindingFlags.Static);
            ParameterInfo[] parameters = getter?.GetParameters();
            if (parameters == null || parameters.Length != 1 || !parameters[0].ParameterType.IsInstanceOfType(obj)) return;
            if (getter.Invoke(null, new[] { obj }) is IList list)
            {
                foreach (XElement child in element.Elements())
                {
                    object value = Create(child);
                    if (value != null) list.Add(value);
                }
            }
        }

        /// <summary>Adds to the property's collection, or sets the property.</summary>
        private static void AddOrSet(object obj, PropertyInfo property, object value)
        {
            if (property == null) return;
            if (property.PropertyType != typeof(object) && property.GetValue(obj) is IList list && !(value is IList))
            {
                list.Add(value);
                return;
            }
            object converted = ConvertValue(value, property.PropertyType);
            if (converted != NoValue && property.SetMethod != null && property.SetMethod.IsPublic) property.SetValue(obj, converted);
        }

        /// <summary>An attribute's value as the type: {StaticResource key}, {x:Null}, a type name, or converted text.</summary>
        private object Value(string text, Type type, XElement context)
        {
            if (text.StartsWith("{}")) return ConvertValue(text.Substring(2), type);
            if (text.StartsWith("{"))
            {
                string[] parts = text.Trim('{', '}', ' ').Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 1 && parts[0] == "x:Null") return ConvertValue(null, type);
                // Any other markup extension, such as {Binding} or {TemplateBinding}, gives
                // NoValue, so the property keeps its current value. Silverlight would attach the
                // binding instead.
                if (parts.Length != 2 || parts[0] != "StaticResource") return NoValue;
                object resource = FindResource(parts[1].Trim());
                if (resource == null) throw new XamlParseException("No resource " + parts[1].Trim());
                return ConvertValue(resource, type);
            }
            if (type == typeof(Type)) return ResolveTypeName(text, context) ?? NoValue;
            return ConvertValue(text, type);
        }

        private object FindResource(string key)
        {
            for (int i = ancestors.Count - 1; i >= 0; i--)
            {
                var resources = FindProperty(ancestors[i].GetType(), "Resources")?.GetValue(ancestors[i]) as ResourceDictionary;
                if (resources != null && resources.Contains(key)) return resources[key];
            }
            return Application.Current?.Resources[key];
        }

        private Type ResolveTypeName(string name, XElement context)
        {
            int colon = name.IndexOf(':');
            XNamespace ns = colon < 0 ? context.GetDefaultNamespace() : context.GetNamespaceOfPrefix(name.Substring(0, colon));
            return ns == null ? null : ResolveType(ns + name.Substring(colon + 1));
        }

        private Type ResolveType(XName name)
        {
            return types.GetOrAdd(name, n =>
            {
                var candidates = new List<Tuple<Assembly, string>>();
                if (n.NamespaceName == Presentation)
                {
                    foreach (string ns in PresentationNamespaces) candidates.Add(Tuple.Create(typeof(XamlLoader).Assembly, ns));
                }
                else if (n.NamespaceName.StartsWith("clr-namespace:"))
                {
                    string[] parts = n.NamespaceName.Substring("clr-namespace:".Length).Split(';');
                    string ns = parts[0];
                    string assemblyName = parts.Length > 1 && parts[1].StartsWith("assembly=") ? parts[1].Substring("assembly=".Length) : null;
                    if (assemblyName == null) candidates.Add(Tuple.Create(assembly, ns));
                    foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies()) candidates.Add(Tuple.Create(loaded, ns));
                }
                foreach (var candidate in candidates)
                {
                    Type type = candidate.Item1.GetType(candidate.Item2 + "." + n.LocalName);
                    if (type != null && type.IsPublic) return type;
                }
                return null;
            });
        }

        /// <summary>The most derived public instance property of the name.</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }

        /// <summary>The dependency property in the field "NameProperty" of the type or a base type.</summary>
        internal static DependencyProperty FindDependencyProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (field?.GetValue(null) is DependencyProperty dp) return dp;
            }
            return null;
        }

        /// <summary>Sets a property by name (a plain property, else a dependency property); values that do not convert are passed over.</summary>
        internal static void SetPropertyValue(object obj, string name, object value)
        {
            PropertyInfo property = FindProperty(obj.GetType(), name);
            if (property?.SetMethod != null && property.SetMethod.IsPublic)
            {
                object converted = ConvertValue(value, property.PropertyType);
                if (converted != NoValue) property.SetValue(obj, converted);
                return;
            }
            DependencyProperty dp = obj is DependencyObject d ? FindDependencyProperty(obj.GetType(), name) : null;
            if (dp != null)
            {
                object converted = ConvertValue(value, dp.PropertyType);
                if (converted != NoValue) ((DependencyObject)obj).SetValue(dp, converted);
            }
        }

        /// <summary>The value as the type (text is parsed), or NoValue.</summary>
        internal static object ConvertValue(object value, Type type)
        {
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return type.IsValueType && target == type ? NoValue : null;
            if (target.IsInstanceOfType(value)) return value;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            try
            {
                if (target == typeof(string) || target == typeof(object)) return text;
                if (target.IsEnum) return Enum.Parse(target, text, true);
                if (target == typeof(bool)) return bool.Parse(text);
                if (target == typeof(double)) return text == "Auto" ? double.NaN : double.Parse(text, CultureInfo.InvariantCulture);
                if (target == typeof(int)) return int.Parse(text, CultureInfo.InvariantCulture);
                if (target == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            catch (FormatException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (OverflowException)
            {
            }
            return NoValue;
        }
    }
}
