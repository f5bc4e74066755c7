/*
 * Reports whether a control is currently in the named visual state in any of its state groups.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PlayerOOB.Helper
{
    public class VisualStateHelper
    {
        public static Boolean IsCurrent(DependencyObject obj, String stateName)
        {
            Boolean result = false;
            try
            {
                if (obj != null)
                {
                    // A null obj gives false. So does an object that is not a FrameworkElement,
                    // because the cast fails and the catch swallows the error.
                    var groups = VisualStateManager.GetVisualStateGroups((FrameworkElement)obj);
                    foreach (VisualStateGroup group in groups)
                    {
                        // States are compared by name only.
                        if (group.CurrentState != null && group.CurrentState.Name == stateName)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch { }
            return result;
        }

    }
}
