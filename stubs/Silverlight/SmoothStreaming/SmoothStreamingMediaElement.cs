// Stand-in for the Smooth Streaming SDK's media element (Microsoft.Web.Media.SmoothStreaming). There is no
// renderer here: the element keeps its values (volume, mute, position, markers, cache, licence acquirer),
// its states follow Play/Pause/Stop, and opening a source ends in MediaFailed (nothing can be played).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Microsoft.Web.Media.SmoothStreaming
{
    /// <summary>The element's states, numbered as Silverlight's media element states.</summary>
    public enum SmoothStreamingMediaElementState
    {
        /// <summary>
        /// The element keeps its settings, and its state changes only when a source is set. Unlike
        /// the SDK's element, a source never opens, so CurrentState only moves between Opening and
        /// Closed. Play, Pause and Stop therefore never change anything, and ManifestInfo stays
        /// null.
        /// </summary>
        Closed = 0,
        Opening = 1,
        Buffering = 2,
        Playing = 3,
        Paused = 4,
        Stopped = 5,
        Individualizing = 6,
        AcquiringLicense = 7
    }

    public class TrackChangedEventArgs : EventArgs
    {
        public MediaStreamType StreamType { get; set; }
    }

    public class ManifestInfo
    {
        public ProtectionInfo ProtectionInfo { get; set; }
        public IList<SegmentInfo> Segments { get; } = new List<SegmentInfo>();
    }

    public class ProtectionInfo
    {
        public ProtectionHeader ProtectionHeader { get; set; }
    }

    public class ProtectionHeader
    {
        public byte[] ProtectionData { get; set; }
    }

    public class SegmentInfo
    {
        public IList<StreamInfo> AvailableStreams { get; } = new List<StreamInfo>();
    }

    public class StreamInfo
    {
        public MediaStreamType Type { get; set; }
        public IList<TrackInfo> AvailableTracks { get; } = new List<TrackInfo>();
        public IList<TrackInfo> SelectedTracks { get; private set; } = new List<TrackInfo>();

        public void SelectTracks(IList<TrackInfo> tracks, bool flushBuffer)
        {
            SelectedTracks = tracks;
        }
    }

    public class TrackInfo
    {
        public ulong Bitrate { get; set; }
    }

    public class SmoothStreamingMediaElement : Control
    {
        private Uri source;

        public bool AutoPlay { get; set; } = true;
        public SmoothStreamingMediaElementState CurrentState { get; private set; }
        public bool IsLive { get; set; }
        public bool IsMuted { get; set; }
        public double Volume { get; set; } = 0.5;
        public TimeSpan Position { get; set; }
        public Duration NaturalDuration { get; private set; } = new Duration(TimeSpan.Zero);
        public List<TimelineMarker> Markers { get; } = new List<TimelineMarker>();
        public ManifestInfo ManifestInfo { get; private set; }
        public ISmoothStreamingCache SmoothStreamingCache { get; set; }
        public LicenseAcquirer LicenseAcquirer { get; set; } = new LicenseAcquirer();

        /// <summary>Setting it opens the source: Opening, then (on the dispatcher) MediaFailed and Closed.</summary>
        public Uri SmoothStreamingSource
        {
            get { return source; }
            set
            {
                source = value;
                SetState(SmoothStreamingMediaElementState.Opening);
                Dispatcher.BeginInvoke(() =>
                {
                    MediaFailed?.Invoke(this, new ExceptionRoutedEventArgs(new Exception("3001 The media cannot be played: the Silverlight stand-in has no media renderer.")) { OriginalSource = this });
                    SetState(SmoothStreamingMediaElementState.Closed);
                });
            }
        }

        public event RoutedEventHandler CurrentStateChanged;
        /// <summary>
        /// Apart from CurrentStateChanged and MediaFailed, none of these events is ever raised
        /// here, while the SDK's element raises them as media opens, buffers and plays.
        /// </summary>
        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;
        public event EventHandler<EventArgs> ManifestReady;
        public event RoutedEventHandler BufferingProgressChanged;
        public event TimelineMarkerRoutedEventHandler MarkerReached;
        public event EventHandler<TrackChangedEventArgs> DownloadTrackChanged;
        public event EventHandler<TrackChangedEventArgs> PlaybackTrackChanged;
        public event EventHandler<TrackChangedEventArgs> VideoHighestPlayableTrackChanged;

        public void Play()
        {
            if (CurrentState == SmoothStreamingMediaElementState.Paused || CurrentState == SmoothStreamingMediaElementState.Stopped)
                SetState(SmoothStreamingMediaElementState.Playing);
        }

        public void Pause()
        {
            if (CurrentState == SmoothStreamingMediaElementState.Playing || CurrentState == SmoothStreamingMediaElementState.Buffering)
                SetState(SmoothStreamingMediaElementState.Paused);
        }

        public void Stop()
        {
            if (CurrentState != SmoothStreamingMediaElementState.Closed && CurrentState != SmoothStreamingMediaElementState.Opening)
            {
                Position = TimeSpan.Zero;
                SetState(SmoothStreamingMediaElementState.Stopped);
            }
        }

        private void SetState(SmoothStreamingMediaElementState state)
        {
            if (state == CurrentState) return;
            CurrentState = state;
            CurrentStateChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }
}
