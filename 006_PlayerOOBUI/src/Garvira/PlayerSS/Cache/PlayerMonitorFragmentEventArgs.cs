/*
 * Carries one persisted fragment's response stream, stream type, start time and bitrate to
 * onFragmentDownloaded handlers.
 */
using System;
using System.IO;
using System.Windows.Media;

namespace Garvira.PlayerSS.Cache
{
    public class PlayerMonitorFragmentEventArgs : EventArgs
    {
        public Stream Response;
        public MediaStreamType Type;
        public TimeSpan TimeSpan;
        public ulong Bitrate;
    }
}
