/*
 * Event data carrying the season that became current, exposed to browser script through the HTML
 * bridge attributes.
 */
using System;
using System.Windows.Browser;

namespace PlayerOOB.Data
{
    [ScriptableType]
    public class ScriptableSeasonChangeEventArgs : EventArgs
    {
        public ScriptableSeasonChangeEventArgs() { }

        public ScriptableSeasonChangeEventArgs(Season currentSeason):this()
        {
            season = currentSeason;            
        }

        [ScriptableMember]
        public Season season { get; protected set; }
    }
}
