/*
 * Sends URL-encoded form data with an HTTP POST and exposes the reply as text, content type,
 * length and, when the type is XML, as an XDocument. Post sets the state to Busy, creates the
 * request and starts the asynchronous chain. PostStreamCallback writes the body built from Data,
 * and ResponseStreamCallBack ends the response. ObtainResult then runs through the
 * SynchronizationContext captured in reInitialize and fills ResponseText, ResponseType and
 * ResponseLength. Every state change goes through Status, which raises onStatusBusy, onStatusReady
 * or onStatusError; Idle raises none. Failing to create the request, open its stream or get a
 * reply ends in Error with ErrorMessage set, and so does a 404.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Browser;
using System.Xml.Linq;

#endregion

namespace PlayerOOB.Data
{
    public class WebPost
    {
        #region Constants

        private const string METHOD_POST = "POST";
        /// <summary>
        /// Form encoding that matches the &amp;key=value body built in PostStreamCallback.
        /// </summary>
        private const string MIME_FORM = "application/x-www-form-urlencoded";

        #endregion

        /// <summary>
        /// Captured in reInitialize. The callbacks post status changes and results through it, so
        /// the events fire on that context's thread rather than the callback's.
        /// </summary>
        private SynchronizationContext syncContext;
        protected IAsyncResult asyncResult;
        /// <summary>
        /// Form fields sent by the next Post. reInitialize replaces it with an empty dictionary,
        /// and Post(data) swaps in the caller's own instance.
        /// </summary>
        public Dictionary<string, string> Data;

        /// <summary>
        /// Raw body of the last successful reply; it is empty after reInitialize or a 404.
        /// </summary>
        public string ResponseText;
        private States _state;


        // predefined error messages
        public String ErrorMessage;


        // Constructors
        public WebPost()
        {
            // Leaves RequestUri null, so it must be set before Post; otherwise WebRequest.Create
            // fails and Post ends in Error.
            RequestUri = null;
            reInitialize();
        }

        public WebPost(Uri requestUri)
        {
            RequestUri = requestUri;
            reInitialize();
        }

        public Uri RequestUri { get; set; }
        /// <summary>
        /// Taken from HttpWebResponse.ContentLength, which reports -1 when the reply has no
        /// Content-Length header.
        /// </summary>
        public long ResponseLength { get; internal set; }
        public string ResponseType { get; set; }

        public XDocument ResponseXml
        {
            get
            {
                // Matches any content type containing XML in any case, e.g. text/xml or
                // application/xml. Other types yield a small Error document instead, but a body
                // that is not valid XML still makes XDocument.Parse throw. Each read parses the
                // text anew.
                if (ResponseType.ToUpper().Contains("XML"))
                    return XDocument.Parse(ResponseText);
                else
                {
                    const string errorMessage = "<?xml version=\"1.0\"?>" +
                                                "<Error>Incorrect mime header (Expecting text/xml)</Error>";
                    return XDocument.Parse(errorMessage);
                }
            }
        }

        public States Status
        {
            get { return _state; }

            internal set
            {
                _state = value;

                // Every assignment raises the event for the new state, even when it equals the old
                // one. Idle has no case, so setting it notifies nobody.
                switch (_state)
                {
                    case States.Busy:
                        if (onStatusBusy != null)
                            onStatusBusy(this);
                        break;
                    case States.Ready:
                        if (onStatusReady != null)
                            onStatusReady(this);
                        break;
                    case States.Error:
                        if (onStatusError != null)
                            onStatusError(this);
                        break;
                }
            }
        }

        public event StatusBusyEventHandler onStatusBusy;
        public event StatusReadyEventHandler onStatusReady;
        public event StatusErrorEventHandler onStatusError;

        /// <summary>
        /// Resets the object for reuse. The thread calling it becomes the one the callbacks post
        /// to, Data is emptied, and the response fields and ErrorMessage are cleared.
        /// </summary>
        public void reInitialize()
        {
            syncContext = SynchronizationContext.Current;
            Data = new Dictionary<string, string>();
            Status = States.Idle;

            ResponseText = "";
            ResponseType = "";
            ResponseLength = 0;
            ErrorMessage = "";
        }


        /// <summary> Performs an ANON POST to the given URL </summary>
        /// <remarks> All data is sent from the separate Dictionary Data </remarks>
        public void Post()
        {
            // Busy is raised synchronously on the calling thread before any network work starts.
            Status = States.Busy;

            HttpWebRequest cHttpReq;
            try
            {
                Debug(RequestUri);
                // Creation failures, such as a null or unsupported URI, fall into the catch below.
                cHttpReq = (HttpWebRequest)WebRequest.Create(RequestUri);
            }
            catch
            {
                ErrorMessage = "Invalid RequestUri (" + RequestUri + ")";
                Debug(ErrorMessage);
                // This Error is raised synchronously, unlike the later ones, which are posted
                // through syncContext.
                Status = States.Error;
                return;
            }
            cHttpReq.Method = METHOD_POST;
            // Continues asynchronously in PostStreamCallback, with the request itself passed as
            // the state.
            asyncResult = cHttpReq.BeginGetRequestStream(PostStreamCallback, cHttpReq);
        }

        /// <summary> Performs an ANON POST to the given URL </summary>
        /// <remarks> Easier to Post all data in a single Dictionary argument </remarks>
        public void Post(Dictionary<string, string> data)
        {
            // Stores the caller's dictionary itself, not a copy. Changes made to it before
            // PostStreamCallback builds the body still change what is sent.
            Data = data;
            Post();
        }

        /// <summary>
        /// Runs when the request stream is ready. It reads Data at this point, writes the body, and
        /// only then asks for the response.
        /// </summary>
        private void PostStreamCallback(IAsyncResult asy)
        {
            // Adds all data to the post body
            string wPostData = "";
            // Keys and values are URL-encoded. Every pair starts with '&', so a body begins
            // "&a=1&b=2".
            foreach (var element in Data)
                wPostData += "&" + Uri.EscapeDataString(element.Key) + "=" + Uri.EscapeDataString(element.Value);

            // Adds a default sender if necessary
            if (wPostData.Length == 0)
                wPostData = "&sender=Webpost";

            // Reads the webrequest 
            var cRequest = (HttpWebRequest)asy.AsyncState;
            // The body built above is URL-encoded key=value pairs, so the content type must be the
            // form MIME type to match it.
            cRequest.ContentType = MIME_FORM;

            Stream postStream;
            try
            {
                postStream = cRequest.EndGetRequestStream(asy);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                // Posted back to the captured context so onStatusError fires on that thread.
                syncContext.Post(state => Status = States.Error, null);
                return;
            }
            // Closing the writer also closes the request stream, which completes the body before
            // BeginGetResponse is called.
            var wStreamWriter = new StreamWriter(postStream);
            wStreamWriter.Write(wPostData);
            wStreamWriter.Close();

            //we made the complete post, now lets read the response
            cRequest.BeginGetResponse(ResponseStreamCallBack, cRequest);
        }

        /// <summary> Collect data sent by the server </summary>
        public void ResponseStreamCallBack(IAsyncResult asy)
        {
            // The request comes back as AsyncState, as passed to BeginGetResponse below.
            HttpWebRequest theRequest = asy.AsyncState as HttpWebRequest;
            WebResponse response;
            try
            {
                response = theRequest.EndGetResponse(asy);
            }
            catch (WebException ex)
            {
                // HTTP error statuses throw too: a 404 goes on to ObtainResult's not-found branch,
                // any other failure is an error here.
                response = ex.Response as HttpWebResponse;
                // ex.Response is null when no reply arrived at all. Only a reply carrying 404
                // continues past this check.
                if (response == null || ((HttpWebResponse)response).StatusCode != HttpStatusCode.NotFound)
                {
                    ErrorMessage = ex.Message;
                    syncContext.Post(state => Status = States.Error, null);
                    return;
                }
            }

            // this will be called after the information is fully read. 
            syncContext.Post(ObtainResult, response);
        }


        // This callback is fired on the SyncContext thread.
        protected void ObtainResult(object state)
        {
            // The state is the response posted by ResponseStreamCallBack, for both a normal reply
            // and a 404.
            var httpWebResponse = (HttpWebResponse)state;
            if (httpWebResponse.StatusCode != HttpStatusCode.NotFound)
            {
                // ReadToEnd runs on the context thread and holds it until the whole body is read.
                var reader = new StreamReader(httpWebResponse.GetResponseStream());
                ResponseText = reader.ReadToEnd();
                ResponseType = httpWebResponse.ContentType;
                ResponseLength = httpWebResponse.ContentLength;

                // Ready is raised only after the three response fields are filled, so
                // onStatusReady handlers can read them.
                Status = States.Ready;
                Debug(ResponseType, ResponseLength);
            }
            else
            {
                // A 404 clears any earlier reply, so ResponseText and ResponseXml do not show
                // stale data.
                ResponseText = "";
                ResponseType = "";
                ResponseLength = 0;

                ErrorMessage = "Page not found (" + RequestUri + ")";
                Debug(ErrorMessage);
                Status = States.Error;
            }
            // Closes the response in both branches, after the status event has already run.
            httpWebResponse.Close();
        }

        /// <summary> Overridable. Must be used from here </summary>
        public virtual void Debug(params object[] debugString)
        {
        }

        #region Nested type: States

        /// <summary>
        /// Idle after construction or reInitialize, Busy from Post until the outcome, then Ready or
        /// Error.
        /// </summary>
        public enum States
        {
            Idle,
            Busy,
            Ready,
            Error
        }

        #endregion

        #region Nested type: StatusBusyEventHandler

        /// <summary>
        /// The three status delegates pass only the sender; handlers read ResponseText or
        /// ErrorMessage from the WebPost itself.
        /// </summary>
        public delegate void StatusBusyEventHandler(object sender);

        #endregion

        #region Nested type: StatusErrorEventHandler

        public delegate void StatusErrorEventHandler(object sender);

        #endregion

        #region Nested type: StatusReadyEventHandler

        public delegate void StatusReadyEventHandler(object sender);

        #endregion
    }
}
