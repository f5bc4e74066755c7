// Stand-in for Silverlight 5's dependency property system (System.Windows): values kept per object,
// defaults and change callbacks from the property's metadata, and a layer of animated values (from the
// storyboards of visual states) that hides the local value while it is set, as in Silverlight.
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata ?? new PropertyMetadata(null, null);
        }

        public string Name { get; }
        public Type PropertyType { get; }
        public Type OwnerType { get; }
        internal PropertyMetadata Metadata { get; }

        internal object DefaultValue
        {
            get
            {
                if (Metadata.DefaultValue != null || !PropertyType.IsValueType) return Metadata.DefaultValue;
                return Activator.CreateInstance(PropertyType);
            }
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, object> animated = new Dictionary<DependencyProperty, object>();

        public DependencyObject()
        {
            Dispatcher = Dispatcher.CurrentOrMain;
        }

        public Dispatcher Dispatcher { get; }

        public bool CheckAccess()
        {
            return Dispatcher.CheckAccess();
        }

        /// <summary>
        /// There is no thread check in this stub, so any thread may get, set or clear values,
        /// unlike Silverlight, which throws UnauthorizedAccessException when a DependencyObject is
        /// touched from a thread other than its dispatcher's.
        /// </summary>
        public object GetValue(DependencyProperty dp)
        {
            object value;
            if (animated.TryGetValue(dp, out value)) return value;
            return values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : DependencyProperty.UnsetValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            Change(dp, () => values[dp] = value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            Change(dp, () => values.Remove(dp));
        }

        internal void SetAnimatedValue(DependencyProperty dp, object value)
        {
            Change(dp, () => animated[dp] = value);
        }

        internal void ClearAnimatedValue(DependencyProperty dp)
        {
            Change(dp, () => animated.Remove(dp));
        }

        private void Change(DependencyProperty dp, Action change)
        {
            object oldValue = GetValue(dp);
            change();
            object newValue = GetValue(dp);
            if (!Equals(oldValue, newValue))
            {
                if (dp.Metadata.PropertyChangedCallback != null)
                    dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, oldValue, newValue));
                OnValueChanged(dp, oldValue, newValue);
            }
        }

        /// <summary>Lets the stand-in's own classes react to their properties (events, template changes).</summary>
        internal virtual void OnValueChanged(DependencyProperty dp, object oldValue, object newValue)
        {
        }
    }
}
