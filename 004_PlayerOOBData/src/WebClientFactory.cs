/*
 * Thin helpers that start one WebClient per call, with no caching or shared state: each overload
 * subscribes the given handlers and starts an asynchronous string download or stream read. The
 * overloads without a token pass no user state, so handlers see null in e.UserState. The class
 * also offers a fire-and-forget GET, URL-safe title encoding and WebPost creation.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace PlayerOOB.Data
{
    public class WebClientFactory
    {        
        /// <summary>
        /// The client is not kept anywhere; the handler subscribed to its completed event is the
        /// only way to get the result.
        /// </summary>
        public void downloadStringAsync(Uri request, object userToken, System.Net.DownloadStringCompletedEventHandler completedEventHandler)
        {            
            WebClient oWebClient = new WebClient();
            oWebClient.DownloadStringCompleted += completedEventHandler;            
            oWebClient.DownloadStringAsync(request, userToken);                    
        }

        public void downloadStringAsync(Uri request, object userToken, System.Net.DownloadStringCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.DownloadStringCompleted += completedEventHandler;
            oWebClient.DownloadProgressChanged += progressEventHandler;
            oWebClient.DownloadStringAsync(request, userToken);
        }

        public void downloadStringAsync(Uri request, System.Net.DownloadStringCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.DownloadStringCompleted += completedEventHandler;
            oWebClient.DownloadProgressChanged += progressEventHandler;
            oWebClient.DownloadStringAsync(request);
        }

        public void downloadStringAsync(Uri request, System.Net.DownloadStringCompletedEventHandler completedEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.DownloadStringCompleted += completedEventHandler;
            oWebClient.DownloadStringAsync(request);
        }

        /// <summary>
        /// The handler's e.Result is the response stream, opened once for this call.
        /// </summary>
        public void openReadAsync(Uri request, object userToken, OpenReadCompletedEventHandler completedEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.OpenReadCompleted += completedEventHandler;
            oWebClient.OpenReadAsync(request, userToken);
        }

        /// <summary>
        /// Progress events fire on this client only, so they concern this request alone.
        /// </summary>
        public void openReadAsync(Uri request, object userToken, OpenReadCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.OpenReadCompleted += completedEventHandler;
            oWebClient.DownloadProgressChanged += progressEventHandler;
            oWebClient.OpenReadAsync(request, userToken);
        }

        public void openReadAsync(Uri request, OpenReadCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.OpenReadCompleted += completedEventHandler;
            oWebClient.DownloadProgressChanged += progressEventHandler;
            oWebClient.OpenReadAsync(request);
        }

        public void openReadAsync(Uri request, OpenReadCompletedEventHandler completedEventHandler)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.OpenReadCompleted += completedEventHandler;
            oWebClient.OpenReadAsync(request);
        }

        /// <summary>
        /// Sends a GET and discards the response; with no handler attached, errors are not reported
        /// to any caller.
        /// </summary>
        public void executeUri(Uri request)
        {
            WebClient oWebClient = new WebClient();
            oWebClient.DownloadStringAsync(request);
        }
        
        /// <summary>
        /// Null or empty titles return an empty string. Otherwise disallowed characters go first,
        /// spaces then turn into hyphens, and runs of hyphens collapse: "A - B" becomes "A---B" and
        /// then "A-B".
        /// </summary>
        public string UrlTitleEncode(string title)
        {
            string urlEncoded = "";

            if (!string.IsNullOrEmpty(title))
            {
                urlEncoded = Regex.Replace(title, "[^a-zA-Z0-9- ]", "");
                urlEncoded = urlEncoded.Replace(" ", "-");
                urlEncoded = Regex.Replace(urlEncoded, "-+", "-");
            }

            return urlEncoded;
        }

        /// <summary>
        /// Both overloads return a new WebPost each time; the Uri overload passes the address to
        /// its constructor.
        /// </summary>
        public WebPost getWebPost()
        {
            return new WebPost();
        }

        public WebPost getWebPost(Uri url)
        {
            return new WebPost(url);
        }
    }
}
