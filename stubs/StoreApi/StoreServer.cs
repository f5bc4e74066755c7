// Stand-in for the store's servers: the data-provider host (startheaderinfo), the micro-framework API
// host (APA document, sign-in, session, download queue, media and licence data, tracking), the media
// host (Smooth Streaming manifests and fragments, subtitles) and the PlayReady licence server, which
// always refuses. It is also an HTTP proxy: the client keeps the store's addresses, its proxy setting
// sends them here in absolute form, and each request is routed by host and path.
// Nothing is bought unless a test's own in-process call (MarkPurchase) says so.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

namespace PlayerOOB.StoreApi
{
    /// <summary>
    /// One queued download of an account (data file queue.json).
    /// </summary>
    public sealed class QueueEntry
    {
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string ContentId { get; set; }
        public string Dubsub { get; set; }
        public string Quality { get; set; }
        public string Img { get; set; }
    }

    public sealed class StoreServer : IDisposable
    {
        public const string DataProviderHost = "start-web.videoportal.example";
        public const string MicroFwkHost = "mfwkweb-api.videoportal.example";
        public const string MediaHost = "media.videoportal.example";
        public const string LicenceHost = "playready.videoportal.example";
        public const string LicenceUrl = "http://" + LicenceHost + "/rightsmanager.asmx";
        private const string WebUrl = "http://www.videoportal.example/vod/";
        private const string Key = "KEY_PLACEHOLDER";
        private const int ChunkCount = 10;

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
            ReadCommentHandling = JsonCommentHandling.Skip,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        private static readonly Regex MediaPath = new Regex(@"^/vod/(\w+)/\w+\.ism/(?:Manifest|QualityLevels\((\d+)\)/Fragments\((video|audio)=\d+\))$");

        private readonly object _lock = new object();
        private readonly string _dataDir = Path.Combine(Path.GetDirectoryName(typeof(StoreServer).Assembly.Location), "Data");
        private readonly TextWriter _log;
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly Dictionary<(string, string), Purchase> _purchases = new Dictionary<(string, string), Purchase>();
        private readonly Dictionary<(string, string), string> _licenceRefusals = new Dictionary<(string, string), string>();
        private readonly List<string> _trackingHits = new List<string>();
        private List<QueueEntry> _queue;
        private WebApplication _app;

        private StoreServer(TextWriter log)
        {
            _log = log;
            ResetQueue();
        }

        /// <summary>
        /// Starts the server on 127.0.0.1 (port 0 picks a free port; see Port). log, when given, gets one line per request.
        /// </summary>
        public static StoreServer Start(int port, TextWriter log = null)
        {
            StoreServer server = new StoreServer(log);
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            server._app = builder.Build();
            server._app.Run(server.Handle);
            server._app.StartAsync().GetAwaiter().GetResult();
            server.Port = new Uri(server._app.Urls.First()).Port;
            return server;
        }

        public int Port { get; private set; }

        /// <summary>
        /// The address to use as HTTP proxy (http_proxy, WebRequest.DefaultWebProxy).
        /// </summary>
        public Uri ProxyAddress
        {
            get { return new Uri("http://127.0.0.1:" + Port + "/"); }
        }

        /// <summary>
        /// Billing: the account userId has bought the catalogue group groupId.
        /// </summary>
        public void MarkPurchase(string userId, string groupId)
        {
            lock (_lock)
            {
                _purchases[(userId, groupId)] = new Purchase { Id = (_purchases.Count + 1).ToString(), DownloadId = Guid.NewGuid().ToString(), Date = DateTime.Now };
            }
        }

        /// <summary>
        /// download/getlicense answers errorCode (e.g. attach_error_accountattachraiselimit) for this account and group.
        /// </summary>
        public void RefuseLicence(string userId, string groupId, string errorCode)
        {
            lock (_lock)
            {
                _licenceRefusals[(userId, groupId)] = errorCode;
            }
        }

        /// <summary>
        /// Queues one more download, as the store's page does when the user asks for one.
        /// </summary>
        public void Enqueue(QueueEntry entry)
        {
            lock (_lock)
            {
                _queue.Add(entry);
            }
        }

        /// <summary>
        /// A slow network: each media fragment is answered this much later.
        /// </summary>
        public TimeSpan MediaDelay { get; set; }

        /// <summary>
        /// While true, the media host answers manifests and fragments with 503 (service unavailable).
        /// </summary>
        public bool MediaFails { get; set; }

