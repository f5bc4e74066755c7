// Stand-in for Silverlight 5's VisualStateManager (System.Windows): named states in groups on the root of
// a control's template (a UserControl's content); GoToState stops the group's previous state's storyboard
// and begins the new one's, which sets its values on the named elements.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows
{
    [ContentProperty("Storyboard")]
    public class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }

    [ContentProperty("States")]
    public class VisualStateGroup : DependencyObject
    {
        public string Name { get; set; }
        public IList States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty =
            DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), null);

        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (IList)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        /// <summary>
        /// useTransitions is ignored, and groups have no transitions here, so the old storyboard
        /// stops and the new one begins at once; Silverlight, given true, first runs the group's
        /// matching VisualTransition.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            FrameworkElement root = control.TemplateRoot ?? (control as UserControl)?.Content as FrameworkElement;
            if (root == null) return false;
            foreach (VisualStateGroup group in GetVisualStateGroups(root))
            {
                foreach (VisualState state in group.States)
                {
                    if (state.Name != stateName) continue;
                    if (group.CurrentState != state)
                    {
                        group.CurrentState?.Storyboard?.Stop();
                        group.CurrentState = state;
                        state.Storyboard?.Begin();
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
