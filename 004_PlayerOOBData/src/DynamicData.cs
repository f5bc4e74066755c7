using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Resources;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Xml.Linq;

using System.Windows;
using PlayerOOB.Data.types.DynamicRequest;
using System.Diagnostics.Contracts;
using System.Linq;
using PlayerOOB.Helper;

namespace PlayerOOB.Data
{
    public class DynamicData
    {
        /// <summary>
        /// Set through the Document setter (BeginLoadSimple); cleared when a load starts, so the
        /// getter parses ResponseString after the other loads.
        /// </summary>
        private XDocument _Document;

        public Uri Url { get; set; }
        public string DesignFileName { get; set; }
        public bool IsLoading { get; set; }
        public bool IsLoaded { get; set; }
        public bool IsFailed { get; set; }
        public XDocument Document
        {
            // Without a set document, each read decrypts (when flagged) and parses ResponseString
            // again, so callers should keep the result instead of reading this property repeatedly.
            get
            {
                if (_Document != null) return _Document;
                string xml = ResponseString;
                if (IsResponseEncrypted)
                    xml = CryptoService.Decrypt(xml);

                // Throws if ResponseString is null or not well-formed XML after decryption.
                return XDocument.Parse(xml);
            }
            set
            {
                _Document = value;
            }
        }

        public bool Error { get; set; }

        public string ErrorMessage { get; set; }

        public string ErrorCode { get; set; }

        public bool IsResponseEncrypted { get; set; }

        public string ResponseString { get; set; }

        public event RoutedEventHandler DataLoaded;
        public event RoutedEventHandler DataLoadedOk;
        public event RoutedEventHandler DataLoadedError;
        public event RoutedEventHandler BeginDataLoaded;
        public event RoutedEventHandler DataNoConnection;

        /// <summary>
        /// Leaves _requestQueue null, so EnqueueRequest throws on an instance built this way;
        /// checkQueue guards against the null.
        /// </summary>
        public DynamicData()
        {
        }

        public DynamicData(Uri url, string designFileName)
        {
            Url = url;
            DesignFileName = designFileName;
            // Only this constructor creates the queue that EnqueueRequest and checkQueue rely on.
            _requestQueue = new Queue<DynamicDataRequest>();
        }

        /// <summary>
        /// Non-null while a queued request is in flight; EnqueueRequest starts a load only when
        /// this is null.
        /// </summary>
        private DynamicDataRequest _currentRequest { get; set; }

        public void BeginLoad()
        {
            BeginLoad(true);
        }

        /// <summary>
        /// Both branches share the single Environment.cacheWebClients instance, so the cache flag
        /// set here also applies to any other caller using it.
        /// </summary>
        public void BeginLoad(bool cacheEnabled)
        {
            // Reseteo de bandera Error al comienzo de un BeginLoad.
            this.Error = false;
            this.Document = null;

            Console.WriteLine(this.Url);
            if (!Environment.CheckIsDesignMode())
            {
                OnBeginDataLoaded();

                if (cacheEnabled)
                {
                    Environment.cacheWebClients.IsCacheEnabled = true;
                    Environment.cacheWebClients.downloadStringAsync(this.Url, webClient_DownloadStringCompleted);
                }
                else
                {
                    Environment.cacheWebClients.IsCacheEnabled = false;
                    Environment.cacheWebClients.downloadStringAsync(this.Url, webClient_DownloadStringCompleted);
                }

            }
            else
            {
                //* for debugging purpose   
                OnBeginDataLoaded();
                // In design mode the response comes from a resource in the assembly named by
                // DesignFileName, and the same begin/ok/error/loaded events are raised
                // synchronously.
                try
                {
                    StreamResourceInfo info = Application.GetResourceStream(new Uri("Garvira.PlayerSS;component/" + this.DesignFileName, UriKind.Relative));
                    StreamReader reader = new StreamReader(info.Stream);

                    this.ResponseString = reader.ReadToEnd();
                    OnDataLoadedOk();
                }
                catch
                {
                    OnDataLoadedError();
                }
                finally
                {
                    // Runs on success and failure alike, so DataLoaded always follows exactly one
                    // of DataLoadedOk or DataLoadedError.
                    OnDataLoaded();
                }
            }
        }

