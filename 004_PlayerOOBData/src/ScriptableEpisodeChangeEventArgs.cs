/*
 * Event data that hands an Episode to browser script; the setter is protected, and the
 * parameterless constructor leaves episode null.
 */
using System;
using System.Windows.Browser;
using System.Windows;

namespace PlayerOOB.Data
{
    [ScriptableType]
    public class ScriptableEpisodeChangeEventArgs : EventArgs
    {
        public ScriptableEpisodeChangeEventArgs()
        {
        }

        public ScriptableEpisodeChangeEventArgs(Episode currentEpisode) : this()
        {
            this.episode = currentEpisode;
        }

        [ScriptableMember]
        public Episode episode { get; protected set; }
    }
}
