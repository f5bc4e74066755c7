/*
 * Bundles a request URL, an optional identifier, data, extra data and a method with three outcome
 * callbacks: loaded, error and no connection. Every constructor chains into the first one, which
 * stores the URL, the identifier and the three handlers as event subscribers. The longer overloads
 * then add Data, ExtraData and Method. Code that performs the request reports the outcome by
 * calling LoadedOK, LoadedError or NoConnection, each of which raises its event with this request
 * as the sender.
 */
using System;
using System.Windows;
using PlayerOOB.Data.types.DynamicRequest;
namespace PlayerOOB.Data.types.DynamicRequest 
{
    public class DynamicDataRequest
    {
        
        //dynamic data request object to be return in DynamicDataRequestEventArgs
        public object Data;
        //Identifier for this request
        public string Identifier { get; set; }
        //extra data object to be return in DynamicDataRequestEventArgs
        public object ExtraData;
        //Url for request
        public Uri Url { get; set; }

        //Method for request
        public HttpMethod Method { get; set; }
        /// <summary>
        /// Assigning the handlers to the events subscribes them. A null handler leaves that event
        /// empty, so the matching raise method then does nothing.
        /// </summary>
        public DynamicDataRequest(Uri request, RoutedEventHandler completedEventHandlerOK,
            RoutedEventHandler completedEventHandlerError, RoutedEventHandler completedEventHandlerNoConnection,
            string identifier)
        {
            Identifier = identifier;
            Url = request;
            DataLoadedOK = completedEventHandlerOK;
            DataLoadedError = completedEventHandlerError;
            DataNoConnection = completedEventHandlerNoConnection;
        }

        /// <summary>
        /// Passes an empty string as the identifier; Data and ExtraData stay null and Method is
        /// left unset.
        /// </summary>
        public DynamicDataRequest(Uri request, RoutedEventHandler completedEventHandlerOK,
            RoutedEventHandler completedEventHandlerError, RoutedEventHandler completedEventHandlerNoConnection)
            : this(request, completedEventHandlerOK, completedEventHandlerError, completedEventHandlerNoConnection, "")
        {
        }

        /// <summary>
        /// Sets Data only after the chained constructor has stored the URL, identifier and
        /// handlers.
        /// </summary>
        public DynamicDataRequest(Uri request, RoutedEventHandler completedEventHandlerOK,
            RoutedEventHandler completedEventHandlerError, RoutedEventHandler completedEventHandlerNoConnection,
            string identifier, object data)
            : this(request, completedEventHandlerOK, completedEventHandlerError,
            completedEventHandlerNoConnection, identifier)
        {
            Data = data;
        }

        /// <summary>
        /// Adds ExtraData on top of the previous overload; Method is still left unset.
        /// </summary>
        public DynamicDataRequest(Uri request, RoutedEventHandler completedEventHandlerOK,
            RoutedEventHandler completedEventHandlerError, RoutedEventHandler completedEventHandlerNoConnection,
            string identifier, object data, object extraData)
            : this(request, completedEventHandlerOK, completedEventHandlerError,
            completedEventHandlerNoConnection, identifier)
        {
            Data = data;
            ExtraData = extraData;
        }

        /// <summary>
        /// The only overload that sets Method; with the others Method keeps its default value.
        /// </summary>
        public DynamicDataRequest(Uri request, RoutedEventHandler completedEventHandlerOK,
            RoutedEventHandler completedEventHandlerError, RoutedEventHandler completedEventHandlerNoConnection,
            string identifier, object data, object extraData, HttpMethod method)
            : this(request, completedEventHandlerOK, completedEventHandlerError,
            completedEventHandlerNoConnection, identifier)
        {
            Data = data;
            ExtraData = extraData;
            Method = method;
        }
        //request already load
        public event RoutedEventHandler DataLoadedOK;
        //Error in request
        public event RoutedEventHandler DataLoadedError;
        
        /// <summary>
        /// Raised by NoConnection with this request as the sender.
        /// </summary>
        public event RoutedEventHandler DataNoConnection;

        /// <summary>
        /// Sends empty RoutedEventArgs, so handlers must cast the sender back to DynamicDataRequest
        /// to reach Identifier, Data or ExtraData.
        /// </summary>
        public void LoadedOK()
        {
            // The null check skips raising when no handler is subscribed, which avoids a
            // NullReferenceException from invoking an empty event.
            if (DataLoadedOK != null)
                DataLoadedOK(this, new RoutedEventArgs());
        }

        public void LoadedError()
        {
            if (DataLoadedError != null)
                DataLoadedError(this, new RoutedEventArgs());
        }

        public void NoConnection()
        {
            if (DataNoConnection != null)
                DataNoConnection(this, new RoutedEventArgs());
        }
    }
}
