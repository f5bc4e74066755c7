// Stand-in for Silverlight 5's animation classes (System.Windows.Media.Animation). Nothing moves: Begin
// sets each animation's final value (DoubleAnimation's To, the last key frame's Value) on its target
// (Storyboard.TargetName in the storyboard's name scope, Storyboard.TargetProperty), over the local value
// as an animation does; Stop takes the values off. Completed follows on the dispatcher unless the
// storyboard repeats forever.
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows.Media.Animation
{
    public struct RepeatBehavior
    {
        private bool forever;

        public static RepeatBehavior Forever => new RepeatBehavior { forever = true };

        public bool IsForever => forever;
    }

    public abstract class Timeline : DependencyObject
    {
        public RepeatBehavior RepeatBehavior { get; set; }

        public event EventHandler Completed;

        internal string TargetName { get; set; }
        internal string TargetProperty { get; set; }

        /// <summary>The value the animation ends on, or null when it sets none.</summary>
        internal abstract object FinalValue { get; }

        internal void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        private readonly List<KeyValuePair<DependencyObject, DependencyProperty>> applied = new List<KeyValuePair<DependencyObject, DependencyProperty>>();

        public List<Timeline> Children { get; } = new List<Timeline>();

        /// <summary>The name scope the storyboard was written in (set by the XAML loader).</summary>
        internal Dictionary<string, object> NameScope { get; set; }

        internal override object FinalValue => null;

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.TargetProperty = path;
        }

        public void Begin()
        {
            Stop();
            foreach (Timeline child in Children)
            {
                object target = null;
                if (child.TargetName != null) NameScope?.TryGetValue(child.TargetName, out target);
                var element = target as DependencyObject;
                DependencyProperty dp = element == null ? null : FindProperty(element, child.TargetProperty);
                object value = child.FinalValue;
                if (dp == null || value == null) continue;
                value = XamlLoader.ConvertValue(value, dp.PropertyType);
                if (value == XamlLoader.NoValue) continue;
                element.SetAnimatedValue(dp, value);
                applied.Add(new KeyValuePair<DependencyObject, DependencyProperty>(element, dp));
            }
            if (!RepeatBehavior.IsForever) Dispatcher.BeginInvoke(RaiseCompleted);
        }

        public void Stop()
        {
            foreach (var pair in applied) pair.Key.ClearAnimatedValue(pair.Value);
            applied.Clear();
        }

        /// <summary>"Opacity", "(UIElement.Visibility)": one property of the target; longer paths are not followed.</summary>
        private static DependencyProperty FindProperty(DependencyObject element, string path)
        {
            if (path == null || path.Contains(").(") || path.Contains("[")) return null;
            string name = path.Trim('(', ')');
            name = name.Substring(name.LastIndexOf('.') + 1);
            return XamlLoader.FindDependencyProperty(element.GetType(), name);
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? To { get; set; }

        internal override object FinalValue => To;
    }

    [ContentProperty("KeyFrames")]
    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public List<ObjectKeyFrame> KeyFrames { get; } = new List<ObjectKeyFrame>();

        internal override object FinalValue => KeyFrames.Count == 0 ? null : KeyFrames[KeyFrames.Count - 1].Value;
    }

    [ContentProperty("Value")]
    public abstract class ObjectKeyFrame : DependencyObject
    {
        public object Value { get; set; }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }
}
