/*
 * Wraps WebClient downloads with an in-memory cache keyed by address, so repeated requests for the
 * same Uri share one download and then its stored result. Each string or binary call ends in one
 * of three paths: a valid stored result is handed to the handler at once, a download still running
 * gets the handler added to its completed event, or a new WebClient is started and registered in
 * _cache. The private completion handlers store the finished event args in that entry, and later
 * calls reuse them until isValid rejects them. Uploads and title encoding bypass the cache.
 */
using System;
using System.Net;
using System.ComponentModel;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Replaces the caller's user state on every download started here: Address lets the completion
    /// handlers find the cache entry, and ActualUserState keeps the caller's own token, which is
    /// null for the overloads that take none.
    /// </summary>
    public class WebClientDownloadState
    {
        public Uri Address;
        public object ActualUserState;
    }
    
    public class WebClientCacheFactory
    {
        /// <summary>
        /// When false, every call takes the miss path: any entry for the address is dropped and a
        /// new download starts, and completions still write their results into _cache.
        /// </summary>
        public bool IsCacheEnabled = true;

        /// <summary>
        /// One entry per address; Type says whether it holds a string or a binary result, and an
        /// entry of the other type is replaced on the next call for that address.
        /// </summary>
        private Dictionary<Uri, cacheItem> _cache = null;
        /// <summary>
        /// Keyed by the completed-handler delegate; delegates built from the same method on the
        /// same target compare equal, so such handlers share one token slot.
        /// </summary>
        public Dictionary<System.Net.DownloadStringCompletedEventHandler, object> _stringUserTokenCache = null;
        public Dictionary<System.Net.OpenReadCompletedEventHandler, object> _openUserTokenCache = null;

        public WebClientCacheFactory()
        {
            _cache = new Dictionary<Uri, cacheItem>();
            _stringUserTokenCache = new Dictionary<DownloadStringCompletedEventHandler, object>();
            _openUserTokenCache = new Dictionary<OpenReadCompletedEventHandler, object>();
        }

        /// <summary>
        /// Every cached call creates its client here, including calls served from the cache, whose
        /// client never starts.
        /// </summary>
        public WebClient getNewWebClient()
        {
            return new WebClient();
        }

        #region string calls

        /// <summary>
        /// Keeps the first token registered for a handler; later tokens for the same handler are
        /// ignored, not overwritten.
        /// </summary>
        public void addDownloadStringAsyncUserToken(DownloadStringCompletedEventHandler completedEventHandler, object userToken)
        {
            if (!_stringUserTokenCache.ContainsKey(completedEventHandler))
            {
                _stringUserTokenCache.Add(completedEventHandler, userToken);
            }
        }

        /// <summary>
        /// Returns the wrapper stored at the first registration, or null when the handler has no
        /// entry; the overloads without a token never register.
        /// </summary>
        public object getDownloadStringAsyncUserToken(DownloadStringCompletedEventHandler completedEventHandler)
        {
            if (_stringUserTokenCache.ContainsKey(completedEventHandler))
            {
                return _stringUserTokenCache[completedEventHandler];
            }

            return null;
        }

        /// <summary>
        /// Starts or reuses a string download for request; the handler is registered with the
        /// wrapped token before the cache is checked, so the token is recorded even on a hit.
        /// </summary>
        public void downloadStringAsync(Uri request, object userToken, System.Net.DownloadStringCompletedEventHandler completedEventHandler)
        {
            userToken = new WebClientDownloadState { ActualUserState = userToken, Address = request };

            WebClient oWebClient = getNewWebClient();
            // Subscribed before completedEventHandler, and multicast handlers run in subscription
            // order, so the result is already in _cache when the caller's handler runs.
            oWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(oWebClient_DownloadStringCompleted);
            addDownloadStringAsyncUserToken(completedEventHandler, userToken);

            // A hit needs an entry of string type and caching enabled; a binary entry for the same
            // address falls to the miss path and is replaced.
            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.String && IsCacheEnabled)
            {
                if (_cache[request].ResponseString != null)
                {
                    if (_cache[request].isValid())
                    {
                        // Called synchronously on the caller's thread, with a new idle WebClient
                        // as sender rather than the client that did the download; the args carry
                        // that download's user state.
                        completedEventHandler(oWebClient, _cache[request].ResponseString);
                    }
                    else
                    {
                        // A failed or cancelled result is dropped and the address is fetched again
                        // through the two-argument overload, which wraps no caller token.
                        _cache.Remove(request);

                        this.downloadStringAsync(request, completedEventHandler);
                    }
                }
                else
                {
                    // The download is still running: the handler joins the first client's
                    // completed event and later receives that client's args and user state.
                    _cache[request].Caller.DownloadStringCompleted += completedEventHandler;
                }
            }
            else
            {
                // Miss path: any stale or other-type entry is removed first, because
                // Dictionary.Add throws on an existing key.
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                // The entry holds the client with no result yet, which sends concurrent callers
                // for this address to the join branch above.
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.String });
                oWebClient.DownloadStringCompleted += completedEventHandler;
                oWebClient.DownloadStringAsync(request, userToken);
            }
        }

        /// <summary>
        /// Same flow as the overload above; the progress handler is attached only when a new
        /// download starts, so cache hits and joined calls get no progress events.
        /// </summary>
        public void downloadStringAsync(Uri request, object userToken, System.Net.DownloadStringCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            userToken = new WebClientDownloadState { ActualUserState = userToken, Address = request };

            WebClient oWebClient = getNewWebClient();
            oWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(oWebClient_DownloadStringCompleted);
            addDownloadStringAsyncUserToken(completedEventHandler, userToken);

            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.String && IsCacheEnabled)
            {
                if (_cache[request].ResponseString != null)
                {
                    if (_cache[request].isValid())
                    {
                        completedEventHandler(oWebClient, _cache[request].ResponseString);
                    }
                    else
                    {
                        _cache.Remove(request);

                        this.downloadStringAsync(request, completedEventHandler);
                    }
                }
                else
                {
                    _cache[request].Caller.DownloadStringCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.String });
                oWebClient.DownloadStringCompleted += completedEventHandler;
                oWebClient.DownloadProgressChanged += progressEventHandler;
                oWebClient.DownloadStringAsync(request, userToken);
            }
        }

        /// <summary>
        /// The same three paths without a caller token: the wrapper holds only the address, and
        /// nothing is registered in _stringUserTokenCache.
        /// </summary>
        public void downloadStringAsync(Uri request, System.Net.DownloadStringCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            WebClient oWebClient = getNewWebClient();
            oWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(oWebClient_DownloadStringCompleted);
            object userToken = new WebClientDownloadState { Address = request };

            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.String && IsCacheEnabled)
            {
                if (_cache[request].ResponseString != null)
                {
                    if (_cache[request].isValid())
                    {
                        completedEventHandler(oWebClient, _cache[request].ResponseString);
                    }
                    else
                    {
                        _cache.Remove(request);

                        // The retry goes through the token overload with this wrapper as the
                        // caller token, so the new download's ActualUserState is this wrapper and
                        // the handler gets registered in _stringUserTokenCache.
                        this.downloadStringAsync(request, userToken, completedEventHandler);
                    }
                }
                else
                {
                    _cache[request].Caller.DownloadStringCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.String });
                oWebClient.DownloadStringCompleted += completedEventHandler;
                oWebClient.DownloadProgressChanged += progressEventHandler;
                oWebClient.DownloadStringAsync(request, userToken);
            }
        }

        /// <summary>
        /// Plain variant with no token and no progress handler, otherwise taking the same hit, join
        /// and miss paths.
        /// </summary>
        public void downloadStringAsync(Uri request, System.Net.DownloadStringCompletedEventHandler completedEventHandler)
        {
            WebClient oWebClient = getNewWebClient();
            oWebClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(oWebClient_DownloadStringCompleted);
            object userToken = new WebClientDownloadState { Address = request };

            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.String && IsCacheEnabled)
            {
                if (_cache[request].ResponseString != null)
                {
                    if (_cache[request].isValid())
                    {
                        completedEventHandler(oWebClient, _cache[request].ResponseString);
                    }
                    else
                    {
                        _cache.Remove(request);

                        this.downloadStringAsync(request, userToken, completedEventHandler);
                    }
                }
                else
                {
                    _cache[request].Caller.DownloadStringCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.String });
                oWebClient.DownloadStringCompleted += completedEventHandler;                
                oWebClient.DownloadStringAsync(request, userToken);
            }
        }

        /// <summary>
        /// Stores the completed event args, so later calls for the same address get that same
        /// result while it is valid.
        /// </summary>
        void oWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // The cast relies on each download here passing a WebClientDownloadState as its user
            // state; any other state would throw InvalidCastException.
            WebClientDownloadState webClientDownloadState = (WebClientDownloadState)e.UserState;

            // Stores the args whatever their outcome, errors included; isValid decides on the next
            // call whether they are served or the address is fetched again.
            if (_cache.ContainsKey(webClientDownloadState.Address))
            {
                _cache[webClientDownloadState.Address].ResponseString = e;
                _cache[webClientDownloadState.Address].ResponseStringTime = DateTime.Now;
            }
            else
            {
                // The entry was removed while the download ran, so it is re-added with a new,
                // never-started client carrying the address; later calls are served from
                // ResponseString and do not use that client.
                _cache.Add(webClientDownloadState.Address, new cacheItem() { Caller = new WebClient { BaseAddress = webClientDownloadState.Address.AbsoluteUri }, CallerTime = DateTime.Now, ResponseString = e, ResponseStringTime = DateTime.Now, Type = cacheItemType.String });
            }
        }

        #endregion

        #region bynary calls

        /// <summary>
        /// Binary counterparts of the string token methods, with the same first-token-wins rule.
        /// </summary>
        public void addOpenReadAsyncUserToken(OpenReadCompletedEventHandler completedEventHandler, object userToken)
        {
            if (!_openUserTokenCache.ContainsKey(completedEventHandler))
            {
                _openUserTokenCache.Add(completedEventHandler, userToken);
            }
        }

        public object getOpenReadAsyncUserToken(OpenReadCompletedEventHandler completedEventHandler)
        {
            if (_openUserTokenCache.ContainsKey(completedEventHandler))
            {
                return _openUserTokenCache[completedEventHandler];
            }

            return null;
        }

        /// <summary>
        /// Same hit, join and miss paths as downloadStringAsync, keyed on Binary entries and filled
        /// by oWebClient_OpenReadCompleted.
        /// </summary>
        public void openReadAsync(Uri request, object userToken, OpenReadCompletedEventHandler completedEventHandler)
        {
            userToken = new WebClientDownloadState { ActualUserState = userToken, Address = request };

            WebClient oWebClient = getNewWebClient();
            oWebClient.OpenReadCompleted += new OpenReadCompletedEventHandler(oWebClient_OpenReadCompleted);

            addOpenReadAsyncUserToken(completedEventHandler, userToken);

            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.Binary && IsCacheEnabled)
            {
                if (_cache[request].ResponseBinary != null)
                {
                    if (_cache[request].isValid())
                    {
                        // The stored OpenReadCompletedEventArgs, and so the same Result stream, is
                        // handed to every caller, rewound to its start.
                        _cache[request].ResponseBinary.Result.Position = 0;
                        completedEventHandler(oWebClient, _cache[request].ResponseBinary);
                    }
                    else
                    {
                        _cache.Remove(request);

                        // A refetch after a failed, cancelled or non-seekable result goes through
                        // the two-argument overload, which wraps no caller token.
                        this.openReadAsync(request, completedEventHandler);
                    }
                }
                else
                {
                    // Joining callers get the first download's args, so they read the same stream
                    // as that download's other handlers.
                    _cache[request].Caller.OpenReadCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.Binary });
                oWebClient.OpenReadCompleted += completedEventHandler;
                oWebClient.OpenReadAsync(request, userToken);
            }
        }

        /// <summary>
        /// The progress handler is attached only on a new download.
        /// </summary>
        public void openReadAsync(Uri request, object userToken, OpenReadCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            userToken = new WebClientDownloadState { ActualUserState = userToken, Address = request };

            WebClient oWebClient = getNewWebClient();
            oWebClient.OpenReadCompleted += new OpenReadCompletedEventHandler(oWebClient_OpenReadCompleted);

            addOpenReadAsyncUserToken(completedEventHandler, userToken);
            
            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.Binary && IsCacheEnabled)
            {
                if (_cache[request].ResponseBinary != null)
                {
                    if (_cache[request].isValid())
                    {
                        _cache[request].ResponseBinary.Result.Position = 0;
                        completedEventHandler(oWebClient, _cache[request].ResponseBinary);
                    }
                    else
                    {
                        _cache.Remove(request);

                        this.openReadAsync(request, completedEventHandler);
                    }
                }
                else
                {
                    _cache[request].Caller.OpenReadCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.Binary });
                oWebClient.OpenReadCompleted += completedEventHandler;
                oWebClient.DownloadProgressChanged += progressEventHandler;
                oWebClient.OpenReadAsync(request, userToken);
            }
        }

        /// <summary>
        /// No caller token: nothing is registered in _openUserTokenCache, and a refetch goes
        /// through the token overload with this wrapper as its token.
        /// </summary>
        public void openReadAsync(Uri request, OpenReadCompletedEventHandler completedEventHandler, DownloadProgressChangedEventHandler progressEventHandler)
        {
            object userToken = new WebClientDownloadState { Address = request };

            WebClient oWebClient = getNewWebClient();
            oWebClient.OpenReadCompleted += new OpenReadCompletedEventHandler(oWebClient_OpenReadCompleted);

            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.Binary && IsCacheEnabled)
            {
                if (_cache[request].ResponseBinary != null)
                {
                    if (_cache[request].isValid())
                    {
                        _cache[request].ResponseBinary.Result.Position = 0;
                        completedEventHandler(oWebClient, _cache[request].ResponseBinary);
                    }
                    else
                    {
                        _cache.Remove(request);

                        this.openReadAsync(request, userToken, completedEventHandler);
                    }
                }
                else
                {
                    _cache[request].Caller.OpenReadCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.Binary });
                oWebClient.OpenReadCompleted += completedEventHandler;
                oWebClient.DownloadProgressChanged += progressEventHandler;
                oWebClient.OpenReadAsync(request, userToken);
            }
        }

        /// <summary>
        /// Plain binary variant, with neither a token nor a progress handler.
        /// </summary>
        public void openReadAsync(Uri request, OpenReadCompletedEventHandler completedEventHandler)
        {
            object userToken = new WebClientDownloadState { Address = request };

            WebClient oWebClient = getNewWebClient();
            oWebClient.OpenReadCompleted += new OpenReadCompletedEventHandler(oWebClient_OpenReadCompleted);

            if (_cache.ContainsKey(request) && _cache[request].Type == cacheItemType.Binary && IsCacheEnabled)
            {
                if (_cache[request].ResponseBinary != null)
                {
                    if (_cache[request].isValid())
                    {
                        _cache[request].ResponseBinary.Result.Position = 0;
                        completedEventHandler(oWebClient, _cache[request].ResponseBinary);
                    }
                    else
                    {
                        _cache.Remove(request);

                        this.openReadAsync(request, userToken, completedEventHandler);
                    }
                }
                else
                {
                    _cache[request].Caller.OpenReadCompleted += completedEventHandler;
                }
            }
            else
            {
                if (_cache.ContainsKey(request)) _cache.Remove(request);
                _cache.Add(request, new cacheItem() { Caller = oWebClient, CallerTime = DateTime.Now, Type = cacheItemType.Binary });
                oWebClient.OpenReadCompleted += completedEventHandler;
                oWebClient.OpenReadAsync(request, userToken);
            }
        }

        /// <summary>
        /// Same bookkeeping as the string handler, storing the OpenReadCompletedEventArgs and its
        /// time in the binary fields.
        /// </summary>
        void oWebClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            WebClientDownloadState webClientDownloadState = (WebClientDownloadState)e.UserState;

            if (_cache.ContainsKey(webClientDownloadState.Address))
            {
                _cache[webClientDownloadState.Address].ResponseBinary = e;
                _cache[webClientDownloadState.Address].ResponseBinaryTime = DateTime.Now;
            }
            else
            {
                _cache.Add(webClientDownloadState.Address, new cacheItem() { Caller = new WebClient { BaseAddress = webClientDownloadState.Address.AbsoluteUri }, CallerTime = DateTime.Now, ResponseBinary = e, ResponseBinaryTime = DateTime.Now, Type = cacheItemType.Binary });
            }
        }
        #endregion

        /// <summary>
        /// Posts data once with a form-urlencoded content type through a new WebClient; nothing is
        /// cached, and the progress handler is attached only when one is given.
        /// </summary>
        public void UploadStringAsync(Uri request, string data, UploadStringCompletedEventHandler completedEventHandler, UploadProgressChangedEventHandler progressEventHandler = null)
        {
            WebClient oWebClient = new WebClient
            {
                Headers =
                {
                     [HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded"
                }
            };

            oWebClient.UploadStringCompleted += completedEventHandler;

            if (progressEventHandler != null)
                oWebClient.UploadProgressChanged += progressEventHandler;

            oWebClient.UploadStringAsync(request, "POST", data);
        }        

        /// <summary>
        /// Drops each character other than ASCII letters, digits, hyphens and spaces, turns spaces
        /// into hyphens and collapses runs of hyphens: "Tom &amp; Jerry: 2" becomes "Tom  Jerry 2",
        /// then "Tom--Jerry-2", then "Tom-Jerry-2". With no null check here, a null title makes
        /// Regex.Replace throw ArgumentNullException.
        /// </summary>
        public string UrlTitleEncode(string title)
        {
            string urlEncoded = Regex.Replace(title, "[^a-zA-Z0-9- ]", "");
            urlEncoded = urlEncoded.Replace(" ", "-");
            urlEncoded = Regex.Replace(urlEncoded, "-+", "-");
            return urlEncoded;
        }
    }

    /// <summary>
    /// One cache slot: the client that fetched or is fetching the address, and the completed args
    /// of whichever kind Type names.
    /// </summary>
    public class cacheItem
    {
        /// <summary>
        /// Joined callers subscribe to this client's completed event, so it must be the client that
        /// actually runs the download.
        /// </summary>
        public WebClient Caller { get; set; }
        public DateTime CallerTime { get; set; }
        public DownloadStringCompletedEventArgs ResponseString { get; set; }
        public DateTime ResponseStringTime { get; set; }
        public OpenReadCompletedEventArgs ResponseBinary { get; set; }
        public DateTime ResponseBinaryTime { get; set; }
        public cacheItemType Type { get; set; }
        /// <summary>
        /// Stored results never expire, but a failed or cancelled one is not valid, so the address
        /// is downloaded again; a binary one is valid only while its stream can be read again
        /// from the start.
        /// </summary>
        public bool isValid()
        {
            // Reads the args field named by Type; the callers reach this only after checking that
            // this field is non-null.
            AsyncCompletedEventArgs result = Type == cacheItemType.String ? (AsyncCompletedEventArgs)ResponseString : ResponseBinary;
            return result.Error == null && !result.Cancelled && (Type == cacheItemType.String || ResponseBinary.Result.CanSeek);
        }
    }
}