        /// <summary>
        /// Puts the download queue back as the data file has it.
        /// </summary>
        public void ResetQueue()
        {
            List<QueueEntry> queue = Load<List<QueueEntry>>("queue.json");
            lock (_lock)
            {
                _queue = queue;
            }
        }

        public IReadOnlyList<QueueEntry> GetQueue(string userId)
        {
            lock (_lock)
            {
                return _queue.Where(e => e.UserId == userId).ToList();
            }
        }

        /// <summary>
        /// The tracking requests received (path and query), in order.
        /// </summary>
        public IReadOnlyList<string> TrackingHits
        {
            get { lock (_lock) { return _trackingHits.ToList(); } }
        }

        /// <summary>
        /// Blocks until the process is asked to stop (Ctrl+C, SIGTERM).
        /// </summary>
        internal void WaitForShutdown()
        {
            _app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        public void Stop()
        {
            if (_app != null)
            {
                _app.StopAsync().GetAwaiter().GetResult();
                _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
                _app = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private Task Handle(HttpContext context)
        {
            HttpRequest request = context.Request;
            string host = request.Host.Host.ToLowerInvariant();
            string path = request.Path.Value;
            if (_log != null)
            {
                _log.WriteLine(request.Method + " http://" + host + path + request.QueryString);
            }

            switch (host + path)
            {
                case DataProviderHost + "/apis/dataprovider/startheaderinfo":
                    return Xml(context, StartHeaderInfo(request));
                case MicroFwkHost + "/services/apa/metadata":
                    return Text(context, 200, "application/json", ApaDocument());
                case MicroFwkHost + "/services/user/login":
                    return request.ReadFormAsync().ContinueWith(form => Xml(context, Login(request, form.Result))).Unwrap();
                case MicroFwkHost + "/services/user/isloggedin":
                    return Xml(context, IsLoggedIn(request));
                case MicroFwkHost + "/services/user/push_session":
                    return Xml(context, Root(request, "0", null));
                case MicroFwkHost + "/services/cd/get_queue":
                    return Xml(context, GetQueue(request));
                case MicroFwkHost + "/services/cd/remove_queue":
                    return Xml(context, RemoveQueue(request));
                case MicroFwkHost + "/services/download/getmedia":
                    return Xml(context, DownloadGetMedia(request));
                case MicroFwkHost + "/services/player/getmedia":
                    return Xml(context, PlayerGetMedia(request));
                case MicroFwkHost + "/services/download/getlicense":
                    return Xml(context, GetLicense(request));
                case MicroFwkHost + "/services/track/download":
                    return Xml(context, Track(request));
            }

            // Every request to the licence host gets this same fault, whatever its path, method or
            // challenge, whereas a real PlayReady licence server answers a valid challenge with a
            // licence.
            if (host == LicenceHost)
            {
                // A PlayReady licence server's refusal: HTTP 500 with a SOAP fault.
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
                return Text(context, 500, "text/xml", new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                    new XElement(soap + "Body",
                        new XElement(soap + "Fault",
                            new XElement("faultcode", "soap:Server"),
                            new XElement("faultstring", "The licence request was refused.")))).ToString());
            }

            if (host == MediaHost)
            {
                if (path.StartsWith("/subtitles/"))
                {
                    string file = Path.Combine(_dataDir, "subtitles", Path.GetFileName(path));
                    if (File.Exists(file))
                    {
                        return Text(context, 200, "text/plain", File.ReadAllText(file));
                    }
                }

                Match match = MediaPath.Match(path);
                if (match.Success && MediaFails)
                {
                    context.Response.StatusCode = 503;
                    return Task.CompletedTask;
                }
                CatalogueItem item = match.Success ? FindItem(null, match.Groups[1].Value) : null;
                if (item != null && !match.Groups[2].Success)
                {
                    return Text(context, 200, "text/xml", Manifest(item).ToString());
                }

                if (item != null && (match.Groups[3].Value == "audio" ? item.AudioBitrate.ToString() == match.Groups[2].Value : item.VideoBitrates.Any(b => b.ToString() == match.Groups[2].Value)))
                {
                    // Fragments are placeholder bytes.
                    context.Response.ContentType = "application/octet-stream";
                    // The fragment's start time is never checked against the manifest's chunks,
                    // and the body is ASCII text rather than the encoded sample that a Smooth
                    // Streaming server sends for that chunk.
                    return Task.Delay(MediaDelay).ContinueWith(t => context.Response.Body.WriteAsync(Encoding.ASCII.GetBytes("placeholder fragment " + path)).AsTask()).Unwrap();
                }
            }

            context.Response.StatusCode = 404;
            return Task.CompletedTask;
        }

        private XElement StartHeaderInfo(HttpRequest request)
        {
            string hks = NewId();
            lock (_lock)
            {
                _sessions[hks] = new Session();
            }

            return Root(request, "0", null,
                new XElement("region", "mexico"),
                new XElement("session_stringvalue", hks),
                new XElement("session_parametername", "HKS"),
                new XElement("date", Now()));
        }

        /// <summary>
        /// The credentials come in the POST's form body, the session (HKS) in the address.
        /// </summary>
        private XElement Login(HttpRequest request, IFormCollection form)
        {
            Account account = Load<List<Account>>("accounts.json").FirstOrDefault(a => string.Equals(a.Username, form["username"], StringComparison.OrdinalIgnoreCase));
            if (account == null || account.Password != form["password"])
            {
                return Root(request, "1", Errors("user_login_invalido", "El usuario {@username} o la contraseña no son correctos."));
            }

            string hks = Q(request, "HKS");
            Session session = new Session { UserId = account.UserId, UserSession = NewId(), UserToken = NewId() };
            lock (_lock)
            {
                if (!_sessions.ContainsKey(hks))
                {
                    hks = NewId();
                }
                _sessions[hks] = session;
            }

            return Root(request, "0", null,
                new XElement("last_touch", Now()),
                new XElement("user_id", account.UserId),
                new XElement("username", account.Username),
                new XElement("email", account.Username),
                new XElement("firstname", account.Firstname),
                new XElement("lastname", account.Lastname),
                new XElement("country_code", account.CountryCode),
                new XElement("region", account.Region),
                new XElement("session_servername", MicroFwkHost),
                new XElement("session_stringvalue", hks),
                new XElement("session_parametername", "HKS"),
                new XElement("session_userhash", account.UserHash),
                new XElement("language", account.Language),
                new XElement("status", "1"),
                new XElement("newWorkflow", "0"),
                new XElement("user_token", session.UserToken),
                new XElement("user_session", session.UserSession));
        }

        private XElement IsLoggedIn(HttpRequest request)
        {
            Session session;
            lock (_lock)
            {
                _sessions.TryGetValue(Q(request, "HKS"), out session);
            }

            Account account = session == null ? null : FindAccount(session.UserId);
            if (account == null)
            {
                return Root(request, "0", null, new XElement("is_user_logged_in", "0"));
            }

            return Root(request, "0", null,
                new XElement("is_user_logged_in", "1"),
                new XElement("user_id", account.UserId),
                new XElement("session_userhash", account.UserHash),
                new XElement("region", account.Region),
                new XElement("user_session", session.UserSession));
        }

        private XElement GetQueue(HttpRequest request)
        {
            if (!HashMatches(request))
            {
                return Root(request, "1", Errors("user_hash_invalido", "Usuario no válido."));
            }

            return Root(request, "0", null, GetQueue(Q(request, "user_id")).Select(e => new XElement("item",
                new XElement("id_grupo", e.GroupId),
                new XElement("id_contenido", e.ContentId),
                new XElement("dubsub", e.Dubsub),
                new XElement("sdhd", e.Quality),
                new XElement("img", e.Img))));
        }

        private XElement RemoveQueue(HttpRequest request)
        {
            if (!HashMatches(request))
            {
                return Root(request, "1", Errors("user_hash_invalido", "Usuario no válido."));
            }

            lock (_lock)
            {
                _queue.RemoveAll(e => e.UserId == Q(request, "user_id") && e.GroupId == Q(request, "group_id")
                    && e.ContentId == Q(request, "content_id") && e.Quality == Q(request, "quality"));
            }
            return Root(request, "0", null);
        }

        private XElement DownloadGetMedia(HttpRequest request)
        {
            CatalogueItem item;
            Purchase purchase;
            XElement refusal = CheckPurchase(request, out item, out purchase);
            if (refusal != null)
            {
                return refusal;
            }

            string tracking = string.Format("http://{0}/services/track/download?user_id={1}&group_id={2}&content_id={3}&download_uuid={4}",
                MicroFwkHost, Q(request, "user_id"), item.GroupId, item.ContentId, purchase.DownloadId);
            return Root(request, "200", null,
                new XElement("download_uuid", purchase.DownloadId),
                new XElement("media",
                    new XElement("video_url", ManifestUrl(item)),
                    Duration(item),
                    new XElement("subtitles",
                        new XElement("options", item.Subtitles.Select(s => new XElement(s.Key,
                            new XElement("internal", ""),
                            new XElement("external", "http://" + MediaHost + "/subtitles/" + s.Value)))),
                        new XElement("selected", item.Subtitles.Keys.FirstOrDefault() ?? ""))),
                new XElement("user",
                    new XElement("parental_rating", new XElement("requires_validation", "0")),
                    new XElement("first_view", new XElement("enabled", "0"))),
                new XElement("tracking",
                    Policies(),
                    new XElement("urls", new XElement("download", tracking))));
        }

        private XElement PlayerGetMedia(HttpRequest request)
        {
            CatalogueItem item;
            Purchase purchase;
            XElement refusal = CheckPurchase(request, out item, out purchase);
            if (refusal != null)
            {
                return refusal;
            }

            return Root(request, "200", null,
                new XElement("media",
                    new XElement("video_url", ManifestUrl(item)),
                    Duration(item),
                    new XElement("initial_playback_in_seconds", "0")),
                new XElement("group_id", item.GroupId),
                new XElement("content_id", item.ContentId),
                new XElement("purchase_id", purchase.Id),
                new XElement("purchase_type", item.PurchaseType),
                new XElement("purchase_hours", item.PurchaseType == "rent" ? "48" : ""),
                new XElement("user",
                    new XElement("first_view", new XElement("enabled", "0")),
                    new XElement("parental_rating", new XElement("requires_validation", "0"))),
                new XElement("content_play_url", WebUrl + item.GroupId + "/play"),
                new XElement("content_renew_url", WebUrl + item.GroupId + "/renew"),
                new XElement("tracking", Policies()),
                new XElement("quality",
                    new XElement("type", Q(request, "quality")),
                    new XElement("bitrate", item.VideoBitrates.Max())),
                new XElement("user_id", Q(request, "user_id")),
                new XElement("group",
                    new XElement("common",
                        new XElement("id", item.GroupId),
                        new XElement("title", item.Title),
                        new XElement("description", item.Title),
                        new XElement("duration", DurationText(item)),
                        new XElement("extendedcommon",
                            new XElement("media",
                                new XElement("originaltitle", item.Title),
                                new XElement("profile", new XElement("hd", new XElement("enabled", item.Hd ? "1" : "0"))))))),
                new XElement("download_id", purchase.DownloadId));
        }

        private XElement GetLicense(HttpRequest request)
        {
            CatalogueItem item;
            Purchase purchase;
            string refused;
            XElement refusal = CheckPurchase(request, out item, out purchase);
            if (refusal != null)
            {
                return refusal;
            }

            lock (_lock)
            {
                _licenceRefusals.TryGetValue((Q(request, "user_id"), item.GroupId), out refused);
            }
            if (refused != null)
            {
                return Root(request, "403", Errors(refused, "La licencia no puede entregarse (" + refused + ")."));
            }

            JsonObject challenge = new JsonObject { ["purchase_id"] = purchase.Id, ["user_id"] = Q(request, "user_id"), ["content_id"] = item.ContentId };
            return Root(request, "200", null,
                new XElement("media",
                    new XElement("server_url", LicenceUrl),
                    new XElement("challenge", challenge.ToJsonString()),
                    new XElement("content_play_url", WebUrl + item.GroupId + "/play"),
                    new XElement("content_renew_url", WebUrl + item.GroupId + "/renew")),
                new XElement("purchase",
                    new XElement("id", purchase.Id),
                    new XElement("adquisition_date", purchase.Date.ToString("yyyy-MM-dd HH:mm:ss")),
                    new XElement("expiration_date", item.PurchaseType == "rent" ? purchase.Date.AddHours(48).ToString("yyyy-MM-dd HH:mm:ss") : "")));
        }

        private XElement Track(HttpRequest request)
        {
            lock (_lock)
            {
                _trackingHits.Add(request.Path + request.QueryString);
            }

            XElement root = Root(request, "0", null, new XElement("success", "1"));
            root.Element("entry").Add(new XElement("token", NewId()));
            return root;
        }

        /// <summary>
        /// The request's catalogue item and the user's purchase of it, or the error answer (status 403) when either is missing.
        /// </summary>
        private XElement CheckPurchase(HttpRequest request, out CatalogueItem item, out Purchase purchase)
        {
            purchase = null;
            item = FindItem(Q(request, "group_id"), Q(request, "content_id"));
            if (item == null)
            {
                return Root(request, "403", Errors("media_not_found", "El contenido no existe."));
            }

            lock (_lock)
            {
                _purchases.TryGetValue((Q(request, "user_id"), item.GroupId), out purchase);
            }
            // The message starts with the code: the client tells this refusal by its text (PlayerRoutedEventArgs.IsMediaNotPurchaseError).
            return purchase == null ? Root(request, "403", Errors("media_not_purchase", "media_not_purchase: El contenido no ha sido comprado.")) : null;
        }

        private XElement Manifest(CatalogueItem item)
        {
            long total = item.Duration * 10000000L;
            long chunk = total / ChunkCount;
            Func<IEnumerable<XElement>> chunks = () => Enumerable.Range(0, ChunkCount)
                .Select(i => new XElement("c", new XAttribute("d", i < ChunkCount - 1 ? chunk : total - chunk * (ChunkCount - 1))));

            // PlayReady header object: length, record count, one record (type 1) holding the UTF-16 WRMHEADER.
            string kid = Convert.ToBase64String(new Guid(MD5.HashData(Encoding.UTF8.GetBytes("kid:" + item.ContentId))).ToByteArray());
            byte[] header = Encoding.Unicode.GetBytes("<WRMHEADER xmlns=\"http://schemas.microsoft.com/DRM/2007/03/PlayReadyHeader\" version=\"4.0.0.0\"><DATA><PROTECTINFO><KEYLEN>16</KEYLEN><ALGID>AESCTR</ALGID></PROTECTINFO><KID>"
                + kid + "</KID><LA_URL>" + LicenceUrl + "</LA_URL></DATA></WRMHEADER>");
            MemoryStream pro = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(pro);
            writer.Write(10 + header.Length);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write((short)header.Length);
            writer.Write(header);

            return new XElement("SmoothStreamingMedia",
                new XAttribute("MajorVersion", 2), new XAttribute("MinorVersion", 0), new XAttribute("Duration", total),
                new XElement("StreamIndex",
                    new XAttribute("Type", "video"), new XAttribute("Name", "video"), new XAttribute("Chunks", ChunkCount),
                    new XAttribute("QualityLevels", item.VideoBitrates.Length), new XAttribute("MaxWidth", 1280), new XAttribute("MaxHeight", 720),
                    new XAttribute("Url", "QualityLevels({bitrate})/Fragments(video={start time})"),
                    item.VideoBitrates.Select((b, i) => new XElement("QualityLevel",
                        new XAttribute("Index", i), new XAttribute("Bitrate", b), new XAttribute("FourCC", "H264"),
                        new XAttribute("MaxWidth", 1280), new XAttribute("MaxHeight", 720), new XAttribute("CodecPrivateData", "00000001674D401F0000000168EE3880"))),
                    chunks()),
                new XElement("StreamIndex",
                    new XAttribute("Type", "audio"), new XAttribute("Name", "audio"), new XAttribute("Chunks", ChunkCount), new XAttribute("QualityLevels", 1),
                    new XAttribute("Url", "QualityLevels({bitrate})/Fragments(audio={start time})"),
                    new XElement("QualityLevel",
                        new XAttribute("Index", 0), new XAttribute("Bitrate", item.AudioBitrate), new XAttribute("FourCC", "AACL"),
                        new XAttribute("SamplingRate", 44100), new XAttribute("Channels", 2), new XAttribute("BitsPerSample", 16),
                        new XAttribute("PacketSize", 4), new XAttribute("AudioTag", 255), new XAttribute("CodecPrivateData", "1210")),
                    chunks()),
                new XElement("Protection",
                    new XElement("ProtectionHeader", new XAttribute("SystemID", "9a04f079-9840-4286-ab92-e65be0885f95"), Convert.ToBase64String(pro.ToArray()))));
        }

        /// <summary>
        /// The APA document of the data file; its object values (translations, sticky_session, app_version) go out as JSON strings, as the client reads them.
        /// </summary>
        private string ApaDocument()
        {
            JsonObject document = JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, "apa.json")), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
            foreach (string key in document.Select(p => p.Key).ToList())
            {
                if (document[key] is JsonObject value)
                {
                    document[key] = value.ToJsonString(JsonOptions);
                }
            }
            return document.ToJsonString(JsonOptions);
        }

