/*
 * Drives the API client against the store server, one job per test. Most tests reset the store
 * with Store.Fresh; the ones that read request lines start their own StoreServer with a log writer
 * and point WebRequest.DefaultWebProxy at it. Every provider job goes through Call. Call runs the
 * job on the UI dispatcher, catches whichever DataProvider event fires first, checks its name and
 * gives back the typed result. The proxy setting and HtmlPage.IsEnabled are process-wide, and the
 * tests change both. The Store collection makes xUnit run these tests one at a time with the
 * desktop tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PlayerOOB.Config;
using PlayerOOB.Data;
using PlayerOOB.Data.Types;
using PlayerOOB.Data.types.DynamicRequest;
using PlayerOOB.StoreApi;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// The API client's jobs against the store stand-in, through a DataProvider built as the desktop
    /// MainPage builds it (encrypted answers) and called with the providers the UI passes.
    /// </summary>
    [Collection("Store")]
    public class DataProviderTests
    {
        /// <summary>
        /// The store's user hash for user 1001. The queue, media, licence and subtitle calls send
        /// it, and the login test expects it back as session_userhash.
        /// </summary>
        private const string AnaHash = "a1b2c3d4e5f60718293a4b5c6d7e8f90";

        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test has its own
        /// provider and the handlers Call adds never cross tests. Only three provider types are
        /// mapped here; login is called with ProviderType.JSON, which is not in the map.
        /// </summary>
        private readonly DataProvider provider = new DataProvider(new Dictionary<ProviderType, string>
            {
                { ProviderType.DataProvider, CurrentConfig.DataProvider },
                { ProviderType.MicroFwk, CurrentConfig.MicroFwk },
                { ProviderType.APA, CurrentConfig.Apa }
            }, CurrentConfig.DataProvider, "v5.86", "60", "YOUR_AUTHPN", "YOUR_AUTHPT", true);

        [Fact]
        public void GetHksGivesASessionTheStoreKnows()
        {
            Store.Fresh();
            // The region is the one the fresh store reports; only the session string's presence is
            // checked, not its value.
            var hks = Call<HKSRoutedEventArgs>("GetHKS_Ok", () => provider.getHKS(ProviderType.DataProvider));

            Assert.Equal("mexico", hks.data.response.region);
            Assert.False(string.IsNullOrEmpty(hks.data.response.session_stringvalue));
        }

        [Fact]
        public void GetApaGivesTheTranslationsAsAStringWithTheStickySessionAndAppVersion()
        {
            Store.Fresh();
            var apa = Call<APARoutedEventArgs>("GetAPA_Ok", () => provider.getAPA(ProviderType.APA, "mexico"));

            // apa.data is raw JSON text, not a parsed object, so it has to be parsed here.
            using (JsonDocument document = JsonDocument.Parse(apa.data))
            {
                JsonElement translations = document.RootElement.GetProperty("translations");
                Assert.Equal(JsonValueKind.String, translations.ValueKind);
                // translations is itself JSON carried inside a string, so it is parsed a second
                // time before the nested language/region/key path can be read.
                using (JsonDocument texts = JsonDocument.Parse(translations.GetString()))
                    Assert.Equal("Centro de descargas", texts.RootElement.GetProperty("language").GetProperty("mexico").GetProperty("login_title").GetString());
                Assert.True(document.RootElement.TryGetProperty("sticky_session", out _));
                Assert.True(document.RootElement.TryGetProperty("app_version", out _));
            }
        }

        [Fact]
        public void LoginGivesTheUsersDataOrTheInvalidCredentialsCode()
        {
            // This test needs the request lines, so it starts its own server instead of calling
            // Store.Fresh. The writer is synchronized because the server may write to the log from
            // other threads. The using declaration keeps the server alive to the end of the
            // method.
            var log = new StringWriter();
            using StoreServer server = StoreServer.Start(0, TextWriter.Synchronized(log));
            // Routing every WebRequest through the server's proxy address sends the provider's
            // calls to this server.
            WebRequest.DefaultWebProxy = new WebProxy(server.ProxyAddress);
            string hks = Hks();

            // The wrong password comes first. It must raise UserPasswordInvalid, not Login_Ok, and
            // carry the store's code.
            var wrong = Call<UserPasswordInvalidRoutedEventArgs>("UserPasswordInvalid", () => provider.login(ProviderType.JSON, "ana@videoportal.test", "Mala999", hks));
            Assert.Equal("user_login_invalido", wrong.exception.Code);

            var ok = Call<LoginRoutedEventArgs>("Login_Ok", () => provider.login(ProviderType.JSON, "ana@videoportal.test", "Prueba123", hks));
            Assert.Equal("1001", ok.data.response.user_id);
            Assert.Equal(AnaHash, ok.data.response.session_userhash);
            // The session string returned on login is the same HKS the login was sent with.
            Assert.Equal(hks, ok.data.response.session_stringvalue);
            Assert.False(string.IsNullOrEmpty(ok.data.response.user_token));
            // The credentials travel in the POST's body, not in the address.
            Assert.Contains("POST http://" + StoreServer.MicroFwkHost + "/services/user/login?HKS=" + hks, log.ToString());
            Assert.DoesNotContain("Prueba123", log.ToString());
        }

        [Fact]
        public void IsLoggedInKnowsTheUserSignedInOnThatSession()
        {
            Store.Fresh();
            string hks = Hks();
            // The login is made on the same HKS that isloggedin asks about, which ties the session
            // to that string.
            Call<LoginRoutedEventArgs>("Login_Ok", () => provider.login(ProviderType.JSON, "ana@videoportal.test", "Prueba123", hks));

            var logged = Call<IsLoggedInRoutedEventArgs>("IsLoggedIn_Ok", () => provider.isloggedin(ProviderType.MicroFwk, hks));

            Assert.True(logged.data.response.is_user_logged_in);
            Assert.Equal("1001", logged.data.response.user_id);
            Assert.False(string.IsNullOrEmpty(logged.data.response.user_session));
        }

        [Fact]
        public void PushSessionReachesTheStore()
        {
            var log = new StringWriter();
            using (StoreServer server = StoreServer.Start(0, TextWriter.Synchronized(log)))
            {
                WebRequest.DefaultWebProxy = new WebProxy(server.ProxyAddress);
                // PushSession is not awaited through Call. The test starts it on the UI thread and
                // then reads the server log for the request.
                Dispatcher.Main.Invoke(() => provider.PushSession(ProviderType.MicroFwk, "1001", "s1", "h1", "mexico"));

                // The log is polled every 50 ms for up to 15 seconds until the push_session
                // request line shows up; the assertion below still runs if it never does.
                DateTime end = DateTime.Now.AddSeconds(15);
                while (!log.ToString().Contains("POST http://" + StoreServer.MicroFwkHost + "/services/user/push_session?") && DateTime.Now < end)
                    System.Threading.Thread.Sleep(50);
                // The query must carry the user id, the HKS given (h1) and the region, in that
                // order. The session argument s1 is not checked.
                Assert.Contains("user_id=1001&HKS=h1&region=mexico", log.ToString());
            }
        }

        [Fact]
        public void GetQueueListsTheUsersQueuedDownloads()
        {
            Store.Fresh();
            var queue = Call<PlayerEstGetMediaEnabledRoutedEventArgs>("PlayerEstGetMediaEnabled_Ok", () => provider.PlayerEST_GetQueue(ProviderType.MicroFwk, "1001", AnaHash, "mexico"));

            // The fresh store queues two downloads for user 1001, each flattened to
            // group/content/quality. For example, group 5001, content 7001 and quality SD give
            // "5001/7001/SD". The order matters.
            Assert.Equal(new[] { "5001/7001/SD", "5002/7002/HD" }, queue.data.response.DownloadList.Select(d => d.group_id + "/" + d.content_id + "/" + d.quality));
        }

        [Fact]
        public void RemoveQueueTakesTheEntryOffTheStore()
        {
            StoreServer server = Store.Fresh();
            Call<PlayerEstRemoveMediaEnabledRoutedEventArgs>("PlayerEstRemoveMediaEnabled_Ok", () => provider.PlayerEST_RemoveQueue(ProviderType.MicroFwk, AnaHash, "5001", "7001", "SD", "1001"));

            // GetQueue reads the store's own state rather than asking the provider, so this proves
            // the removal reached the server.
            Assert.Equal(new[] { "5002" }, server.GetQueue("1001").Select(e => e.GroupId));
        }

        [Fact]
        public void DownloadGetMediaGivesABoughtVideosDataAndRefusesOneNotBought()
        {
            StoreServer server = Store.Fresh();
            // Before MarkPurchase, the download chain for group 5001 must end in
            // PlayerEstGetMedia_Error flagged as not purchased.
            var notBought = Call<PlayerRoutedEventArgs>("PlayerEstGetMedia_Error", () => GetMedia("5001", "7001"));
            Assert.True(notBought.IsMediaNotPurchaseError);

            server.MarkPurchase("1001", "5001");
            // After the purchase is marked, the same chain succeeds and the PlayerMedia result is
            // the event's sender.
            PlayerMedia media = BoughtMedia();
            Assert.Equal("http://" + StoreServer.MediaHost + "/vod/7001/7001.ism/Manifest", media.Response.video_url);
            Assert.Equal("ES", media.DownloadResponse.Response.Media.Subtitles.Selected);
            Assert.EndsWith("/el_viaje.es.srt", media.DownloadResponse.Response.Media.Subtitles.Options.ES.External);
            Assert.StartsWith("http://" + StoreServer.MicroFwkHost + "/services/track/download?", media.Response.TrackingList[Track.Download]);
        }

        [Fact]
        public void PlainPlayerGetMediaWithoutDownloadDataIsAMediaError()
        {
            StoreServer server = Store.Fresh();
            server.MarkPurchase("1001", "5001");
            // player/getmedia called alone, without the download data, fails with code MEDIA. The
            // error's identifier is the first argument as passed, 5001-7001-SD.
            var error = Call<PlayerRoutedEventArgs>("PlayerEstGetMedia_Error", () => provider.PlayerEST_PlayerGetMedia(ProviderType.MicroFwk, "5001-7001-SD", "1001", AnaHash, "h1",
                "5001", "7001", "ES", "SD", "smooth_streaming", "mexico"));
            Assert.Equal("MEDIA", error.ErrorException.Code);
            Assert.Equal("5001-7001-SD", error.ErrorException.Identifier);
        }

        [Fact]
        public void ViewingTimeKeepsTheLastAndTheMaximumProgressApart()
        {
            // Pure parsing, with no store involved. Last progress 10 and max progress 40 must land
            // in separate fields.
            var time = new VisTime(ProviderType.MicroFwk, System.Xml.Linq.XElement.Parse("<vistime><last><progress>10</progress></last><max><progress>40</progress></max></vistime>"));
            Assert.Equal(10, time.Last.Progress);
            Assert.Equal(40, time.Max.Progress);
        }

        [Fact]
        public void PlainLoadsInThePageReadTheirOwnAnswerAndLeaveTheQueueAlone()
        {
            StoreServer server = Store.Fresh();
            // Slows the store's media answers by a second, so the queued fragment request below is
            // still in flight when the page's own load finishes.
            server.MediaDelay = TimeSpan.FromSeconds(1);
            // The flag is process-wide, so the finally block sets it back to false for the tests
            // that follow.
            System.Windows.Browser.HtmlPage.IsEnabled = true;
            try
            {
                var data = new DynamicData(new Uri(CurrentConfig.DataProvider + "startheaderinfo?format=xml&title=el%20viaje"), "");
                var simple = new TaskCompletionSource<bool>();
                data.DataLoaded += (s, e) => simple.TrySetResult(true);
                data.BeginLoadSimple();
                Assert.True(simple.Task.Wait(TimeSpan.FromSeconds(15)), "no answer to BeginLoadSimple");
                // The title asked for in the address (el%20viaje) comes back decoded as the
                // entry's title, which shows the document is this request's own answer.
                Assert.Equal("el viaje", data.Document.Root.Element("entry").Element("title").Value);

                // A plain load that ends while a queued request is in flight leaves that request its answer.
                var queued = new TaskCompletionSource<bool>();
                Dispatcher.Main.Invoke(() =>
                {
                    // Of the three callbacks, only the first (success) reports true. The request
                    // is queued and the load started on the UI thread, in that order.
                    data.EnqueueRequest(new DynamicDataRequest(new Uri("http://" + StoreServer.MediaHost + "/vod/7001/7001.ism/QualityLevels(400000)/Fragments(video=0)"),
                        (s, e) => queued.TrySetResult(true), (s, e) => queued.TrySetResult(false), (s, e) => queued.TrySetResult(false)));
                    data.BeginLoad(false);
                });
                // Both conditions must hold: an answer came within 15 seconds, and it came through
                // the success callback.
                Assert.True(queued.Task.Wait(TimeSpan.FromSeconds(15)) && queued.Task.Result, "the queued request lost its answer");
            }
            finally
            {
                System.Windows.Browser.HtmlPage.IsEnabled = false;
            }
        }

        [Fact]
        public void AFailedLoadIsNotKeptAndItsAddressIsAskedAgain()
        {
            Uri closed;
            // The server is started and disposed at once, so its address is one where nothing
            // answers and the first load must fail.
            using (StoreServer gone = StoreServer.Start(0)) closed = gone.ProxyAddress;
            WebRequest.DefaultWebProxy = new WebProxy(closed);
            System.Windows.Browser.HtmlPage.IsEnabled = true;
            try
            {
                // A fresh Guid in the address means no earlier load of the same address from any
                // other test can stand in for this one.
                var data = new DynamicData(new Uri(CurrentConfig.DataProvider + "startheaderinfo?format=xml&load=" + Guid.NewGuid().ToString("N")), "");
                // Load returns data.Error, so true here means the load failed.
                Assert.True(Load(data), "the load with no store failed");
                Store.Fresh();
                // After Store.Fresh, the same DynamicData loads again. False means the address was
                // fetched anew and succeeded, rather than the earlier failure being kept.
                Assert.False(Load(data), "the load was not asked again");
            }
            finally
            {
                System.Windows.Browser.HtmlPage.IsEnabled = false;
            }

            // The handler is attached before BeginLoad and detached afterwards, so the second
            // Load's result is not also reported to the first call's TaskCompletionSource.
            static bool Load(DynamicData data)
            {
                var loaded = new TaskCompletionSource<bool>();
                RoutedEventHandler handler = (s, e) => loaded.TrySetResult(data.Error);
                data.DataLoaded += handler;
                Dispatcher.Main.Invoke(() => data.BeginLoad(true));
                Assert.True(loaded.Task.Wait(TimeSpan.FromSeconds(15)), "no answer to BeginLoad");
                data.DataLoaded -= handler;
                return loaded.Task.Result;
            }
        }

        [Fact]
        public void GetLicenseGivesABoughtVideosLicenceDataOrTheRefusal()
        {
            StoreServer server = Store.Fresh();
            server.MarkPurchase("1001", "5001");
            // The licence data is carried by the event's sender, hence sender: true. The same
            // local GetLicense is used for both calls.
            var licence = Call<PlayerMediaLicenser>("PlayerEstGetLicenser_Ok", GetLicense, sender: true);
            Assert.Equal(StoreServer.LicenceUrl, licence.Response.server_url);
            Assert.Contains("\"purchase_id\"", licence.Response.challenge);
            Assert.False(string.IsNullOrEmpty(licence.Response.purchase.Id));

            // After RefuseLicence, the same call must raise PlayerEstGetLicenser_Error with the
            // store's code and the identifier passed in.
            server.RefuseLicence("1001", "5001", "attach_error_accountattachraiselimit");
            var refused = Call<PlayerRoutedEventArgs>("PlayerEstGetLicenser_Error", GetLicense);
            Assert.Equal("attach_error_accountattachraiselimit", refused.ErrorException.Code);
            Assert.Equal("5001-7001-SD", refused.ErrorException.Identifier);

            void GetLicense() => provider.PlayerEST_DownloadGetLicense(ProviderType.MicroFwk, "5001-7001-SD", "1001", AnaHash, "h1",
                "5001", "7001", "ES", "SD", "d1", "smooth_streaming", "t1", "mexico");
        }

        [Fact]
        public void TrackRecordsTheDownloadAtTheStore()
        {
            StoreServer server = Store.Fresh();
            server.MarkPurchase("1001", "5001");
            // The tracking address is taken from the bought media's tracking list, so the test
            // uses exactly what the provider received.
            string url = BoughtMedia().Response.TrackingList[Track.Download];

            Call<TrackRoutedEventArgs>("Track_Ok", () => provider.track(url));

            // The store records one hit. Everything before &authpn= must equal the given address's
            // path and query, so whatever the provider appends from &authpn= onward is left out of
            // the comparison.
            Assert.Equal(new Uri(url).PathAndQuery, server.TrackingHits.Single().Split("&authpn=")[0]);
        }

        [Fact]
        public void GetSubtitleParsesTheCataloguesSubtitleFile()
        {
            StoreServer server = Store.Fresh();
            server.MarkPurchase("1001", "5001");
            // The subtitle address is the external ES file of the bought media, the one ending in
            // /el_viaje.es.srt.
            string url = BoughtMedia().DownloadResponse.Response.Media.Subtitles.Options.ES.External;

            var subtitles = Call<SubtitlesRoutedEventArgs>("SubtitlesSuccess", () => provider.getSubtitle(url, "ES", "5001-7001-SD"));

            Assert.Equal("ES", subtitles.data.Language);
            // The store's file has three cues. The first starts at 1000 in the parser's time unit,
            // and its first line keeps the accented text intact.
            Assert.Equal(3, subtitles.data.SubtitleItems.Count);
            Assert.Equal(1000, subtitles.data.SubtitleItems[0].StartTime);
            Assert.Equal("Buenos días.", subtitles.data.SubtitleItems[0].Lines[0]);
        }

        private string Hks()
        {
            // Each call asks the store for a new session and returns only its session string.
            return Call<HKSRoutedEventArgs>("GetHKS_Ok", () => provider.getHKS(ProviderType.DataProvider)).data.response.session_stringvalue;
        }

        private void GetMedia(string groupId, string contentId)
        {
            // The identifier is built as group-content-SD, for example 5001-7001-SD. User 1001,
            // the hash, the HKS h1, ES and SD are fixed for every media call here.
            provider.PlayerEST_DownloadGetMedia_WithData(ProviderType.MicroFwk, groupId + "-" + contentId + "-SD", "1001", AnaHash, "h1",
                groupId, contentId, "ES", "SD", "t1", "smooth_streaming", "mexico");
        }

        /// <summary>The download chain (download/getmedia, player/getmedia, download/getlicense) for 5001, bought.</summary>
        private PlayerMedia BoughtMedia()
        {
            // On success the PlayerMedia result is the sender of PlayerEstGetMedia_Ok, not its
            // arguments.
            return Call<PlayerMedia>("PlayerEstGetMedia_Ok", () => GetMedia("5001", "7001"), sender: true);
        }

        /// <summary>
        /// Starts the call on the UI thread (so WebClient completes there, as in Silverlight) and
        /// waits for the provider's first event, which must be the expected one; it gives that
        /// event's arguments, or its sender where the event carries its result there.
        /// </summary>
        private T Call<T>(string expected, Action call, bool sender = false)
        {
            // Only the first event counts, because later TrySetResult calls do nothing.
            // Continuations run asynchronously so none runs inline on the thread that raised the
            // event.
            var raised = new TaskCompletionSource<(string Name, object Sender, object Args)>(TaskCreationOptions.RunContinuationsAsynchronously);
            var handlers = new List<(EventInfo, Delegate)>();
            foreach (EventInfo ev in typeof(DataProvider).GetEvents())
            {
                // DataProvider's events use different delegate types. For each event, an
                // expression tree builds a delegate of its exact handler type that casts the first
                // two parameters to object and passes them to record. This relies on every handler
                // type having at least two parameters.
                ParameterExpression[] ps = ev.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                Action<object, object> record = (s, e) => raised.TrySetResult((ev.Name, s, e));
                Delegate handler = Expression.Lambda(ev.EventHandlerType,
                    Expression.Invoke(Expression.Constant(record), Expression.Convert(ps[0], typeof(object)), Expression.Convert(ps[1], typeof(object))), ps).Compile();
                ev.AddEventHandler(provider, handler);
                handlers.Add((ev, handler));
            }
            try
            {
                // Invoke returns once the job has been started on the UI thread; its answer
                // arrives later and is awaited on the task, with a 15-second limit.
                Dispatcher.Main.Invoke(call);
                Assert.True(raised.Task.Wait(TimeSpan.FromSeconds(15)), "no answer to " + expected);
                var (name, s, e) = raised.Task.Result;
                // When the wrong event arrives, the failure message adds the error's message if
                // the arguments are PlayerRoutedEventArgs.
                Assert.True(name == expected, "expected " + expected + ", got " + name + " " + (e as PlayerRoutedEventArgs)?.ErrorException?.Message);
                // A result whose type is not T throws InvalidCastException here.
                return (T)(sender ? s : e);
            }
            finally
            {
                // The handlers are removed on the UI thread even when an assertion failed, so
                // tests that make several calls on one provider do not pile up handlers.
                Dispatcher.Main.Invoke(() => handlers.ForEach(h => h.Item1.RemoveEventHandler(provider, h.Item2)));
            }
        }
    }
}