        /// <summary>
        /// Load of the data without the complexities of the caching mechanism.
        /// </summary>
        public void BeginLoadSimple()
        {
            // Reseteo de bandera Error al comienzo de un BeginLoadSimple.
            this.Error = false;
            this.Document = null;

            Console.WriteLine(this.Url);
            if (!Environment.CheckIsDesignMode())
            {
                OnBeginDataLoaded();

                List<KeyValuePair<string, string>> headerKeyValues = new List<KeyValuePair<string, string>>();
                headerKeyValues.Add(new KeyValuePair<string, string>("authpn", "a"));
                headerKeyValues.Add(new KeyValuePair<string, string>("authpt", "b"));
                // Unlike BeginLoad this bypasses cacheWebClients and sets Document directly, not
                // ResponseString; the Document getter returns it.
                this.FetchUrlImpl(retryCount: 0, url: this.Url, authHeader: null, typeToFetch: null, headerKeyValues: headerKeyValues, postValues: null, actionToInvokeWhenResultIsAvailable: (resultString, resultObject) =>
                {
                    // Runs on the request callback thread, not the UI thread, so handlers of the
                    // events below must dispatch before touching UI.
                    Document = XDocument.Parse(resultString);
                    this.Error = false;
                    this.ErrorMessage = "";
                    OnDataLoadedOk();
                    OnDataLoaded();
                }, actionToInvokeWhenFetchFails: (e) =>
                {
                    this.Error = true;
                    this.ErrorMessage = e.Message;
                    OnDataLoadedError();
                    OnDataLoaded();
                });
            }
            else
            {
                //* for debugging purpose   
                OnBeginDataLoaded();
                try
                {
                    StreamResourceInfo info = Application.GetResourceStream(new Uri("Garvira.PlayerSS;component/" + this.DesignFileName, UriKind.Relative));
                    StreamReader reader = new StreamReader(info.Stream);

                    this.Document = XDocument.Parse(reader.ReadToEnd());
                    OnDataLoadedOk();
                }
                catch
                {
                    OnDataLoadedError();
                }
                finally
                {
                    OnDataLoaded();
                }
            }
        }

        public CookieContainer CookieContainerForReuse { get; set; }

        /// <summary>
        /// Equivalent to Uri.EscapeUriString but also escapes the '+' and '/' characters which have been yielding weird results.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string EscapeUriStringFull(string value)
        {
            return Uri.EscapeUriString(value).Replace("+", "%2b").Replace("/", "%2f");
        }

        /// <summary>
        /// Downloads a string asynchronously from an HTTP(s)/File/other Url for the purpose of doing further processing on it. <br/>
        /// Exceptions that occur while getting the response are exposed to the outside world through actionToInvokeWhenFetchFails.
        /// </summary>
        /// <param name="url">The Url to fetch the string from</param>
        /// <param name="authHeader">The Authorization header to include, or pass in null to skip.</param>
        /// <param name="typeToFetch">The type of the object being fetched (It is passed along and not used in any other way)</param>
        /// <param name="headerKeyValues">List of Key value pairs that will get added to the HTTP request as headers.</param>
        /// <param name="postValues">List of string pairs that represents the form post parameters to request, if POST is needed. This is a legacy hack interface to help communicate with PHP scripts which need HTTPPOST instead of HTTPGET. Pass in null to not use this functionality.</param>
        /// <param name="actionToInvokeWhenResultIsAvailable">Action called with the result string and a result object (always null).</param>
        /// <param name="actionToInvokeWhenFetchFails">Action to be called when the fetch fails, with details of exception passed in as parameter.</param>
        private void FetchUrlImpl(int retryCount, Uri url, string authHeader, Type typeToFetch, List<KeyValuePair<string, string>> headerKeyValues, List<KeyValuePair<string, string>> postValues, Action<string, object> actionToInvokeWhenResultIsAvailable, Action<Exception> actionToInvokeWhenFetchFails)
        {
            if (!url.UserEscaped)
            {
                // The escaped form of the address: raw text is escaped, escapes already in it are
                // kept as they are.
                url = new Uri(url.AbsoluteUri);
            }

            var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);

            // One container is shared by every request from this instance, so cookies set by one
            // response are sent on later requests.
            if (webRequest.SupportsCookieContainer)
            {
                if (CookieContainerForReuse == null)
                {
                    CookieContainerForReuse = new CookieContainer();
                }
                webRequest.CookieContainer = CookieContainerForReuse;
            }

