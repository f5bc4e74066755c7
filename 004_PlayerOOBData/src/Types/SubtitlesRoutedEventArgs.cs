/*
 * Carries a parsed Subtitle in data through a routed event; the parameterless constructor leaves
 * data null.
 */
using System;
using System.Windows;
using PlayerOOB.Data.Parser.Entities;

namespace PlayerOOB.Data.Types
{
    #region Delegate

    public class SubtitlesRoutedEventArgs : RoutedEventArgs
    {
        public Subtitle data { get; set; }

        public SubtitlesRoutedEventArgs()
        {
        }

        public SubtitlesRoutedEventArgs(Subtitle resul)
        {
            data = resul;
        }
    }

    #endregion
}
