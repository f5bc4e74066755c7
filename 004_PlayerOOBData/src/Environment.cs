/*
 * Holds settings shared across the data layer: two web-client factories created once when the type
 * is first used, and number and date formats for API values. Each format is built on first read
 * and then reused. CheckIsDesignMode reports whether the page's HTML bridge is unavailable.
 */
using System;
using PlayerOOB.Helper;
using System.Windows.Browser;
using PlayerOOB.Data;
using System.Globalization;
using System.Windows.Controls;
using System.Windows;

namespace PlayerOOB.Data
{
    public class Environment
    {
        public static WebClientFactory webClients = new WebClientFactory();
        public static WebClientCacheFactory cacheWebClients = new WebClientCacheFactory();
        #region Propriétés statiques

        private static NumberFormatInfo _ApiCultureInfo = null;
        public static NumberFormatInfo ApiCultureInfo
        {
            get
            {
                // Every later read returns this same instance, so a change made through it is seen
                // by every caller.
                if (_ApiCultureInfo == null)
                {
                    _ApiCultureInfo = new NumberFormatInfo();
                    // With a comma separator, the text "3,5" parses as 3.5 when this format is
                    // passed to parsing.
                    _ApiCultureInfo.NumberDecimalSeparator = ",";
                }
                return _ApiCultureInfo;
            }
        }
        private static DateTimeFormatInfo _ApiDateTimeFormatInfo = null;
        public static DateTimeFormatInfo ApiDateTimeFormatInfo
        {
            get
            {
                if (_ApiDateTimeFormatInfo == null)
                {
                    _ApiDateTimeFormatInfo = new DateTimeFormatInfo();
                }
                return _ApiDateTimeFormatInfo;
            }
        }

        #endregion

        #region Méthodes

        public static bool CheckIsDesignMode()
        {
            // Returns true whenever the HTML bridge is disabled, not only inside a designer.
            return !HtmlPage.IsEnabled;
        }

        #endregion
    }
}
