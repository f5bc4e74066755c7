// Stand-in for the Smooth Streaming SDK's cache types (Microsoft.Web.Media.SmoothStreaming): the cache
// interface the media element asks for manifests and fragments, its request and its response.
using System;
using System.IO;
using System.Net;

namespace Microsoft.Web.Media.SmoothStreaming
{
    public interface ISmoothStreamingCache
    {
        IAsyncResult BeginPersist(CacheRequest request, CacheResponse response, AsyncCallback callback, object state);
        IAsyncResult BeginRetrieve(CacheRequest request, AsyncCallback callback, object state);
        void CloseMedia(Uri manifestUri);
        bool EndPersist(IAsyncResult ar);
        CacheResponse EndRetrieve(IAsyncResult ar);
        void OpenMedia(Uri manifestUri);
    }

    public class CacheRequest
    {
        public CacheRequest(Uri canonicalUri)
        {
            CanonicalUri = canonicalUri;
        }

        public Uri CanonicalUri { get; }
    }

    public class CacheResponse
    {
        public long ContentLength { get; set; }
        public string ContentType { get; set; }
        public bool ContinueProcessing { get; set; }
        public DateTime ExpiryTime { get; set; }
        public WebHeaderCollection Headers { get; set; }
        public Stream Response { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; }
    }
}