        /// <summary>
        /// The XML answer; requests carrying authpn get it encrypted as the client's CryptoService.Decrypt reads it.
        /// </summary>
        private static Task Xml(HttpContext context, XElement root)
        {
            string xml = root.ToString(SaveOptions.DisableFormatting);
            if (context.Request.Query.ContainsKey("authpn"))
            {
                return Text(context, 200, "text/plain", Encrypt(xml));
            }
            return Text(context, 200, "application/xml", xml);
        }

        /// <summary>
        /// base64(utf8(xor(base64(utf8(xml)), key))).
        /// </summary>
        private static string Encrypt(string xml)
        {
            char[] chars = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)).ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] ^ Key[i % Key.Length]);
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(chars));
        }

        private static Task Text(HttpContext context, int status, string contentType, string text)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType + "; charset=utf-8";
            return context.Response.WriteAsync(text);
        }

        /// <summary>
        /// The envelope: status, errors, entry (the request's parameters echoed) and response.
        /// </summary>
        private static XElement Root(HttpRequest request, string status, XElement errors, params object[] response)
        {
            return new XElement("root",
                new XElement("status", status),
                errors,
                new XElement("entry", request.Query.Where(p => p.Key.Length > 0).Select(p => new XElement(XmlConvert.EncodeLocalName(p.Key), p.Value.ToString()))),
                new XElement("response", response));
        }

        private static XElement Errors(string code, string text)
        {
            return new XElement("errors", new XElement("code", code), new XElement("error", text), new XElement("message", text));
        }

        private static XElement Policies()
        {
            return new XElement("policies", new XElement("tick_interval", "60"), new XElement("retries", "3"));
        }

        private static XElement Duration(CatalogueItem item)
        {
            return new XElement("duration", new XElement("string", DurationText(item)), new XElement("seconds", item.Duration));
        }

        private static string DurationText(CatalogueItem item)
        {
            return TimeSpan.FromSeconds(item.Duration).ToString(@"hh\:mm\:ss");
        }

        private static string ManifestUrl(CatalogueItem item)
        {
            return "http://" + MediaHost + "/vod/" + item.ContentId + "/" + item.ContentId + ".ism/Manifest";
        }

        private static string Q(HttpRequest request, string name)
        {
            return request.Query[name].ToString();
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private bool HashMatches(HttpRequest request)
        {
            Account account = FindAccount(Q(request, "user_id"));
            return account != null && account.UserHash == Q(request, "user_hash");
        }

        private Account FindAccount(string userId)
        {
            return Load<List<Account>>("accounts.json").FirstOrDefault(a => a.UserId == userId);
        }

        /// <summary>
        /// By group (and content, when given), or by content alone when groupId is null.
        /// </summary>
        private CatalogueItem FindItem(string groupId, string contentId)
        {
            return Load<List<CatalogueItem>>("catalogue.json").FirstOrDefault(c =>
                (groupId == null || c.GroupId == groupId) && (string.IsNullOrEmpty(contentId) || c.ContentId == contentId));
        }

        private T Load<T>(string file)
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(_dataDir, file)), JsonOptions);
        }

        private sealed class Session
        {
            public string UserId;
            public string UserSession;
            public string UserToken;
        }

        private sealed class Purchase
        {
            public string Id;
            public string DownloadId;
            public DateTime Date;
        }

        private sealed class Account
        {
            public string UserId { get; set; }
            public string Username { get; set; }
            public string Password { get; set; }
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string CountryCode { get; set; }
            public string Region { get; set; }
            public string Language { get; set; }
            public string UserHash { get; set; }
        }

        private sealed class CatalogueItem
        {
            public string GroupId { get; set; }
            public string ContentId { get; set; }
            public string Title { get; set; }
            public int Duration { get; set; }
            public int[] VideoBitrates { get; set; }
            public int AudioBitrate { get; set; }
            public bool Hd { get; set; }
            public Dictionary<string, string> Subtitles { get; set; }
            public string PurchaseType { get; set; }
        }
    }
}
