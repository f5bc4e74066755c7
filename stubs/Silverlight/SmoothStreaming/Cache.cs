// Stand-in for the Smooth Streaming SDK's cache types (Microsoft.Web.Media.SmoothStreaming): the
// response of a cached fragment or manifest.
using System;
using System.IO;
using System.Net;

namespace Microsoft.Web.Media.SmoothStreaming
{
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
