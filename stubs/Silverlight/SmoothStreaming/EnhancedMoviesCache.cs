// Stand-in for the offline cache of downloaded Smooth Streaming assets
// (Microsoft.MediaPlatform.EnhancedMovies.Cache): the asset's values, and a cache that serves nothing
// (the media element stand-in never asks it: it has no renderer).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Web.Media.SmoothStreaming;

namespace Microsoft.MediaPlatform.EnhancedMovies.Cache
{
    public class AssetInfo
    {
        public AssetInfo(string assetIdentifier, string rootPath, IList<Uri> uris, object options, int percent, string videoBitrate, string audioBitrate)
        {
            AssetIdentifier = assetIdentifier;
            RootPath = rootPath;
            Uris = uris;
            VideoBitrate = videoBitrate;
            AudioBitrate = audioBitrate;
        }

        public string AssetIdentifier { get; }
        public string RootPath { get; }
        public IList<Uri> Uris { get; }
        public string VideoBitrate { get; }
        public string AudioBitrate { get; }
    }

    public class SmoothStreamingCacheImpl : ISmoothStreamingCache, IDisposable
    {
        public SmoothStreamingCacheImpl(AssetInfo asset, SmoothStreamingMediaElement mediaElement)
        {
            Asset = asset;
        }

        public AssetInfo Asset { get; }

        /// <summary>Nothing is stored: EndPersist answers false.</summary>
        public IAsyncResult BeginPersist(CacheRequest request, CacheResponse response, AsyncCallback callback, object state)
        {
            return Complete(false, callback, state);
        }

        /// <summary>Nothing is served: EndRetrieve answers null (not cached).</summary>
        public IAsyncResult BeginRetrieve(CacheRequest request, AsyncCallback callback, object state)
        {
            return Complete<CacheResponse>(null, callback, state);
        }

        public bool EndPersist(IAsyncResult ar)
        {
            return ((Task<bool>)ar).Result;
        }

        public CacheResponse EndRetrieve(IAsyncResult ar)
        {
            return ((Task<CacheResponse>)ar).Result;
        }

        public void OpenMedia(Uri manifestUri)
        {
        }

        public void CloseMedia(Uri manifestUri)
        {
        }

        public void Dispose()
        {
        }

        private static IAsyncResult Complete<T>(T result, AsyncCallback callback, object state)
        {
            var done = new TaskCompletionSource<T>(state);
            done.SetResult(result);
            callback?.Invoke(done.Task);
            return done.Task;
        }
    }
}