            if (!String.IsNullOrEmpty(authHeader))
            {
                webRequest.Headers[HttpRequestHeader.Authorization] = authHeader;

            }
            if (headerKeyValues != null)
            {
                foreach (var kvPair in headerKeyValues)
                {
                   webRequest.Headers[kvPair.Key] = kvPair.Value;
                }
            }
            if (postValues != null)
            {
                // First KeyValue pair automatically received by API
                string postContent = "fromslplayerapp=1";
                // Next KeyValue pair from the received parameter
                foreach (var kvPair in postValues)
                {
                    postContent = postContent + "&" + kvPair.Key + "=" + EscapeUriStringFull(kvPair.Value);
                }
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded";

                 // The response is requested only after the body has been written and the request
                 // stream closed.
                 webRequest.BeginGetRequestStream((requestResult) =>
                {
                        try
                        {
                            using (var requestWriter = webRequest.EndGetRequestStream(requestResult))
                            {
                                if (postValues != null)
                                {
                                    byte[] postData = Encoding.UTF8.GetBytes(postContent);
                                    requestWriter.Write(postData, 0, postData.Length);
                                }
                            }
                            WebRequestBeginGetResponse(webRequest, typeToFetch, actionToInvokeWhenResultIsAvailable, actionToInvokeWhenFetchFails);
                        }
                        catch
                        {
                        }
                }, null);
            }
            else
            {
                WebRequestBeginGetResponse(webRequest, typeToFetch, actionToInvokeWhenResultIsAvailable, actionToInvokeWhenFetchFails);
            }
        }

        private void WebRequestBeginGetResponse(HttpWebRequest webRequest, Type typeToFetch, Action<string, object> actionToInvokeWhenResultIsAvailable, Action<Exception> actionToInvokeWhenFetchFails)
        {
            webRequest.BeginGetResponse((asyncResult) =>
            {
                try
                {
                    using (var resIn = webRequest.EndGetResponse(asyncResult))
                    {
                        using (var responseStream = resIn.GetResponseStream())
                        {
                            StreamReader responseReader = new StreamReader(responseStream);
                            String responseString = responseReader.ReadToEnd();

                            // Always null; typeToFetch is never used for deserialization.
                            object deserializedObject = null;

                            actionToInvokeWhenResultIsAvailable(responseString, deserializedObject);
                        }
                    }
                }
                catch (Exception e)
                {
                    actionToInvokeWhenFetchFails(e);
                }

            }, null);
        }

        /// <summary>
        /// Method to log debuging comments in a string
        /// </summary>
        /// <param name="debugString">Params array with the debug strings</param>
        public virtual void Debug(params object[] debugString)
        {
        }

