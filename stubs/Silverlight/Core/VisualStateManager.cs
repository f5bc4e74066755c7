// Stand-in for Silverlight 5's VisualStateManager (System.Windows): named states in groups, the current
// state of each group kept per element.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows
{
    public class VisualState : DependencyObject
    {
        public string Name { get; set; }
    }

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

        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            foreach (VisualStateGroup group in GetVisualStateGroups(control))
            {
                foreach (VisualState state in group.States)
                {
                    if (state.Name == stateName)
                    {
                        group.CurrentState = state;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
