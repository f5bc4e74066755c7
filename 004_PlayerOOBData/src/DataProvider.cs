/*
 * Wraps a media player's backend services. Request methods build query URLs, queue them on one
 * shared DynamicData, and callbacks turn the replies into typed results raised through events. The
 * constructor maps each provider type to its services, each a DataCallService with base URL, path
 * and a string.Format template. Request methods fill that template, prefix the optional
 * authpn/authpt pair and enqueue a DynamicDataRequest with success, error and no-connection
 * callbacks. Callbacks read the reply from the shared dynamicData and the Identifier from the
 * sender. A download chains download/getmedia, player/getmedia and download/getlicense, each
 * started from the previous callback, before PlayerEstGetMedia_Ok fires.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using PlayerOOB.Data.Types;
using PlayerOOB.Helper;
using PlayerOOB.Data.types;
using PlayerOOB.Data.types.DynamicRequest;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Provides a proxy class to return strong-typed classes from the player's API
    /// </summary>
    public class DataProvider
    {
        #region Params
        #region Values Keys
        /// <summary>
        /// Device description query fragment; the MicroFwk templates in the constructor spell out
        /// the same text inline.
        /// </summary>
        private const string cParam_Device = "&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows";
        /// <summary>
        /// Template whose {0} takes the API version and {1} the response format; the
        /// StartHeaderInfo service uses it.
        /// </summary>
        private const string cParam_ApiVersion_Format = "api_version={0}&format={1}";
        private const string cParam_ApiVersion_Format_2 = "format={1}";
        private const string cParam_Track = "&group_id={2}&content_id={3}&purchase_id={4}&timecode={5}";
        /// <summary>
        /// Response format sent as format= by every request method here, and by addExtraParamTrack
        /// when a track URL has none.
        /// </summary>
        private const string cValue_XML = "xml";
        private const string cValue_JSON = "json";
        #endregion
        #region Params to timecode

        /// <summary>
        /// Timecode fragment appended by track(url, timecode); it begins with &amp;, so the URL it
        /// extends must already have a query.
        /// </summary>
        private const string cParam_TimeCode = "&timecode={0}";
        #endregion
        #endregion
        
        /// <summary>
        /// Prefix placed right after the ? by createURI and inside the login query. With encryption
        /// on it yields authpn=A&amp;authpt=B&amp;, whose trailing &amp; lets the next parameter
        /// follow directly. Otherwise it is an empty string and changes nothing.
        /// </summary>
        private string Auth
        {
            get
            {
                return IsResponseEncrypted ? string.Format("authpn={0}&authpt={1}&", Authpn, Authpt) : "";
            }
        }
        /// <summary>
        /// URL Principal donde están todos los servicios
        /// </summary>
        public string API_URL { get; set; }

        /// <summary>
        /// Versión de la API
        /// </summary>
        public string API_VERSION { get; set; }

        /// <summary>
        /// Tiempo que prefijo para las llamada del Apigee.
        /// </summary>
        public string API_REFRESH_TIME { get; set; }

        /// <summary>
        /// Authpn del encriptado de la respuesta de la api.
        /// </summary>
        public string Authpn { get; set; }
        
        /// <summary>
        /// Authpt del encriptado de la respuesta de la api.
        /// </summary>
        public string Authpt { get; set; }

        /// <summary>
        /// Backing field; addExtraParamTrack reads it directly, while the property setter also
        /// copies each new value onto dynamicData.
        /// </summary>
        private bool _IsResponseEncrypted;

        /// <summary>
        /// Decides whether Auth adds the authpn/authpt pair, and is mirrored onto the shared
        /// DynamicData so both sides switch together.
        /// </summary>
        public bool IsResponseEncrypted
        {
            get { return _IsResponseEncrypted; }
            set 
            {
                _IsResponseEncrypted = value;

                // Skips the copy while no DynamicData exists yet.
                if (dynamicData != null)
                    dynamicData.IsResponseEncrypted = value;
            }
        }

        /// <summary>
        /// Device identifier placed in the device_id field of the getmedia and getlicense URLs. It
        /// is read again from GuidHelper on every access. Any exception there yields an empty
        /// string, and those URLs then carry device_id= with no value.
        /// </summary>
        public string DeviceId
        {
            get
            {
                try
                {
                    Guid g = GuidHelper.Guid;
                    return g.ToString();
                }
                catch { return ""; }
            }
        }
        #region Queries events
        /// <summary>
        /// Each service has an Ok event raised with a typed result and an Error event raised with
        /// an exception whose Identifier matches the request. NoConection is shared by every
        /// request that passes the no-connection callback.
        /// </summary>
        public event DataProviderRequestOK PlayerEstGetMedia_Ok;
        public event PlayerRoutedEventHandler PlayerEstGetMedia_Error;
        public event PlayerRoutedEventHandler NoConection;

        public event PlayerGetLicenserRoutedEventHandler PlayerEstGetLicenser_Ok;
        public event PlayerRoutedEventHandler PlayerEstGetLicenser_Error;

        public event IsLoggedInOkRoutedEventHandler IsLoggedIn_Ok;
        public event IsLoggedInErrorRoutedEventHandler IsLoggedIn_Error;

        public event LoginOkRoutedEventHandler Login_Ok;
        public event LoginErrorRoutedEventHandler Login_Error;
        /// <summary>
        /// Raised instead of Login_Error when the login reply arrives but LoginResul rejects it
        /// with a LoginResulException.
        /// </summary>
        public event UserPasswordInvalidRoutedEventHandler UserPasswordInvalid;

        public event PlayerEstGetMediaEnabledOkRoutedEventHandler PlayerEstGetMediaEnabled_Ok;
        public event PlayerEstGetMediaEnabledErrorRoutedEventHandler PlayerEstGetMediaEnabled_Error;

        public event RoutedEventHandler PlayerEstRemoveMediaEnabled_Ok;
        public event RoutedEventHandler PlayerEstRemoveMediaEnabled_Error;

        public event HKSOkRoutedEventHandler GetHKS_Ok;
        public event HKSErrorRoutedEventHandler GetHKS_Error;

        public event APAOkRoutedEventHandler GetAPA_Ok;
        public event APAErrorRoutedEventHandler GetAPA_Error;
        
        public event TrackOkRoutedEventHandler Track_Ok;
        public event TrackErrorRoutedEventHandler Track_Error;
        #endregion

        #region Subtitles
        /// <summary>
        /// Both subtitle events share the success delegate type; the error one is raised with empty
        /// arguments.
        /// </summary>
        public event PlayerOOB.Data.Types.SubtitlesSuccessRoutedEventHandler SubtitlesSuccess;
        public event PlayerOOB.Data.Types.SubtitlesSuccessRoutedEventHandler SubtitlesError;
        #endregion

        /// <summary>
        /// Set by trackInit.
        /// </summary>
        private string group_id;
        private string content_id;
        private string purchase_id;

        /// <summary>
        /// Constructor donde creamos las llamadas principales
        /// </summary>
        public DataProvider(Dictionary<ProviderType,string> dicProviderTypeUrl)
        {
            // The shared DynamicData is created first so the property setter and every request
            // method find it. The encryption flag copied here is false until it is set later.
            dynamicData = new DynamicData(null,string.Empty);
            dynamicData.IsResponseEncrypted = IsResponseEncrypted;
            Dictionary<APIServicesType, DataCallService> dicServices;
            // Only MicroFwk, DataProvider and Apa entries create services, and any other key is
            // ignored. Because the input is a dictionary, each provider type is added to dic at
            // most once. Request methods later index dic[providerType][service] directly, so
            // calling one for a provider or service not registered here throws
            // KeyNotFoundException.
            foreach(KeyValuePair<ProviderType,string> kvp in dicProviderTypeUrl)
            {
                switch(kvp.Key)
                {
                    case ProviderType.MicroFwk:
                        dicServices = new Dictionary<APIServicesType, DataCallService>();
                        // Every MicroFwk template reserves {0} for the API version and {1} for the
                        // format. The numbered placeholders after them must match the argument
                        // order used by the request methods below.
                        dicServices.Add(APIServicesType.Login, new DataCallService(kvp.Value, "user/login", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows"));
                        dicServices.Add(APIServicesType.IsLoggedIn, new DataCallService(kvp.Value, "user/isloggedin", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows&HKS={2}"));
                        // In player/getmedia the placeholders are {2} user_id, {3} HKS, {4}
                        // device_id, {5} group_id, {6} content_id, {7} quality, {8} preview, {9}
                        // dub/sub option, {10} user_hash, {11} stream_type, {12} user_token and
                        // {13} region.
                        dicServices.Add(APIServicesType.PlayerEST_PlayerGetMedia, new DataCallService(kvp.Value, "player/getmedia", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows&user_id={2}&HKS={3}&device_id={4}&group_id={5}&content_id={6}&quality={7}&preview={8}&preferred_dubsub_option={9}&user_hash={10}&stream_type={11}&user_token={12}&region={13}"));
                        // download/getmedia differs from player/getmedia after {9}: {10} is
                        // user_token, {11} stream_type and {12} region, with no user_hash.
                        dicServices.Add(APIServicesType.PlayerEST_DownloadGetMedia, new DataCallService(kvp.Value, "download/getmedia", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows&user_id={2}&HKS={3}&device_id={4}&group_id={5}&content_id={6}&quality={7}&preview={8}&preferred_dubsub_option={9}&user_token={10}&stream_type={11}&region={12}"));
                        // The queue templates start at format={1} and have no api_version field.
                        dicServices.Add(APIServicesType.PlayerEST_GetQueue, new DataCallService(kvp.Value, "cd/get_queue", "format={1}&user_id={2}&user_hash={3}"));
                        dicServices.Add(APIServicesType.PlayerEST_RemoveQueue, new DataCallService(kvp.Value, "cd/remove_queue", "format={1}&user_hash={2}&group_id={3}&content_id={4}&quality={5}&user_id={6}"));
                        // download/getlicense puts download_id at {10}, then stream_type,
                        // user_token and region at {11} to {13}.
                        dicServices.Add(APIServicesType.PlayerEST_DownloadGetLicense, new DataCallService(kvp.Value, "download/getlicense", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows&user_id={2}&HKS={3}&device_id={4}&group_id={5}&content_id={6}&quality={7}&preview={8}&preferred_dubsub_option={9}&download_id={10}&stream_type={11}&user_token={12}&region={13}"));
                        dicServices.Add(APIServicesType.ContentData, new DataCallService(kvp.Value, "content/data", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows&group_id={2}&user_id={3}&HKS={4}&device_id={5}&region={6}"));
                        dicServices.Add(APIServicesType.PushSession, new DataCallService(kvp.Value, "user/push_session", "api_version={0}&format={1}&device_category=web&device_model=slplayer&device_type=slplayer&device_so=windows&device_manufacturer=windows&device_name=windows&user_id={2}&HKS={3}&region={4}"));
                        dic.Add(ProviderType.MicroFwk, dicServices);
                        break;
                    case ProviderType.DataProvider:
                        dicServices = new Dictionary<APIServicesType, DataCallService>();
                        dicServices.Add(APIServicesType.StartHeaderInfo, new DataCallService(kvp.Value, "startheaderinfo", cParam_ApiVersion_Format));
                        dic.Add(ProviderType.DataProvider, dicServices);
                        break;
                    case ProviderType.Apa:
                        dicServices = new Dictionary<APIServicesType, DataCallService>();
                        // Apa metadata sends one sessionKey built as {0}-{1}, the second part
                        // being the region.
                        dicServices.Add(APIServicesType.Metadata, new DataCallService(kvp.Value, "apa/metadata", "sessionKey={0}-{1}"));
                        dic.Add(ProviderType.Apa, dicServices);
                        break;

                }
            }

            
            

        }

        /// <summary>
        /// Constructor donde creamos las llamadas principales
        /// </summary>
        public DataProvider(Dictionary<ProviderType, string> dicProviderTypeUrl, string url, string api_version, string refresh_time, string authpn, string authpt, bool isResponseEncrypted)
            : this(dicProviderTypeUrl)
        {

            // Runs after the base constructor has built dic and dynamicData. Setting
            // IsResponseEncrypted through the property also updates dynamicData.
            API_URL = url;
            API_VERSION = api_version;
            API_REFRESH_TIME = refresh_time;
            Authpn = authpn;
            Authpt = authpt;
            IsResponseEncrypted = isResponseEncrypted;
            dynamicData.IsResponseEncrypted = IsResponseEncrypted;
        }



        /// <summary>
        /// Recovers the provider type stored as the request's Data. If Data holds something else,
        /// such as null or the DownloadMediaResponse and PlayerMedia passed along the download
        /// chain, this returns ProviderType.Unknown. The typed results are then built with Unknown.
        /// </summary>
        private ProviderType getProviderTypeDataRequest(object sender)
        {
            ProviderType providerType  = ProviderType.Unknown;
            if (sender is DynamicDataRequest)
            { 
                DynamicDataRequest dr = (DynamicDataRequest)sender;
                if (dr.Data is ProviderType)
                {
                    providerType = (ProviderType)dr.Data;
                }               
            }
            return providerType;
        }

        /// <summary>
        /// Overload that supplies the current Auth prefix.
        /// </summary>
        private Uri createURI(string url,string serviceName,string parameters)
        {
            return createURI(url,serviceName, Auth, parameters);
        }

        /// <summary>
        /// Login variant that forwards the current Auth prefix to createURILOGIN, together with the
        /// formatted template and the extra parameters.
        /// </summary>
        private Uri createURILogin(string url, string serviceName, string param, RequestParameterCollection parameters)
        {
            return createURILOGIN(url, serviceName, Auth, param, parameters);
        }

        private Uri createURILOGIN(string url, string serviceName, string auth, string param, RequestParameterCollection parameters)
        {
            // Joins base URL and service path with no separator, so the base URL must end with a
            // slash.
            string uri = string.Format("{0}{1}", url, serviceName);

            UriBuilder uriBuilder = new UriBuilder(uri);

            string originalQuery = Serialize(parameters);

            // The order is serialized parameters, then &, then Auth, then the template text. With
            // HKS h and encryption off this gives
            // HKS=h&api_version=V&format=xml&device_category=... With encryption on, the
            // authpn/authpt pair sits between HKS and api_version.
            originalQuery = originalQuery + "&" + auth + param;

            // UriBuilder.Query returns any existing query with its leading ?. When one exists, the
            // ? is cut off and the new text is appended after &; otherwise the built query is used
            // alone.
            uriBuilder.Query = uriBuilder.Query != null && uriBuilder.Query.Length > 1
                                        ? string.Format("{0}&{1}", uriBuilder.Query.Substring(1), originalQuery)
                                        : originalQuery;

            return uriBuilder.Uri;
        }

        /// <summary>
        /// Builds the request's query text from the collection. Names are not escaped, and an empty
        /// collection gives an empty string. Example: HKS set to "a b" and flag set to true give
        /// HKS=a%20b&amp;flag=true.
        /// </summary>
        public string Serialize(RequestParameterCollection requestParameters)
        {
            if (requestParameters.Count() == 0)
            {
                return string.Empty;
            }

            // Array of strings where all elements are name-value pairs formatted like {Name}={Value}
            string[] nameValuePairs = requestParameters.Select(x =>
            {
                // The type test is exact, so only boxed bool values take this branch. They are
                // lowercased because ToString would give True or False.
                if (x.Value != null && x.Value.GetType() == typeof(bool))
                {
                    return x.Key + "=" + x.Value.ToString().ToLowerInvariant();
                }

                // Every other value is escaped with Uri.EscapeDataString, and a null value becomes
                // an empty value such as HKS=.
                return x.Key + "=" + Uri.EscapeDataString(x.Value == null
                    ? string.Empty
                    : x.Value.ToString());
            }).ToArray();

            return string.Join("&", nameValuePairs);
        }

        /// <summary>
        /// Joins base URL, service path, ?, Auth and parameters in one string. Because Auth ends in
        /// &amp; or is empty, the parameters follow directly. Only the address without Auth is
        /// written to the log, so the authpn/authpt values are not logged.
        /// </summary>
        private Uri createURI(string url, string serviceName, string auth, string parameters)
        {
            string uri = string.Format("{0}{1}?{2}{3}", url, serviceName, auth, parameters);
            LogHelper.SaveLog(string.Format("{0}{1}?{2}", url, serviceName, parameters));
            return new Uri(uri);
        }
        /// <summary>
        /// APA addresses get no Auth prefix, and the full address is logged.
        /// </summary>
        private Uri createURI_APA(string url, string serviceName, string parameters)
        {
            string uri = string.Format("{0}{1}?{2}", url, serviceName, parameters);
            LogHelper.SaveLog(uri);
            return new Uri(uri);
        }

        private string getPreviewValue(bool isPreview)
        {
            return isPreview ? "1" : "0";
        }


        /// <summary>
        /// Completes a caller-supplied track URL. It appends the Auth pair only when encryption is
        /// on and the URL has neither authpn= nor authpt=. It appends format=xml only when no
        /// format= is present. Both additions begin with &amp;, so the URL must already contain a
        /// query. Example with encryption off: T?a=1 becomes T?a=1&amp;format=xml, and a URL
        /// already holding format=json is left as is.
        /// </summary>
        private string addExtraParamTrack(string url)
        {
            if (_IsResponseEncrypted && !url.Contains("authpn=") && !url.Contains("authpt="))
            {
                url += string.Format("&{0}", Auth);
            }

            if (!url.Contains("format="))
            {
                url += string.Format("&format={0}", cValue_XML);
            }

            return url;
        }

        #region APA
        /// <summary>
        /// Requests APA metadata for a region. The provider type must map to a Metadata service,
        /// which only the Apa entry registers. The reply is handed on as raw text by
        /// dynamicData_GetAPA_Ok.
        /// </summary>
        public void getAPA(ProviderType providerType,string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.Metadata];
            Uri uri = createURI_APA(dcs.Url,dcs.Name, string.Format(dcs.Parameters, "YOUR_APA_SESSION_KEY", region));
            dynamicData.EnqueueRequest(new DynamicDataRequest(uri,
                new RoutedEventHandler(dynamicData_GetAPA_Ok),
                new RoutedEventHandler(dynamicData_GetAPA_Error),
                new RoutedEventHandler(dynamicData_NoConection),"",providerType));
        }
        #endregion
        #region HKS
        /// <summary>
        /// This is used by bootstraping method
        /// </summary>
        public void getHKS(ProviderType providerType)
        {

            // Only the DataProvider entry registers StartHeaderInfo, so providerType must be that
            // type. The reply is parsed into an HKSResul and raised through GetHKS_Ok.
            DataCallService dcs = dic[providerType][APIServicesType.StartHeaderInfo];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters,API_VERSION, cValue_XML));
            dynamicData.EnqueueRequest( 
                    new DynamicDataRequest(uri,
                        new RoutedEventHandler(dynamicData_HKS_Ok),
                        new RoutedEventHandler(dynamicData_HKS_Error),
                        new RoutedEventHandler(dynamicData_NoConection),"",providerType)
                    );
        }
        #endregion

        #region Login
        /// <summary>
        /// Check if we are loggedin, if it's user logged in, return a user-id or return empty response.
        /// </summary>
        public void isloggedin(ProviderType providerType, string hks)
        {
            // The HKS value fills {2} of the IsLoggedIn template; the result arrives through
            // IsLoggedIn_Ok or IsLoggedIn_Error.
            DataCallService dcs = dic[providerType][APIServicesType.IsLoggedIn];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, hks));
            dynamicData.EnqueueRequest(
                    new DynamicDataRequest(uri,
                        new RoutedEventHandler(dynamicData_IsLoggedIn_Ok),
                        new RoutedEventHandler(dynamicData_IsLoggedIn_Error),
                        new RoutedEventHandler(dynamicData_NoConection),"",providerType)
                    );
        }

        /// <summary>
        /// This service should be used when you want to log in a user using her username and password
        /// </summary>
        public void login(ProviderType providerType, string username, string password, string hks)
        {
            // HKS travels in the query built by createURILogin, while the credentials are
            // serialized into the POST body handed to DynamicDataRequest.
            DataCallService dcs = dic[providerType][APIServicesType.Login];
            RequestParameterCollection requestParameters = new RequestParameterCollection();
            requestParameters.Add("HKS", hks);
            // The credentials go in the form body of a POST, never in the address.
            RequestParameterCollection credentials = new RequestParameterCollection();
            credentials.Add("username", username);
            credentials.Add("password", password);
            string parameters = string.Format(dcs.Parameters,API_VERSION, cValue_XML);
            Uri uri = createURILogin(dcs.Url, dcs.Name, parameters, requestParameters);

            dynamicData.EnqueueRequest(
                    new DynamicDataRequest(uri,
                        new RoutedEventHandler(dynamicData_Login_Ok),
                        new RoutedEventHandler(dynamicData_Login_Error),
                        new RoutedEventHandler(dynamicData_NoConection),"",providerType, Serialize(credentials), HttpMethod.Post)
                    );
        }
        #endregion
        /// <summary>
        /// Posts user_session in the body, while the query carries user_id, HKS and region. Both
        /// callbacks for this request do nothing, so no event reports its outcome.
        /// </summary>
        public void PushSession(ProviderType providerType, string userId, string userSession, string hks, string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PushSession];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, userId, hks, region));
            dynamicData.EnqueueRequest(
                    new DynamicDataRequest(uri,
                        new RoutedEventHandler(dynamicData_PushSession_Ok),
                        new RoutedEventHandler(dynamicData_PushSession_Error),
                        new RoutedEventHandler(dynamicData_NoConection), "", providerType, "user_session=" + userSession, HttpMethod.Post)
                    );
        }

        #region PlayerEST
        /// <summary>
        /// First step of the download chain. It calls download/getmedia with preview fixed at 0 and
        /// stores every argument in a string dictionary as ExtraData.
        /// dynamicData_PlayerEstDownloadMedia_Ok uses that dictionary to rebuild the same call for
        /// player/getmedia. Data is null here, so this request's provider type reads as Unknown.
        /// </summary>
        public void PlayerEST_DownloadGetMedia_WithData(ProviderType providerType, string identifier, string user_id,string user_hash, string hks,
            string group_id, string content_id, string preferred_dubsub_option, string quality, string user_token, string stream_format, string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_DownloadGetMedia];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_id, hks, DeviceId, group_id, content_id, quality, 0, preferred_dubsub_option, user_token, stream_format,region));
            // These keys must match the TryGetValue lookups in the two chain callbacks; a missing
            // key gives null for that argument there.
            Dictionary<string, string> dicExtraData = new Dictionary<string, string>() { 
            {"identifier",identifier},{"user_id",user_id},{"user_hash",user_hash},{"hks",hks},{"group_id",group_id},{"content_id",content_id},{"preferred_dubsub_option",preferred_dubsub_option},
            {"quality",quality},{"stream_format",stream_format},{"user_token",user_token},{"region",region}};
            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstDownloadMedia_Ok), new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error), new RoutedEventHandler(dynamicData_NoConection),identifier,null,dicExtraData));
        }

        /// <summary>
        /// Second step of the download chain, called from dynamicData_PlayerEstDownloadMedia_Ok.
        /// data holds the DownloadMediaResponse and extraData the argument dictionary. Both ride on
        /// the request to dynamicData_PlayerEstGetMediaStart_Ok.
        /// </summary>
        public void PlayerEST_PlayerGetMedia(ProviderType providerType, string identifier, string user_id, string user_hash, string hks, string group_id, string content_id, string preferred_dubsub_option,
            string quality, string stream_format,string user_token, object data, object extraData, string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_PlayerGetMedia];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_id, hks, DeviceId, group_id, content_id, quality, 0, preferred_dubsub_option, user_hash,stream_format, user_token,region));

            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstGetMediaStart_Ok), new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error),new RoutedEventHandler(dynamicData_NoConection),identifier,data,extraData));
        }

        /// <summary>
        /// Plain player/getmedia request outside the download chain. user_token is left empty and
        /// preview is 0. The provider type is stored as Data, so dynamicData_PlayerEstGetMedia_Ok
        /// parses the reply with that type.
        /// </summary>
        public void PlayerEST_PlayerGetMedia(ProviderType providerType, string identifier, string user_id, string user_hash, string hks, string group_id, string content_id, string preferred_dubsub_option,
            string quality, string stream_format,string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_PlayerGetMedia];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_id, hks, DeviceId, group_id, content_id, quality, 0, preferred_dubsub_option, user_hash, stream_format, string.Empty, region));

            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Ok), new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error),new RoutedEventHandler(dynamicData_NoConection),identifier,providerType));
        }   

        /// <summary>
        /// Fetches a licence on its own; the reply is raised as a PlayerMediaLicenser through
        /// PlayerEstGetLicenser_Ok.
        /// </summary>
        public void PlayerEST_DownloadGetLicense(ProviderType providerType, string identifier, string user_id,string user_hash, string hks, string group_id, string content_id, string preferred_dubsub_option, string quality, string download_id, string stream_type,string user_token, string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_DownloadGetLicense];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_id, hks, DeviceId, group_id, content_id, quality, 0, preferred_dubsub_option, download_id, stream_type,user_token,region));
            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstGetLicenser_Ok), new RoutedEventHandler(dynamicData_PlayerEstGetLicenser_Error),new RoutedEventHandler(dynamicData_NoConection),identifier,providerType));
        }
        /// <summary>
        /// Third step of the download chain. The PlayerMedia built from player/getmedia is passed
        /// as Data so dynamicData_PlayerEstGetLicenserWithData_Ok can attach the licence to it.
        /// </summary>
        public void PlayerEST_DownloadGetLicense_WithData(ProviderType providerType, string identifier, string user_id, string user_hash, string hks, string group_id, string content_id, string preferred_dubsub_option, string quality, string download_id, string stream_type, string user_token, string region, object data)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_DownloadGetLicense];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_id, hks, DeviceId, group_id, content_id, quality, 0, preferred_dubsub_option, download_id, stream_type, user_token,region));
            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstGetLicenserWithData_Ok), new RoutedEventHandler(dynamicData_PlayerEstGetLicenser_Error), new RoutedEventHandler(dynamicData_NoConection),identifier,data,null));
        }

        /// <summary>
        /// Fills the format, user_id and user_hash fields of the get_queue template; the reply
        /// becomes a PlayerEstGetMediaEnabledResul.
        /// </summary>
        public void PlayerEST_GetQueue(ProviderType providerType,string user_id,string user_hash,string region)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_GetQueue];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_id,user_hash,region));

            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstGetMediaEnabled_Ok), new RoutedEventHandler(dynamicData_PlayerEstGetMediaEnabled_Error),new RoutedEventHandler(dynamicData_NoConection),"",providerType));

        }

        /// <summary>
        /// Arguments line up with the remove_queue template as {2} user_hash, {3} group_id, {4}
        /// content_id, {5} quality and {6} user_id.
        /// </summary>
        public void PlayerEST_RemoveQueue(ProviderType providerType, string user_hash, string group_id, string content_id, string quality,string userId)
        {
            DataCallService dcs = dic[providerType][APIServicesType.PlayerEST_RemoveQueue];
            Uri uri = createURI(dcs.Url, dcs.Name, string.Format(dcs.Parameters, API_VERSION, cValue_XML, user_hash, group_id, content_id, quality, userId));

            dynamicData.EnqueueRequest(new DynamicDataRequest(uri, new RoutedEventHandler(dynamicData_PlayerEstRemoveMediaEnabled_Ok), new RoutedEventHandler(dynamicData_PlayerEstRemoveMediaEnabled_Error),new RoutedEventHandler(dynamicData_NoConection),"",providerType));
        }
        #endregion

        #region Track
        /// <summary>
        /// Stores the three identifiers in instance fields, replacing any earlier values; nothing
        /// is sent.
        /// </summary>
        public void trackInit(string group_id, string content_id, string purchase_id)
        {
            this.group_id = group_id;
            this.content_id = content_id;
            this.purchase_id = purchase_id;
            return;
        }
        /// <summary>
        /// Appends device_id, offer_id and purchase_id to the URL without escaping them, then sends
        /// it through track(url).
        /// </summary>
        public void track(string url,string deviceID, string offer_id, string purchase_id )
        {
            track(url + string.Format("&device_id={0}&offer_id={1}&purchase_id={2}", deviceID, offer_id, purchase_id));
        }
        #region Track finish
        /// <summary>
        /// Send a track for segment to the Track server
        /// </summary>
        /// <param name="url">The URL where the track is going to be send to the server</param>

        public void track(string url, double timecode)
        {
            
            // The timecode is rounded up to a whole number, so 12.3 is sent as timecode=13 and
            // 12.0 as timecode=12.
            track(url + string.Format(cParam_TimeCode, Math.Ceiling(timecode)));
        }
        #endregion

        /// <summary>
        /// Send a track for segment to the Track server when are playing a offered content
        /// </summary>
        /// <param name="url">The URL where the track is going to be send to the server</param>

        public void track(string url)
        {
            // Uses the four-argument request, so no identifier or provider type is passed with it.
            dynamicData.EnqueueRequest(new DynamicDataRequest(new Uri(addExtraParamTrack(url)),
                new RoutedEventHandler(dynamicData_Track_Ok),
                new RoutedEventHandler(dynamicData_Track_Error),
                new RoutedEventHandler(dynamicData_NoConection)));
        }
        /// <summary>
        /// Send a track for segment to the Track server when are playing a specific content.
        /// </summary>
        /// <param name="url">The URL where the track is going to be send to the server</param>
        public void track(ProviderType providerType,string url)
        {
            // Same as track(url), but stores the provider type so TrackResul is built with it.
            dynamicData.EnqueueRequest(new DynamicDataRequest(new Uri(addExtraParamTrack(url)),
                new RoutedEventHandler(dynamicData_Track_Ok),
                new RoutedEventHandler(dynamicData_Track_Error),
                new RoutedEventHandler(dynamicData_NoConection),"",providerType));
        }
        #endregion

        #region Dynamic Request
        /// <summary>
        /// Shared by all requests that pass it. The message comes from the shared dynamicData and
        /// the identifier from the failed request. The cast assumes the sender is a
        /// DynamicDataRequest.
        /// </summary>
        void dynamicData_NoConection(object sender, RoutedEventArgs e)
        {
            DataProviderException dpe = new DataProviderException(dynamicData.ErrorMessage);
            dpe.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (NoConection != null)                           
            NoConection(sender, new PlayerRoutedEventArgs(dpe));
        }

        /// <summary>
        /// The Ok callbacks follow one pattern. They parse dynamicData.Document.Root into a typed
        /// result and raise the Ok event. The result type's own exception becomes the Error event,
        /// tagged with the request's Identifier. Other exception types are not caught.
        /// </summary>
        void dynamicData_IsLoggedIn_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsLoggedIn_Ok != null)
                    IsLoggedIn_Ok(sender, new IsLoggedInRoutedEventArgs(new IsLoggedInResul(getProviderTypeDataRequest(sender), dynamicData.Document.Root)));
            }
            catch (IsLoggedInResulException lre)
            {
                lre.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (IsLoggedIn_Error != null)
                    IsLoggedIn_Error(sender, new IsLoggedInRoutedEventArgs(lre));
            }
        }

        /// <summary>
        /// Failure to get a reply: the exception is built from dynamicData.ErrorMessage rather than
        /// from a parsed reply.
        /// </summary>
        void dynamicData_IsLoggedIn_Error(object sender, RoutedEventArgs e)
        {
            IsLoggedInResulException ie = new IsLoggedInResulException(dynamicData.ErrorMessage);
            ie.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (IsLoggedIn_Error != null)
                IsLoggedIn_Error(sender, new IsLoggedInRoutedEventArgs(ie));
        }

        /// <summary>
        /// The APA reply is not parsed here; the raw response text goes to subscribers. Any
        /// exception, including one thrown by a GetAPA_Ok subscriber, becomes GetAPA_Error with
        /// empty arguments.
        /// </summary>
        void dynamicData_GetAPA_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GetAPA_Ok != null)
                    GetAPA_Ok(sender, new APARoutedEventArgs(dynamicData.ResponseString));
            }
            catch (Exception)
            {
                if (GetAPA_Error != null)                             
                {
                    GetAPA_Error(sender, new APARoutedEventArgs());
                }
            }
        }


        void dynamicData_GetAPA_Error(object sender, RoutedEventArgs e)
        {

            if (GetAPA_Error != null)
            {
                GetAPA_Error(sender, new APARoutedEventArgs());
            }
        }
        /// <summary>
        /// Parses the startheaderinfo reply into an HKSResul with the provider type taken from the
        /// request.
        /// </summary>
        void dynamicData_HKS_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                if (GetHKS_Ok != null)
                    GetHKS_Ok(sender, new HKSRoutedEventArgs(new HKSResul(getProviderTypeDataRequest(sender),dynamicData.Document.Root)));
            }
            catch (HKSResulException hre)
            {
                hre.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (GetHKS_Error != null)
                    GetHKS_Error(sender, new HKSRoutedEventArgs(hre));
            }
        }

        void dynamicData_HKS_Error(object sender, RoutedEventArgs e)
        {
            HKSResulException hre = new HKSResulException(dynamicData.ErrorMessage);
            hre.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (GetHKS_Error != null)
                GetHKS_Error(sender, new HKSRoutedEventArgs(hre));
        }

        /// <summary>
        /// A reply that LoginResul rejects is reported through UserPasswordInvalid. Failures to get
        /// any reply go to Login_Error.
        /// </summary>
        public void dynamicData_Login_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                LoginResul loginResul = new LoginResul(getProviderTypeDataRequest(sender), dynamicData.Document.Root);

                if (Login_Ok != null)
                    Login_Ok(sender, new LoginRoutedEventArgs(loginResul));
            }
            catch (LoginResulException lre)
            {
                lre.Identifier = ((DynamicDataRequest)sender).Identifier;
                if(UserPasswordInvalid != null)
                    UserPasswordInvalid(sender, new UserPasswordInvalidRoutedEventArgs(lre));
            }
        }

        void dynamicData_Login_Error(object sender, RoutedEventArgs e)
        {
            LoginResulException le = new LoginResulException(dynamicData.ErrorMessage);
            le.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (Login_Error != null)
                Login_Error(sender, new LoginRoutedEventArgs(le));
        }

        public void dynamicData_PushSession_Ok(object sender, RoutedEventArgs e)
        {
            // nothing to do here..
        }

        public void dynamicData_PushSession_Error(object sender, RoutedEventArgs e)
        {
            //could not log in session. nothing to do
        }

        #region Track
        /// <summary>
        /// Parses the track reply into a TrackResul, using whatever provider type the request holds
        /// as Data.
        /// </summary>
        void dynamicData_Track_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Track_Ok != null)
                    Track_Ok(sender, new TrackRoutedEventArgs(new TrackResul(getProviderTypeDataRequest(sender),dynamicData.Document.Root)));
            }
            catch (TrackResulException lre)
            {
                lre.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (Track_Error != null)
                    Track_Error(sender, new TrackRoutedEventArgs(lre));
            }
        }

        void dynamicData_Track_Error(object sender, RoutedEventArgs e)
        {
            TrackResulException le = new TrackResulException(dynamicData.ErrorMessage);
            le.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (Track_Error != null)
                Track_Error(sender, new TrackRoutedEventArgs(le));
        }
        #endregion

        #region Player EST

        #region Get Media enabled
        /// <summary>
        /// Parses the get_queue reply.
        /// </summary>
        void dynamicData_PlayerEstGetMediaEnabled_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PlayerEstGetMediaEnabled_Ok != null)
                    PlayerEstGetMediaEnabled_Ok(sender, new PlayerEstGetMediaEnabledRoutedEventArgs(new PlayerEstGetMediaEnabledResul(getProviderTypeDataRequest(sender), dynamicData.Document.Root)));
            }
            catch (PlayerEstGetMediaEnabledResulException pge)
            {
                pge.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (PlayerEstGetMediaEnabled_Error != null)
                    PlayerEstGetMediaEnabled_Error(sender, new PlayerEstGetMediaEnabledRoutedEventArgs(pge));
            }
        }

        void dynamicData_PlayerEstGetMediaEnabled_Error(object sender, RoutedEventArgs e)
        {
            PlayerEstGetMediaEnabledResulException le = new PlayerEstGetMediaEnabledResulException(dynamicData.ErrorMessage);
            le.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (PlayerEstGetMediaEnabled_Error != null)
                PlayerEstGetMediaEnabled_Error(sender, new PlayerEstGetMediaEnabledRoutedEventArgs(le));
        }
        #endregion
        #region Remove Media Queue
        /// <summary>
        /// Parses the remove_queue reply. The events are declared as RoutedEventHandler, so
        /// subscribers receive the typed arguments as RoutedEventArgs.
        /// </summary>
        void dynamicData_PlayerEstRemoveMediaEnabled_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PlayerEstRemoveMediaEnabled_Ok != null)
                    PlayerEstRemoveMediaEnabled_Ok(sender, new PlayerEstRemoveMediaEnabledRoutedEventArgs(new PlayerEstRemoveMediaEnabledResul(getProviderTypeDataRequest(sender), dynamicData.Document.Root)));
            }
            catch (PlayerEstRemoveMediaEnabledResulException pge)
            {
                pge.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (PlayerEstRemoveMediaEnabled_Error != null)
                    PlayerEstRemoveMediaEnabled_Error(sender, new PlayerEstRemoveMediaEnabledRoutedEventArgs(pge));
            }
        }

        void dynamicData_PlayerEstRemoveMediaEnabled_Error(object sender, RoutedEventArgs e)
        {
            PlayerEstRemoveMediaEnabledResulException le = new PlayerEstRemoveMediaEnabledResulException(dynamicData.ErrorMessage);
            le.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (PlayerEstRemoveMediaEnabled_Error != null)
                PlayerEstRemoveMediaEnabled_Error(sender, new PlayerEstRemoveMediaEnabledRoutedEventArgs(le));
        }
        #endregion
        #region Get Media
        /// <summary>
        /// Error callback for the getmedia requests and the download steps; it carries only
        /// dynamicData.ErrorMessage.
        /// </summary>
        void dynamicData_PlayerEstGetMedia_Error(object sender, RoutedEventArgs e)
        {
            DataProviderException dpe = new DataProviderException(dynamicData.ErrorMessage);
            dpe.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (PlayerEstGetMedia_Error != null)
                PlayerEstGetMedia_Error(sender, new PlayerRoutedEventArgs(dpe));
        }

        /// <summary>
        /// Reports a reply that arrived but whose status is not 200 or that holds an errors block.
        /// It uses the code and message from that block.
        /// </summary>
        void dynamicData_PlayerEstGetMediaBackEnd_Error(object sender, DownloadMediaResponse downloadMediaResponse)
        {
            // A failed status may come with no errors block.
            DataProviderException dpe = new DataProviderException(downloadMediaResponse.Errors?.Code, downloadMediaResponse.Errors?.Message);
            dpe.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (PlayerEstGetMedia_Error != null)
                PlayerEstGetMedia_Error(sender, new PlayerRoutedEventArgs(dpe));
        }

        /// <summary>
        /// Unlike the getmedia error, this callback passes dynamicData.ErrorCode as well as the
        /// message.
        /// </summary>
        void dynamicData_PlayerEstGetLicenser_Error(object sender, RoutedEventArgs e)
        {
            DataProviderException dpe = new DataProviderException(dynamicData.ErrorCode, dynamicData.ErrorMessage);
            dpe.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (PlayerEstGetLicenser_Error != null)
                PlayerEstGetLicenser_Error(sender, new PlayerRoutedEventArgs(dpe));
        }

        // Requested as a part of the free preview download method
        // the call to the download license service is made inside
        void dynamicData_PlayerEstDownloadMedia_Ok(object sender, RoutedEventArgs e)
        {
            // Removing a delegate that was never added to an event has no effect in C#, so these
            // lines change nothing when the handlers are not attached.
            dynamicData.DataLoadedOk -= new RoutedEventHandler(dynamicData_PlayerEstDownloadMedia_Ok);
            dynamicData.DataLoadedError -= new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error);
            // The download/getmedia reply is parsed first so its status and errors can decide
            // whether the chain goes on.
            DownloadMediaResponse downloadMediaResponse = new DownloadMediaResponse(dynamicData.Document.Root);

            DynamicDataRequest request = (DynamicDataRequest)sender;
            // Only a status of exactly 200 with no errors block continues to player/getmedia.
            // Anything else ends the chain with PlayerEstGetMedia_Error.
            if (downloadMediaResponse.Status == "200" && downloadMediaResponse.Errors == null)
            {
                object extraData = request.ExtraData;
                // The cast assumes the dictionary stored by PlayerEST_DownloadGetMedia_WithData;
                // TryGetValue leaves any missing key as null.
                Dictionary<string, string> dicExtraData = (Dictionary<string, string>)request.ExtraData;

                string identifier, user_id,user_hash, hks, group_id, content_id, preferred_dubsub_option,quality,stream_format,user_token,region;
                dicExtraData.TryGetValue("identifier", out identifier);
                dicExtraData.TryGetValue("user_id", out user_id);
                dicExtraData.TryGetValue("user_hash", out user_hash);
                dicExtraData.TryGetValue("hks", out hks);
                dicExtraData.TryGetValue("group_id", out group_id);
                dicExtraData.TryGetValue("content_id", out content_id);
                dicExtraData.TryGetValue("preferred_dubsub_option", out preferred_dubsub_option);
                dicExtraData.TryGetValue("quality", out quality);
                dicExtraData.TryGetValue("stream_format", out stream_format);
                dicExtraData.TryGetValue("user_token", out user_token);
                dicExtraData.TryGetValue("region", out region);
                // The same dictionary is passed on as extraData and the parsed download reply as
                // data, so the next callback has both.
                PlayerEST_PlayerGetMedia(ProviderType.MicroFwk,identifier, user_id, user_hash, hks, group_id, content_id, preferred_dubsub_option,quality, stream_format,user_token, downloadMediaResponse, extraData,region);
            }
            else
            {
                dynamicData_PlayerEstGetMediaBackEnd_Error(sender, downloadMediaResponse);
            }
        }


        void dynamicData_PlayerEstGetMedia_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                dynamicData.DataLoadedOk -= new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Ok);
                dynamicData.DataLoadedError -= new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error);

                DynamicDataRequest ddr = (DynamicDataRequest)sender;
                PlayerMediaLicenser playerMediaLicenser = ddr.ExtraData as PlayerMediaLicenser;

                // A plain player/getmedia request holds its provider type in Data, not a download response.
                DownloadMediaResponse downloadMediaResponse = ddr.Data as DownloadMediaResponse;

                // Built from the player/getmedia reply with the provider type stored on this
                // request. FillData runs only after DownloadResponse has been set.
                PlayerMedia playerMedia = new PlayerMedia(getProviderTypeDataRequest(sender), dynamicData.Document.Root);

                playerMedia.DownloadResponse = downloadMediaResponse;
                playerMedia.FillData();

                // PlayerMedia is passed as the sender with null arguments, so subscribers read the
                // result from the sender.
                if (PlayerEstGetMedia_Ok != null)
                    PlayerEstGetMedia_Ok(playerMedia,null);
            }
            catch (PlayerMedia.PlayerMediaException pe)
            {
                pe.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (PlayerEstGetMedia_Error != null)
                    PlayerEstGetMedia_Error(sender, new PlayerRoutedEventArgs(pe));
            }
        }

        void dynamicData_PlayerEstGetMediaStart_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                dynamicData.DataLoadedOk -= new RoutedEventHandler(dynamicData_PlayerEstGetMediaStart_Ok);
                dynamicData.DataLoadedError -= new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error);

                DynamicDataRequest ddr = (DynamicDataRequest)sender;

                // Data holds the DownloadMediaResponse from step one, whose status is checked
                // again before the licence is requested.
                DownloadMediaResponse downloadMediaResponse = (DownloadMediaResponse)ddr.Data;

                if (downloadMediaResponse.Status == "200" && downloadMediaResponse.Errors == null)
                {
                    Dictionary<string, string> dicExtraData = (Dictionary<string, string>)ddr.ExtraData;

                    string identifier, user_id,user_hash ,hks, group_id, content_id, preferred_dubsub_option,quality,stream_format,user_token,region;
                    dicExtraData.TryGetValue("identifier", out identifier);
                    dicExtraData.TryGetValue("user_id", out user_id);
                    dicExtraData.TryGetValue("user_hash", out user_hash);
                    dicExtraData.TryGetValue("hks", out hks);
                    dicExtraData.TryGetValue("group_id", out group_id);
                    dicExtraData.TryGetValue("content_id", out content_id);
                    dicExtraData.TryGetValue("preferred_dubsub_option", out preferred_dubsub_option);
                    dicExtraData.TryGetValue("quality", out quality);
                    dicExtraData.TryGetValue("stream_format", out stream_format);
                    dicExtraData.TryGetValue("user_token", out user_token);
                    dicExtraData.TryGetValue("region", out region);
                    // The player/getmedia reply is parsed now, but FillData waits until the
                    // licence reply has been attached.
                    PlayerMedia playerMedia = new PlayerMedia(getProviderTypeDataRequest(sender), dynamicData.Document.Root);
                    playerMedia.DownloadResponse = downloadMediaResponse;
                    // download_id is sent empty, and stream_format fills the stream_type field.
                    PlayerEST_DownloadGetLicense_WithData(ProviderType.MicroFwk, identifier, user_id, user_hash, hks, group_id, content_id, preferred_dubsub_option, quality, "", stream_format, user_token, region, playerMedia);
                }
                else
                {
                    dynamicData_PlayerEstGetMediaBackEnd_Error(sender, downloadMediaResponse);
                }
            }
            catch (PlayerMedia.PlayerMediaException pe)
            {
                pe.Identifier = ((DynamicDataRequest)sender).Identifier;
                if (PlayerEstGetMedia_Error != null)
                    PlayerEstGetMedia_Error(sender, new PlayerRoutedEventArgs(pe));
            }
        }

        void dynamicData_PlayerEstGetLicenser_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                dynamicData.DataLoadedOk -= new RoutedEventHandler(dynamicData_PlayerEstGetLicenser_Ok);
                dynamicData.DataLoadedError -= new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error);

                // The PlayerMediaLicenser is passed as the sender with empty RoutedEventArgs.
                if (PlayerEstGetLicenser_Ok != null)
                    PlayerEstGetLicenser_Ok(new PlayerMediaLicenser(getProviderTypeDataRequest(sender), dynamicData.Document.Root), new RoutedEventArgs());
            }
            catch (PlayerMedia.PlayerMediaException pe)
            {
                pe.Identifier = ((DynamicDataRequest)sender).Identifier;
                // This error event uses the DataProvider as sender, not the request.
                if (PlayerEstGetLicenser_Error != null)
                    PlayerEstGetLicenser_Error(this, new PlayerRoutedEventArgs(pe));
            }
        }

        void dynamicData_PlayerEstGetMediaStart_Error(object sender, RoutedEventArgs e)
        {
            DataProviderException dpe = new DataProviderException(dynamicData.ErrorMessage);
            dpe.Identifier = ((DynamicDataRequest)sender).Identifier;
            if (PlayerEstGetMedia_Error != null)
                PlayerEstGetMedia_Error(sender, new PlayerRoutedEventArgs(dpe));
        }

        void dynamicData_PlayerEstGetLicenserWithData_Ok(object sender, RoutedEventArgs e)
        {
            try
            {
                dynamicData.DataLoadedOk -= new RoutedEventHandler(dynamicData_PlayerEstGetLicenserWithData_Ok);
                dynamicData.DataLoadedError -= new RoutedEventHandler(dynamicData_PlayerEstGetMedia_Error);

                DynamicDataRequest ddr = (DynamicDataRequest)sender;
                // Data holds the PlayerMedia created in dynamicData_PlayerEstGetMediaStart_Ok. The
                // licence response is copied into it, and FillData runs once both responses are
                // present.
                PlayerMedia playerMedia = (PlayerMedia)ddr.Data;

                PlayerMediaLicenser playerMediaLicenser = new PlayerMediaLicenser(getProviderTypeDataRequest(sender), dynamicData.Document.Root);
                playerMedia.LicenserResponse = playerMediaLicenser.Response;
                playerMedia.FillData();

                // The chain ends by raising PlayerEstGetMedia_Ok, the same event as a plain
                // getmedia request.
                if (PlayerEstGetMedia_Ok != null)
                    PlayerEstGetMedia_Ok(playerMedia,null);
            }
            catch (PlayerMedia.PlayerMediaException pe)
            {
                pe.Identifier = ((DynamicDataRequest)sender).Identifier;
                // Parsing failures at this last step go to PlayerEstGetLicenser_Error, not to
                // PlayerEstGetMedia_Error.
                if (PlayerEstGetLicenser_Error != null)
                    PlayerEstGetLicenser_Error(this, new PlayerRoutedEventArgs(pe));
            }
        }
        #endregion
        #endregion
        #endregion

        #region Subtitles
        /// <summary>
        /// Requests a subtitle file by its full URL, with no no-connection callback. The identifier
        /// is videoKey-lngId, for example v1-es. Data keeps lngId for the success callback.
        /// </summary>
        public void getSubtitle(string subUrl, string lngId, string videoKey)
        {
            Uri uri = new Uri(subUrl);

            dynamicData.EnqueueRequest(new DynamicDataRequest(uri,
                new RoutedEventHandler(dynamicData_SubtitlesSuccess),
                new RoutedEventHandler(dynamicData_SubtitlesFail),
                null, videoKey + "-" + lngId, lngId));
        }

        private void dynamicData_SubtitlesSuccess(object sender, RoutedEventArgs e)
        {
            string sub = dynamicData.ResponseString;

            DynamicDataRequest ddr = (DynamicDataRequest)sender;

            PlayerOOB.Data.Parser.Entities.SubParser parser = new PlayerOOB.Data.Parser.Entities.SubParser();
            // The format is guessed from the URL path before the try block, so an exception from
            // this guess is not turned into SubtitlesError.
            var fileFormat = parser.GetMostLikelyFormat(ddr.Url.AbsolutePath);

            try
            {
                // The first argument is the language id from Data. The body is re-encoded as UTF-8
                // and parsed in the guessed format.
                PlayerOOB.Data.Parser.Entities.Subtitle subtitle = new PlayerOOB.Data.Parser.Entities.Subtitle(
                    ddr.Data.ToString(),
                    parser.ParseStream(GenerateStreamFromString(dynamicData.ResponseString), System.Text.Encoding.UTF8, fileFormat),
                    false);

                if (SubtitlesSuccess != null)
                    SubtitlesSuccess(sender, new PlayerOOB.Data.Types.SubtitlesRoutedEventArgs(subtitle));
            }
            catch (Exception)
            {
                // Any failure in parsing or in a SubtitlesSuccess subscriber is reported as
                // SubtitlesError with empty arguments.
                if (SubtitlesError != null)
                    SubtitlesError(sender, new PlayerOOB.Data.Types.SubtitlesRoutedEventArgs());
            }
        }

        /// <summary>
        /// Failure to fetch the subtitle file; no error text is passed on.
        /// </summary>
        private void dynamicData_SubtitlesFail(object sender, RoutedEventArgs e)
        {
            if (SubtitlesError != null)
                SubtitlesError(sender, new PlayerOOB.Data.Types.SubtitlesRoutedEventArgs());
        }
        #endregion

        /// <summary>
        /// Null input gives an empty stream instead of an exception; the stream is not closed here.
        /// </summary>
        private Stream GenerateStreamFromString(string s)
        {
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(s ?? ""));
        }

        /// <summary>
        /// The single DynamicData instance shared by every request. Callbacks read its Document,
        /// ResponseString, ErrorCode and ErrorMessage, so they rely on those values reflecting the
        /// request that triggered them.
        /// </summary>
        DynamicData dynamicData;

        ContentData PlayerContentData;
        
        /// <summary>
        /// Maps provider type to service type to DataCallService. It is filled only by the first
        /// constructor and read by every request method. It is initialised at declaration so it
        /// exists before the constructor body adds to it.
        /// </summary>
        private Dictionary<ProviderType, Dictionary<APIServicesType, DataCallService>> dic = new Dictionary<ProviderType, Dictionary<APIServicesType, DataCallService>>();
    }
}