        /// <summary>
        /// Event Trigger to notify that the response have sent the data and we are ready to load in the app.
        /// </summary>
        protected void OnBeginDataLoaded()
        {
            if (BeginDataLoaded != null) BeginDataLoaded(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Event Trigger to notify that the data is ready to use.
        /// </summary>
        protected void OnDataLoaded()
        {
            if (DataLoaded != null) DataLoaded(this, new RoutedEventArgs());
        }

        protected void OnDataLoadedOk()
        {
            if (DataLoadedOk != null) DataLoadedOk(this, new RoutedEventArgs());
        }

        protected void OnDataLoadedError()
        {
            if (DataLoadedError != null) DataLoadedError(this, new RoutedEventArgs());
        }

        private Queue<DynamicDataRequest> _requestQueue;

        /// <summary>
        /// Requests run one at a time in FIFO order; each queued completion dequeues the next
        /// through checkQueue.
        /// </summary>
        public void EnqueueRequest(DynamicDataRequest request)
        {
            _requestQueue.Enqueue(request);

            //Si la cola no tenia nada antes, renuevo las peticiones para no interponer un request
            if (_requestQueue.Count == 1 && _currentRequest == null)
            {
                BeginLoadQueue(_requestQueue.Dequeue(), false);
            }

        }

        private void checkQueue()
        {
            if (this._requestQueue != null && this._requestQueue.Count > 0)
            {
                BeginLoadQueue(_requestQueue.Dequeue(), false);
            }
            else
            {
                // Clearing this when the queue is empty lets the next EnqueueRequest start loading
                // again.
                _currentRequest = null;
            }

        }

        /// <summary>
        /// Calling this directly while a request is in flight replaces _currentRequest, so the
        /// earlier request's completion is reported to the new one.
        /// </summary>
        public void BeginLoadQueue(DynamicDataRequest request, bool cacheEnabled)
        {
            _currentRequest = request;
            
            // Reseteo de bandera Error al comienzo de un BeginLoadQueue.
            this.Error = false;
            this.Document = null;

            Console.WriteLine(request.Url);

            OnBeginDataLoaded();

            Environment.cacheWebClients.IsCacheEnabled = cacheEnabled;

            if (request.Method == HttpMethod.Get)
                Environment.cacheWebClients.downloadStringAsync(request.Url, webClient_DownloadStringCompletedQueue);
            else
                Environment.cacheWebClients.UploadStringAsync(request.Url, (request.ExtraData != null ? request.ExtraData.ToString() : string.Empty), this.UploadStringCompletedAsync, null);
        }

        #region Upload String
        private void UploadStringCompletedAsync(object sender, UploadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    Debug(".webClient_DownloadStringCompleted :: Ok (" + e.Result.Length + ")");

                    ResponseString = e.Result;
                    _currentRequest.LoadedOK();
                }
                else
                {
                    LogHelper.SaveLog(e.Error.Message);
                    Debug(".webClient_DownloadStringCompleted :: Error (" + e.Error.Message + ")");

                    // A WebException is treated as a lost connection; any other error marks this
                    // instance failed.
                    if (e.Error is WebException)
                        _currentRequest.NoConnection();
                    else
                    {
                        this.Error = true;
                        // Reading e.Result when e.Error is set throws, so control moves to the
                        // catch block below.
                        this.ErrorMessage = e.Result;
                        _currentRequest.LoadedError();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.SaveLog(ex.Message);
                Debug(".webClient_DownloadStringCompleted :: Exception (" + ex.Message + ")");
                this.Error = true;
                this.ErrorMessage = ex.Message;
                _currentRequest.LoadedError();
            }
            finally
            {
                // Always advances the queue, even if the request callbacks above throw.
                OnDataLoaded();
                checkQueue();
            }
        }
        #endregion


        public void webClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            try
            {
                if (e.Error == null)
                {
                    Debug(".webClient_DownloadStringCompleted :: Ok (" + e.Result.Length + ")");

                    ResponseString = e.Result;
                    OnDataLoadedOk();
                }
                else
                {
                    Debug(".webClient_DownloadStringCompleted :: Error (" + e.Error.Message + ")");

                    this.Error = true;
                    // Reading e.Result with an error present throws, so the catch block sets
                    // ErrorMessage from the exception and raises DataLoadedError.
                    this.ErrorMessage = e.Result;
                    OnDataLoadedError();
                }
            }
            catch (Exception ex)
            {
                Debug(".webClient_DownloadStringCompleted :: Exception (" + ex.Message + ")");
                this.Error = true;
                this.ErrorMessage = ex.Message;
                OnDataLoadedError();
            }
            finally
            {
                OnDataLoaded();
            }
        }

        public void webClient_DownloadStringCompletedQueue(object sender, DownloadStringCompletedEventArgs e)
        {

            try
            {
                if (e.Error == null)
                {
                    Debug(".webClient_DownloadStringCompleted :: Ok (" + e.Result.Length + ")");

                    ResponseString = e.Result;
                    _currentRequest.LoadedOK();
                }
                else
                {
                    LogHelper.SaveLog(e.Error.Message);
                    Debug(".webClient_DownloadStringCompleted :: Error (" + e.Error.Message + ")");

                    if (e.Error is WebException)
                        {
                            // A NotFound answer is a load error; any other failure counts as no
                            // connection.
                            if (((WebException)e.Error).Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.NotFound)
                            {
                                this.Error = true;
                                this.ErrorMessage = e.Result;
                                _currentRequest.LoadedError();
                            }
                            else
                                _currentRequest.NoConnection();

                        }
                      
                    else
                    {
                        this.Error = true;
                        this.ErrorMessage = e.Result;
                        _currentRequest.LoadedError();
                    }
                }
            }
            catch(PlayerMediaLicenser.PlayerMediaLicenserException md)
            {
                Debug(".webClient_DownloadStringCompleted :: Exception (" + md.Message + ")");
                this.Error = true;
                this.ErrorMessage = md.messageError;
                this.ErrorCode = md.Code;
                _currentRequest.LoadedError();

            }

            catch (Exception ex)
            {
                   LogHelper.SaveLog(ex.Message);
                Debug(".webClient_DownloadStringCompleted :: Exception (" + ex.Message + ")");
                this.Error = true;
                this.ErrorMessage = ex.Message;
                _currentRequest.LoadedError();
            }
            finally
            {
                OnDataLoaded();
                checkQueue();
            }
        }
    }
}
