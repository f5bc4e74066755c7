/*
 * Wraps another ISmoothStreamingCache, passing every persist and retrieve call through to it, and
 * raises events as content is persisted so downloads can be watched. A request URI containing
 * "/manifest" (case-insensitive) raises onManifestDownloaded. Any other persisted response raises
 * onFragmentDownloaded with the stream type, start time and bitrate parsed from the URI. OpenMedia
 * and CloseMedia do nothing. The parameterless constructor leaves the inner cache null, so the
 * Begin/End calls need an instance built with a cache.
 */
using Microsoft.Web.Media.SmoothStreaming;
using System;
using System.Windows.Media;

namespace Garvira.PlayerSS.Cache
{
    public class PlayerCacheMonitor : ISmoothStreamingCache
    {
        private ISmoothStreamingCache Cache;

        public event EventHandler<EventArgs> onManifestDownloaded;
        public event EventHandler<PlayerMonitorFragmentEventArgs> onFragmentDownloaded;

        public PlayerCacheMonitor() { }

        public PlayerCacheMonitor(ISmoothStreamingCache cache)
        {
            Cache = cache;
        }
        public IAsyncResult BeginPersist(CacheRequest request, CacheResponse response, AsyncCallback callback, object state)
        {
            // The inner persist is started before the event is raised, and handlers run
            // synchronously on the calling thread.
            IAsyncResult Result = this.Cache.BeginPersist(request, response, callback, state);
            if (request.CanonicalUri.ToString().ToLower().IndexOf("/manifest") != -1)
            {
                if (onManifestDownloaded != null) onManifestDownloaded(this, new EventArgs());
            }
            else
            {
                if (onFragmentDownloaded != null) onFragmentDownloaded(this,FragmentEventArgsFactory(request, response));
            }
            return Result;
        }

        private static PlayerMonitorFragmentEventArgs FragmentEventArgsFactory(CacheRequest request, CacheResponse response)
        {
            PlayerMonitorFragmentEventArgs Args = new PlayerMonitorFragmentEventArgs();
            Args.Response = response.Response;

            // A content type containing "video" marks a media fragment, with "(audio=" in the URI
            // distinguishing audio from video. Every other content type is reported as Script.
            if (response.ContentType.IndexOf("video") != -1) {

                if (request.CanonicalUri.ToString().IndexOf("(audio=") != -1)
                    Args.Type = MediaStreamType.Audio;
                else
                    Args.Type = MediaStreamType.Video;
            }
            else
                Args.Type = MediaStreamType.Script;


            // For ".../a.ism/QualityLevels(128000)/Fragments(audio=20000000)", the split gives
            // [".../a.ism/", "128000", "20000000"]. Parts[1] is the bitrate and Parts[2] the start
            // time in 100-nanosecond ticks, so dividing by 10000 gives 2000 ms. A failed parse
            // leaves the value at 0.
            string[] PesHorribles = new string[] { "QualityLevels(", "/Fragments(video=", "/Fragments(audio=", ")" };
            string[] Parts = request.CanonicalUri.ToString().Split(PesHorribles, StringSplitOptions.RemoveEmptyEntries);

            double Temps = 0;
            double.TryParse(Parts[2], out Temps);
            Temps = Temps / 10000;

            ulong Bitrate = 0;
            ulong.TryParse(Parts[1], out Bitrate);

            Args.TimeSpan = TimeSpan.FromMilliseconds(Temps);
            Args.Bitrate = Bitrate;

            return Args;
        }
        public IAsyncResult BeginRetrieve(CacheRequest request, AsyncCallback callback, object state)
        {
            return this.Cache.BeginRetrieve(request, callback, state);
        }

        public void CloseMedia(Uri manifestUri) { }

        public bool EndPersist(IAsyncResult ar)
        {
            return this.Cache.EndPersist(ar);
        }

        public CacheResponse EndRetrieve(IAsyncResult ar)
        {
            return this.Cache.EndRetrieve(ar);
        }

        public void OpenMedia(Uri manifestUri) { }
    }
}
