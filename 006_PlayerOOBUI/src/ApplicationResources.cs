/*
 * Supplies localized strings from the embedded "PlayerOOB.UI.Resources.Strings" resources, either
 * directly through Get or as a binding converter. Lookups always use the static UiCulture. The
 * constructor sets the thread's culture and UI culture but never assigns UiCulture, so the culture
 * passed in only affects lookups once UiCulture is set to match.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Resources;
using System.Windows.Data;

namespace PlayerOOB.UI
{
    public class ApplicationResources : IValueConverter
    {
        private static readonly ResourceManager resourceManager
            = new ResourceManager("PlayerOOB.UI.Resources.Strings", Assembly.GetExecutingAssembly());
        private static CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        public ApplicationResources(string culture)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
        }

        public static CultureInfo UiCulture
        {
            get
            {
                return uiCulture;
            }
            set
            {
                uiCulture = value;
            }
        }

        public string Get(string resource)
        {
            return resourceManager.GetString(resource, UiCulture);
        }

        /// <summary>
        /// The bound value must be an ApplicationResources instance and the converter parameter the
        /// resource key. Any other value type fails the cast with an InvalidCastException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ApplicationResources resources = (ApplicationResources)value;
            return resources.Get((string) parameter);
        }

        /// <summary>
        /// Strings only flow from resources to the view, so binding back is rejected.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
