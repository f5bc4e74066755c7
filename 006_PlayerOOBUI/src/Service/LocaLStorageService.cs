/*
 * Thin wrappers over the application's IsolatedStorageSettings that read and write single values
 * by key, falling back to the supplied value when any exception is thrown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;

namespace PlayerOOB.UI.Service
{
    public class LocalStorageService
    {
        /// <summary>
        /// Returns defaultValue, null when omitted, both for a missing key and for any failure
        /// while reading settings.
        /// </summary>
        public static object LoadDataInSettings(string key, object defaultValue=null)
        {
            try
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

                if (!settings.Contains(key))
                {
                    return defaultValue;
                }
                return settings[key];
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Adds a missing key, or overwrites an existing one unless onlyIfNotExists is set, saving
        /// settings after each change. It then returns what is stored: with the key holding 5, a
        /// call with 7 and onlyIfNotExists true leaves 5 and returns 5.
        /// </summary>
        public static object SaveDataInSettings(string key, object currentValue, bool onlyIfNotExists = false)
        {
            try
            {

                IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

                if (!settings.Contains(key))
                {
                    settings.Add(key, currentValue);
                    settings.Save();
                }
                else
                {
                    if (!onlyIfNotExists)
                    {
                        settings[key] = currentValue;
                        settings.Save();
                    }
                }
                return settings[key];
            }
            catch
            {
                return currentValue;
            }
        }
    }
}
