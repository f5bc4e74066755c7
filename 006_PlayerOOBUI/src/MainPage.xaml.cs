/*
 * Runs the out-of-browser player's main screen and drives its whole workflow. It loads the stored
 * users, then chains getHKS and getAPA, and then either an isloggedin check or the login panel;
 * from there it polls the server download queue on a DispatcherTimer. Each queue entry becomes a
 * Video in _users with Synchronizing status, a GetMedia request fills in its media data, and
 * PlayerOOBDownloader progress, completion and error events move it through Downloading,
 * DownloadPaused and complete while it is removed from the server queue. Playback goes through
 * MediaLicenser.Validate, whose OK event hands the video to ctrlPlayer. Shared state is the _users
 * collection, saved with DataService.SaveUsers after most changes, plus the Region, sticky-session
 * flags and timer set up by the APA response, with translated labels exposed as dependency
 * properties refreshed by TranslateUI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using PlayerOOB.Data;
using PlayerOOB.UI.Entity;
using PlayerOOB.Helper;
using PlayerOOB.UI.Service;
using Microsoft.MediaPlatform.EnhancedMovies.Cache;
using System.ComponentModel;
using PlayerOOB.Data.Types;
using PlayerOOB.Data.types.DynamicRequest;
using System.Json;
using PlayerOOB.Data.DownloadResponse;
using PlayerOOB.UI.Service.ServiceInterface;
using System.Linq.Expressions;

namespace PlayerOOB.UI
{
    public partial class MainPage : UserControl
    {
        private ApplicationResources appResources;
        /// <summary>
        /// Shared instance from VideoItemEventsService.GetInstance. Its play, pause, resume,
        /// delete, renew, retry and play-disabled events carry the Video as sender, and each
        /// handler below checks that the sender is a Video before acting.
        /// </summary>
        private VideoItemEventsService _videoEventsService;
        /// <summary>
        /// Created in the constructor. The pause, resume, stop and delete paths recreate it if it
        /// is null before calling it.
        /// </summary>
        private PlayerOOBDownloader _downloader;
        /// <summary>
        /// Single DataProvider used for every server call. Request results come back only as the
        /// events subscribed in the constructor, never as return values.
        /// </summary>
        private DataProvider _dataProviderService;
        /// <summary>
        /// Tracks whether the video list panel is open. MyVideosClick flips it, entering full
        /// screen forces it to false and leaving full screen forces it to true.
        /// </summary>
        private bool _isMyVideosOpen;
        /// <summary>
        /// Created, but not started, on each APA response. IsLoggedIn_Ok and LoginOk start it, and
        /// a false or null isLogin stops it; each tick requests the server download queue.
        /// </summary>
        private DispatcherTimer _timer;
        private IMessageHelper _messenger;
        
        /// <summary>
        /// Written by every queue request from its show_message_result_sync argument and read when
        /// the queue response arrives. It always holds the most recent request's value, so only a
        /// Sync button request leads to the empty or all-downloaded messages.
        /// </summary>
        private bool _showMessageResultSync;
        /// <summary>
        /// Given only through the one-argument constructor, which assigns it after the chained
        /// parameterless constructor has finished. GetAPA_Ok passes it to showErrorPage.
        /// </summary>
        private ParametersUI _parametersUI;
        /// <summary>
        /// Checks licenses before playback and reports through OnLicenceOk, OnLicenceFailed and
        /// OnLicenceError; all three are handled further down.
        /// </summary>
        private MediaLicenser MediaLicencer { get; set; }
        public static string VersionApp = "3.2.4.0";
        /// <summary>
        /// Read from the APA sticky_session.push_session value. When true, both the session-check
        /// success and the login success call PushSession.
        /// </summary>
        private bool StickyPushSessionActive { get; set; }
        /// <summary>
        /// Read from sticky_session.user_id. It decides whether PushSession sends the real user id
        /// or the literal "0".
        /// </summary>
        private bool StickyUserIdActive { get; set; }
        /// <summary>
        /// True when the APA app_version.version is non-empty and differs from VersionApp, ignoring
        /// case; GetAPA_Ok then shows the DownloadUpgrade message.
        /// </summary>
        private bool UpdateApaNotification { get; set; }
        /// <summary>
        /// Maps each API call to the provider that serves it. Every request passes its entry from
        /// here, and the DataProvider resolves the URL through dicProviderTypeUrl.
        /// </summary>
        private Dictionary<APIServicesType, ProviderType> dicAPI;
        /// <summary>
        /// Base URL of each provider, taken from Config.CurrentConfig and handed to the
        /// DataProvider.
        /// </summary>
        private Dictionary<ProviderType, string> dicProviderTypeUrl;
        /// <summary>
        /// Rebuilt by TranslateUI with a single briefcase entry holding the maximum download count.
        /// </summary>
        private Dictionary<string, int> dicDownloadRaiseLimit;

        /// <summary>
        /// Resolved from the IoC container in the constructor. It holds the current translations
        /// and supplies each label text.
        /// </summary>
        private ITranslateService translateService;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot leave a null delegate to invoke.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Realiza el binding USers.
        /// </summary>
        private Users _users;

        /// <summary>
        /// Obtiene o establece USers.
        /// </summary>
        private Users Users
        {
            get
            {
                return _users;
            }
            set
            {
                _users = value;
            }
        }
        /// <summary>
        /// Region key used to pick per-region entries in the APA response. GetHKS_Ok sets it to
        /// "mexico" just before requesting APA.
        /// </summary>
        private string Region { get; set; }

        /// <summary>
        /// Nullable login flag that stays null until the first check. Its callback runs only when
        /// the value actually changes, so setting false twice runs the logged-out branch once.
        /// </summary>
        public static readonly DependencyProperty isLoginProperty =
            DependencyProperty.Register(
          "isLogin",
          typeof(bool?),
          typeof(MainPage), //owner class
          new PropertyMetadata(null, new PropertyChangedCallback(isLoginPropertyChanged))
        );

        public bool? isLogin
        {
            get
            {
                return (bool?)GetValue(isLoginProperty);
            }
            set
            {
                SetValue(isLoginProperty, value);
            }
        }

        /// <summary>
        /// True shows SyncEnabledState. False and null both reset translations to the mexico
        /// region, stop the polling timer and show SyncDisabledState.
        /// </summary>
        private void isLoginPropertyChanged(bool? value)
        {
            if (value != null && (bool)value)
            {
                VisualStateManager.GoToState(this, "SyncEnabledState", true);
            }
            else
            {
                translateService.SetForRegion("mexico");

                _timer.Stop();
                VisualStateManager.GoToState(this, "SyncDisabledState", true);

            }
        }

        /// <summary>
        /// Static dependency-property callback that casts the owner to MainPage and forwards the
        /// new value to the instance handler.
        /// </summary>
        private static void isLoginPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).isLoginPropertyChanged((bool?)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Play" until TranslateUI writes the app_video_btn_play translation. Like the
        /// other label properties below, its static callback only forwards the new value to an
        /// instance handler.
        /// </summary>
        public static readonly DependencyProperty lblButtonPlayProperty =
          DependencyProperty.Register(
          "lblButtonPlay",
          typeof(string),
          typeof(MainPage), //owner class
          new PropertyMetadata("Play", new PropertyChangedCallback(lblButtonPlayPropertyChanged))
          );

        public string lblButtonPlay
        {
            get
            {
                return (string)GetValue(lblButtonPlayProperty);
            }
            set
            {
                SetValue(lblButtonPlayProperty, value);
            }
        }

        private void lblButtonPlayPropertyChanged(string value)
        {

        }

        private static void lblButtonPlayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblButtonPlayPropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Pause"; TranslateUI sets it from app_video_btn_pause.
        /// </summary>
        public static readonly DependencyProperty lblButtonPauseProperty =
          DependencyProperty.Register(
          "lblButtonPause",
          typeof(string),
          typeof(MainPage), //owner class
          new PropertyMetadata("Pause", new PropertyChangedCallback(lblButtonPausePropertyChanged))
          );

        public string lblButtonPause
        {
            get
            {
                return (string)GetValue(lblButtonPauseProperty);
            }
            set
            {
                SetValue(lblButtonPauseProperty, value);
            }
        }

        private void lblButtonPausePropertyChanged(string value)
        {

        }

        private static void lblButtonPausePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblButtonPausePropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Resume"; TranslateUI sets it from app_video_btn_resume.
        /// </summary>
        public static readonly DependencyProperty lblButtonResumeProperty =
          DependencyProperty.Register(
          "lblButtonResume",
          typeof(string),
          typeof(MainPage), //owner class
          new PropertyMetadata("Resume", new PropertyChangedCallback(lblButtonResumePropertyChanged))
          );

        public string lblButtonResume
        {
            get
            {
                return (string)GetValue(lblButtonResumeProperty);
            }
            set
            {
                SetValue(lblButtonResumeProperty, value);
            }
        }

        private void lblButtonResumePropertyChanged(string value)
        {

        }

        private static void lblButtonResumePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblButtonResumePropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Renew"; TranslateUI sets it from app_video_btn_renew.
        /// </summary>
        public static readonly DependencyProperty lblButtonRenewProperty =
         DependencyProperty.Register(
         "lblButtonRenew",
         typeof(string),
         typeof(MainPage), //owner class
         new PropertyMetadata("Renew", new PropertyChangedCallback(lblButtonRenewPropertyChanged))
         );

        public string lblButtonRenew
        {
            get
            {
                return (string)GetValue(lblButtonRenewProperty);
            }
            set
            {
                SetValue(lblButtonRenewProperty, value);
            }
        }

        private void lblButtonRenewPropertyChanged(string value)
        {

        }

        private static void lblButtonRenewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblButtonRenewPropertyChanged((string)e.NewValue);
            }
        }


        /// <summary>
        /// Defaults to "Downloading"; TranslateUI sets it to the app_video_btn_downloading text
        /// followed by a trailing space.
        /// </summary>
        public static readonly DependencyProperty lblVideoDownloadingProperty =
          DependencyProperty.Register(
          "lblVideoDownloading",
          typeof(string),
          typeof(MainPage), //owner class
          new PropertyMetadata("Downloading", new PropertyChangedCallback(lblVideoDownloadingPropertyChanged))
          );

        public string lblVideoDownloading
        {
            get
            {
                return (string)GetValue(lblVideoDownloadingProperty);
            }
            set
            {
                SetValue(lblVideoDownloadingProperty, value);
            }
        }

        private void lblVideoDownloadingPropertyChanged(string value)
        {

        }

        private static void lblVideoDownloadingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblVideoDownloadingPropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Adquisition"; TranslateUI sets it to the app_video_adquisitionDate text
        /// followed by ": ".
        /// </summary>
        public static readonly DependencyProperty lblAquisitionDateProperty =
         DependencyProperty.Register(
         "lblAquisitionDate",
         typeof(string),
         typeof(MainPage), //owner class
         new PropertyMetadata("Adquisition", new PropertyChangedCallback(lblAquisitionDatePropertyChanged))
         );

        public string lblAquisitionDate
        {
            get
            {
                return (string)GetValue(lblAquisitionDateProperty);
            }
            set
            {
                SetValue(lblAquisitionDateProperty, value);
            }
        }

        private void lblAquisitionDatePropertyChanged(string value)
        {

        }

        private static void lblAquisitionDatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblAquisitionDatePropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Expiration"; TranslateUI sets it to the video_expiratedDate text followed
        /// by ": ".
        /// </summary>
        public static readonly DependencyProperty lblExpirationDateProperty =
        DependencyProperty.Register(
        "lblExpirationDate",
        typeof(string),
        typeof(MainPage), //owner class
        new PropertyMetadata("Expiration", new PropertyChangedCallback(lblExpirationDatePropertyChanged))
        );

        public string lblExpirationDate
        {
            get
            {
                return (string)GetValue(lblExpirationDateProperty);
            }
            set
            {
                SetValue(lblExpirationDateProperty, value);
            }
        }

        private void lblExpirationDatePropertyChanged(string value)
        {

        }

        private static void lblExpirationDatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblExpirationDatePropertyChanged((string)e.NewValue);
            }
        }


        /// <summary>
        /// Defaults to "ExpiredAt"; TranslateUI sets it to the video_expiratedAt text followed by
        /// ": ".
        /// </summary>
        public static readonly DependencyProperty lblExpiredAtProperty =
        DependencyProperty.Register(
        "lblExpiredAt",
        typeof(string),
        typeof(MainPage), //owner class
        new PropertyMetadata("ExpiredAt", new PropertyChangedCallback(lblExpiredAtPropertyChanged))
        );

        public string lblExpiredAt
        {
            get
            {
                return (string)GetValue(lblExpiredAtProperty);
            }
            set
            {
                SetValue(lblExpiredAtProperty, value);
            }
        }

        private void lblExpiredAtPropertyChanged(string value)
        {

        }

        private static void lblExpiredAtPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblExpiredAtPropertyChanged((string)e.NewValue);
            }
        }


        /// <summary>
        /// Defaults to "SyncMessage"; TranslateUI sets it from app_video_sync_message.
        /// </summary>
        public static readonly DependencyProperty lblVideoSyncMessageProperty =
        DependencyProperty.Register(
        "lblVideoSyncMessage",
        typeof(string),
        typeof(MainPage), //owner class
        new PropertyMetadata("SyncMessage", new PropertyChangedCallback(lblVideoSyncMessagePropertyChanged))
        );

        public string lblVideoSyncMessage
        {
            get
            {
                return (string)GetValue(lblVideoSyncMessageProperty);
            }
            set
            {
                SetValue(lblVideoSyncMessageProperty, value);
            }
        }

        private void lblVideoSyncMessagePropertyChanged(string value)
        {

        }

        private static void lblVideoSyncMessagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblVideoSyncMessagePropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Shares the "SyncMessage" default with lblVideoSyncMessage; TranslateUI replaces it with
        /// the message_description_generic text.
        /// </summary>
        public static readonly DependencyProperty lblVideoErrorMessageProperty =
        DependencyProperty.Register(
        "lblVideoErrorMessage",
        typeof(string),
        typeof(MainPage), //owner class
        new PropertyMetadata("SyncMessage", new PropertyChangedCallback(lblVideoErrorMessagePropertyChanged))
        );

        public string lblVideoErrorMessage
        {
            get
            {
                return (string)GetValue(lblVideoErrorMessageProperty);
            }
            set
            {
                SetValue(lblVideoErrorMessageProperty, value);
            }
        }

        private void lblVideoErrorMessagePropertyChanged(string value)
        {

        }

        private static void lblVideoErrorMessagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblVideoErrorMessagePropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Defaults to "Season"; TranslateUI sets it to the app_video_season text followed by a
        /// space.
        /// </summary>
        public static readonly DependencyProperty lblSeasonProperty =
            DependencyProperty.Register(
                "lblSeason",
                typeof (string),
                typeof (MainPage), //owner class
                new PropertyMetadata("Season",
                                     new PropertyChangedCallback(lblSeasonPropertyChanged))
                );

        public string lblSeason
        {
            get
            {
                return (string) GetValue(lblSeasonProperty);
            }
            set
            {
                SetValue(lblSeasonProperty, value);
            }
        }

        private void lblSeasonPropertyChanged(string value)
        {

        }

        private static void lblSeasonPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblSeasonPropertyChanged((string) e.NewValue);
            }
        }
        /// <summary>
        /// Defaults to "Episode"; TranslateUI sets it to the app_video_episode text followed by a
        /// space.
        /// </summary>
        public static readonly DependencyProperty lblEpisodeProperty =
          DependencyProperty.Register(
          "lblEpisode",
          typeof(string),
          typeof(MainPage), //owner class
          new PropertyMetadata("Episode",
            new PropertyChangedCallback(lblEpisodePropertyChanged))
          );

        public string lblEpisode
        {
            get
            {
                return (string)GetValue(lblEpisodeProperty);
            }
            set
            {
                SetValue(lblEpisodeProperty, value);
            }
        }

        private void lblEpisodePropertyChanged(string value)
        {

        }

        private static void lblEpisodePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            {
                (d as MainPage).lblEpisodePropertyChanged((string)e.NewValue);
            }
        }

        /// <summary>
        /// Wires every control, service and downloader event, restores the stored users and
        /// translations, and builds the provider maps. It then starts the getHKS request that leads
        /// to APA and login. The handlers must be attached before getHKS runs, because its results
        /// arrive only as events.
        /// </summary>
        public MainPage()
        {
            // The blank and star lines mark this start in the log, separating it from earlier
            // runs.
            LogHelper.SaveLog("");
            LogHelper.SaveLog("*****************************************************************************");
            LogHelper.SaveLog("");


            // Must come before the wiring below, which uses ctrlMessage, ctrlPlayer, ctrlLogin and
            // the other named elements that InitializeComponent creates.
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);

           

            // On application exit, active downloads are stopped and the users saved.
            Application.Current.Exit += new EventHandler(Current_Exit);

           


            appResources = new ApplicationResources("es");

            Application.Current.Host.Content.FullScreenChanged += new EventHandler(Content_FullScreenChanged);
            ctrlMessage.onButtonClick += new EventHandler<ControlMessageEventArgs>(ctrlMessage_onButtonClick);
            ctrlMessage.onMessageShow += new EventHandler<ControlMessageEventArgs>(ctrlMessage_onMessageShow);
            translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();

            _downloader = new PlayerOOBDownloader();
            _downloader.LogUpdate += _downloader_LogUpdate;

            _downloader.DownloadComplete += new EventHandler<PIFFDownloadProgressEventArgs>(_downloader_DownloadComplete);
            _downloader.DownloadProgress += new EventHandler<PIFFDownloadProgressEventArgs>(downloader_DownloadProgress);
            _downloader.DownloadAssetDataUpdated += new EventHandler<PIFFDownloadAssetDataUpdatedEventArgs>(downloader_DownloadAssetDataUpdated);
            _downloader.DownloadError += new EventHandler<PIFFDownloadProgressEventArgs>(_downloader_DownloadError);

            // The singleton is subscribed once here; every handler checks that the sender is a
            // Video before acting.
            _videoEventsService = VideoItemEventsService.GetInstance();
            _videoEventsService.VideoEventServiceDelete += new RoutedEventHandler(_videoEventsService_VideoEventServiceDelete);
            _videoEventsService.VideoEventServicePauseDownload += new RoutedEventHandler(_videoEventsService_VideoEventServicePauseDownload);
            _videoEventsService.VideoEventServicePlay += new RoutedEventHandler(_videoEventsService_VideoEventServicePlay);
            _videoEventsService.VideoEventServiceResumeDownload += new RoutedEventHandler(_videoEventsService_VideoEventServiceResumeDownload);
            _videoEventsService.VideoEventServiceRenew += new RoutedEventHandler(_videoEventsService_VideoEventServiceRenew);
            _videoEventsService.VideoEventServiceRetry += new RoutedEventHandler(_videoEventsService_VideoEventServiceRetry);
            _videoEventsService.VideoEventServicePlayDisabled += new RoutedEventHandler(_videoEventsService_VideoEventServicePlayDisabled);

           

            ctrlPlayer.Error += ctrlPlayer_Error;
            ctrlPlayer.PlayerLoading += ctrlPlayer_PlayerLoading;
            ctrlPlayer.Pause += ctrlPlayer_Pause;
            ctrlPlayer.Stop += ctrlPlayer_Stop;
            ctrlPlayer.onOpened += ctrlPlayer_onOpened;
            ctrlPlayer.KIDReady += ctrlPlayer_KIDReady;
            ctrlPlayer.MyVideosClick += ctrlPlayer_MyVideosClick;
            ctrlPlayer.onStateChange += ctrlPlayer_onStateChange;
            ctrlPlayer.OnReacquireLicense += ctrlPlayer_requestLicense;
            ctrlHeaderListBox.VideosClick += this.CtrlHeaderListBox_VideosClick;
            

            // Stored users are loaded before any network call, so the saved session, translations
            // and videos are in place even if the server cannot be reached.
            _users = DataService.GetUsers();
            
            // Records the running version on the stored current user when it differs, and saves
            // only in that case.
            if (_users.CurrentUser != null && _users.CurrentUser.VersionApp != VersionApp)
            {
                _users.CurrentUser.VersionApp = VersionApp;
                DataService.SaveUsers(_users);
            }


            // Saved translations are applied at once, so the UI shows the user's language before
            // the APA response arrives.
            if (_users != null && _users.CurrentUser != null && _users.CurrentUser.Translations != null)
            {
                translateService.Set(_users.CurrentUser.Translations);
                TranslateAllUI();
            }

                


           
            // Any change to the video collection refreshes the counters and rebinds the list
            // through _user_VideosChange.
            _users.VideosChange += new EventHandler<EventArgs>(_user_VideosChange);
            _users.SetPlayingVideoOff();
            _users.CleanDeletedFiles();

            // Empty until TranslateUI fills it.
            dicDownloadRaiseLimit = new Dictionary<string, int>();


            dicProviderTypeUrl = new Dictionary<ProviderType, string> {
                {ProviderType.DataProvider, Config.CurrentConfig.DataProvider},
                {ProviderType.MicroFwk, Config.CurrentConfig.MicroFwk},
                {ProviderType.APA, Config.CurrentConfig.Apa}
              
               };

            // getHKS goes to DataProvider and getApa to APA; the other six calls go to MicroFwk.
            dicAPI = new Dictionary<APIServicesType, ProviderType> {
                {APIServicesType.loginHKS, ProviderType.MicroFwk},
                {APIServicesType.isLoggedIn, ProviderType.MicroFwk},
                {APIServicesType.PlayerEST_GetQueue, ProviderType.MicroFwk},
                {APIServicesType.PlayerEST_RemoveQueue, ProviderType.MicroFwk},
                {APIServicesType.getHKS, ProviderType.DataProvider},
                {APIServicesType.PlayerEST_DownloadGetMedia, ProviderType.MicroFwk},
                {APIServicesType.getApa, ProviderType.APA},
                {APIServicesType.PushSession, ProviderType.MicroFwk}
         
              
                };


            // The API version and refresh values passed here are the same ones setCurrentUser
            // stores on the user.
            _dataProviderService = new DataProvider(dicProviderTypeUrl, Config.CurrentConfig.DataProvider, "v5.86", "60", "YOUR_AUTHPN", "YOUR_AUTHPT", true);
            _dataProviderService.PlayerEstGetMedia_Ok += new DataProviderRequestOK(dataProviderService_PlayerEstGetMedia_Ok);
            _dataProviderService.PlayerEstGetMedia_Error += new PlayerRoutedEventHandler(_dataProviderService_PlayerEstGetMedia_Error);

            _dataProviderService.PlayerEstGetMediaEnabled_Ok += new PlayerEstGetMediaEnabledOkRoutedEventHandler(_dataProviderService_PlayerEstGetMediaEnabled_Ok);
            _dataProviderService.PlayerEstGetMediaEnabled_Error += new PlayerEstGetMediaEnabledErrorRoutedEventHandler(_dataProviderService_PlayerEstGetMediaEnabled_Error);

            _dataProviderService.NoConection += new PlayerRoutedEventHandler(_dataProviderService_NoConection);
            _dataProviderService.IsLoggedIn_Ok += new IsLoggedInOkRoutedEventHandler(_dataProviderService_IsLoggedIn_Ok);
            _dataProviderService.IsLoggedIn_Error += new IsLoggedInErrorRoutedEventHandler(_dataProviderService_IsLoggedIn_Error);
            // Removing a handler that was never added does nothing on this new provider, so each
            // remove/add pair leaves exactly one subscription.
            _dataProviderService.Track_Ok -= new TrackOkRoutedEventHandler(_dataProviderService_Track_Ok);
            _dataProviderService.Track_Ok += new TrackOkRoutedEventHandler(_dataProviderService_Track_Ok);
            _dataProviderService.Track_Error -= new TrackErrorRoutedEventHandler(_dataProviderService_Track_Error);
            _dataProviderService.Track_Error += new TrackErrorRoutedEventHandler(_dataProviderService_Track_Error);

            _dataProviderService.GetHKS_Ok -= new HKSOkRoutedEventHandler(_dataProviderService_GetHKS_Ok);
            _dataProviderService.GetHKS_Ok += new HKSOkRoutedEventHandler(_dataProviderService_GetHKS_Ok);
            _dataProviderService.GetHKS_Error -= new HKSErrorRoutedEventHandler(_dataProviderService_GetHKS_Error);
            _dataProviderService.GetHKS_Error += new HKSErrorRoutedEventHandler(_dataProviderService_GetHKS_Error);

            _dataProviderService.GetAPA_Ok -= new APAOkRoutedEventHandler(_dataProviderService_GetAPA_Ok);
            _dataProviderService.GetAPA_Ok += new APAOkRoutedEventHandler(_dataProviderService_GetAPA_Ok);
            _dataProviderService.GetAPA_Error -= new APAErrorRoutedEventHandler(_dataProviderService_GetAPA_Error);
            _dataProviderService.GetAPA_Error += new APAErrorRoutedEventHandler(_dataProviderService_GetAPA_Error);
            _dataProviderService.SubtitlesSuccess += _dataProviderService_SubtitlesSuccess;

            LogHelper.SaveLog("MainPage UI: GetHKS");
            // Starts the start-up chain. An HKS success requests APA, and the APA response decides
            // between restoring the saved session and opening the login panel.
            _dataProviderService.getHKS(dicAPI[APIServicesType.getHKS]);

           

            

            // Built after the DataProvider because it takes that provider together with the users.
            MediaLicencer = new MediaLicenser(_users, _dataProviderService);
            MediaLicencer.OnLicenceOk += MediaLicencer_OnLicenceOk;
            MediaLicencer.OnLicenceError += MediaLicencer_OnLicenceError;
            MediaLicencer.OnLicenceFailed += MediaLicencer_OnLicenceFailed;
            // The list starts open, the same value the flag gets on leaving full screen.
            _isMyVideosOpen = true;
            // The login control sends its own requests through this same provider.
            ctrlLogin.dataProviderService = _dataProviderService;
            ctrlHeader.LoginClick += new RoutedEventHandler(ctrlHeader_LoginClick);
            ctrlHeader.LogoutClick += new RoutedEventHandler(ctrlHeader_LogoutClick);

            ctrlLogin.RunOffline += new RoutedEventHandler(ctrlLogin_RunOffline);
            ctrlLogin.LoginOk += new LoginOkRoutedEventHandler(ctrlLogin_LoginOk);
            ctrlLogin.LoginError += new LoginErrorRoutedEventHandler(ctrlLogin_LoginError);
            LogHelper.SaveLog("MainPage UI");

            // Finds each state named LoginOpenState in the layout's visual state groups and hooks
            // its storyboard's Completed event. LoginOpenState_Completed then runs each time the
            // login panel finishes opening.
            System.Collections.IList visualStateGroups = VisualStateManager.GetVisualStateGroups(LayoutRoot);

            foreach (VisualStateGroup visualStateGroup in visualStateGroups)
            {
                System.Collections.IList visualStates = visualStateGroup.States;
                foreach (VisualState visualStateIn in visualStates)
                {
                    switch (visualStateIn.Name)
                    {
                        case "LoginOpenState":
                            visualStateIn.Storyboard.Completed += new EventHandler(LoginOpenState_Completed);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Any non-null response counts as success: the region is fixed to mexico and APA is
        /// requested for it. An empty response shows the generic message, and the chain stops
        /// there.
        /// </summary>
        private void _dataProviderService_GetHKS_Ok(object sender, HKSRoutedEventArgs e)
        {
            if (e != null && e.data != null && e.data.response != null)
            {

                LogHelper.SaveLog("MainPage UI: GetHKS OK");

                Region = "mexico";
                _dataProviderService.getAPA(dicAPI[APIServicesType.getApa], Region);
            }
            else
            {
                ctrlMessage.showMessage(MessageType.Generic);
            }
            
            
        }

        /// <summary>
        /// Second step of the start-up chain. It applies the APA settings, restores or asks for a
        /// login, translates the UI, shows pending notices and the video list, and prepares the
        /// polling timer.
        /// </summary>
        private void _dataProviderService_GetAPA_Ok(object sender, APARoutedEventArgs e)
        {
            LogHelper.SaveLog("MainPage UI: GetApa OK");
            // Null data ends start-up with the generic message, before the login state,
            // translations and timer are set up.
            if (e.data != null)
            {
                SetConfiguarationApa(e.data);

            }
            else
            {
                ctrlMessage.showMessage(MessageType.Generic);
                return;
            }

            // A stored user who chose to stay signed in is restored: header name, isLogin true,
            // and an isloggedin check with the saved HKS. That check's result either starts
            // polling or drops back to logged out.
            if (_users.CurrentUser != null && _users.CurrentUser.SessionKeepAlive)
            {
                
                _users.CurrentUser.Translations = translateService.Get().ToString();
                
                ctrlHeader.SetUserName(string.Format("{0} {1}", _users.CurrentUser.FirstName, _users.CurrentUser.LastName));

                // BeginInvoke queues the change on the main window's dispatcher, so isLogin and
                // its visual state change only after this handler returns.
                Application.Current.MainWindow.Dispatcher.BeginInvoke(() =>
                {
                    isLogin = true;
                });
                _dataProviderService.isloggedin(dicAPI[APIServicesType.isLoggedIn], _users.CurrentUser.HKS);
            }
            else
            {
                // Without a kept session, the mexico translations are loaded and the login panel
                // opens. Its completed storyboard may request HKS again.
                translateService.SetForRegion("mexico");
             

                Application.Current.MainWindow.Dispatcher.BeginInvoke(() =>
                {
                    isLogin = false;
                    VisualStateManager.GoToState(this, "LoginOpenState", true);
                });
              
            }
            
            // Runs after either branch, so the labels reflect the translations just chosen.
            TranslateAllUI();

            if (UpdateApaNotification)
            {
                ctrlMessage.showMessage(MessageType.DownloadUpgrade);
            }


            // Shows the AlreadyRunning or Upgrade messages from the launch parameters once
            // translations are applied, then binds the stored videos.
            showErrorPage(_parametersUI);
            showVideos();

            // Stops any previous timer so a repeated APA response never leaves two timers ticking.
            // The new timer stays stopped until a session check or login succeeds.
            if (_timer != null) _timer.Stop();
            _timer = new DispatcherTimer();
            // SecondTimer is in seconds: a value of 30 requests the queue every 30 seconds once
            // the timer is started.
            _timer.Interval = new TimeSpan(0, 0, Config.CurrentConfig.SecondTimer);
            _timer.Tick += new EventHandler(_timer_Tick);
        }

        /// <summary>
        /// When HKS fails but a session was kept, the stored name and videos are still shown.
        /// Otherwise only the generic message appears, and APA is not requested.
        /// </summary>
        private void _dataProviderService_GetHKS_Error(object sender, HKSRoutedEventArgs e)
        {
            if (_users != null && _users.CurrentUser != null && _users.CurrentUser.SessionKeepAlive)
            {
                ctrlHeader.SetUserName(string.Format("{0} {1}", _users.CurrentUser.FirstName, _users.CurrentUser.LastName));
                showVideos();
            }
            else
            {
                ctrlMessage.showMessage(MessageType.Generic);
            }
            
        }

        private void _dataProviderService_GetAPA_Error(object sender, APARoutedEventArgs e)
        {
            ctrlMessage.showMessage(MessageType.Generic);
        }


        /// <summary>
        /// Looks in the out-of-browser folder under LocalApplicationData for a directory whose path
        /// contains the host of the application's source URI, and returns that directory's name. It
        /// returns an empty string when the folder or a match is missing, and null on any
        /// exception.
        /// </summary>
        string getOOBID()
        {
            string oobFile = "";

            try
            {
                string oobPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\Silverlight\OutOfBrowser\";

                if (Directory.Exists(oobPath))
                {
                    // The lambda returns false for every entry, so Any visits every directory;
                    // when several match, the last one visited wins.
                    Directory.EnumerateDirectories(oobPath).Any(dic =>
                    {

                        if (dic.Contains(Application.Current.Host.Source.Host))
                        {
                            oobFile = Path.GetFileName(dic);
                        }

                        return false;
                    });

                }
            }
            catch
            {
                return null;
            }

            return oobFile;
        }
        /// <summary>
        /// The sender is the Video needing a new license. The result comes back through the
        /// licenser's events, and the OK event starts playback.
        /// </summary>
        void ctrlPlayer_requestLicense(object sender, EventArgs e)
        {
            Video video = (Video)sender;
            MediaLicencer.Validate(video);
        }

        /// <summary>
        /// Once the login panel has opened, HKS is requested again if the login control has none,
        /// which restarts the HKS and APA chain.
        /// </summary>
        void LoginOpenState_Completed(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ctrlLogin.HKS))
                _dataProviderService.getHKS(dicAPI[APIServicesType.getHKS]);
        }


        void _dataProviderService_Track_Error(object sender, TrackRoutedEventArgs e)
        {

        }

        void _dataProviderService_Track_Ok(object sender, TrackRoutedEventArgs e)
        {

        }

        /// <summary>
        /// Runs the parameterless constructor first, so _parametersUI is still null while that
        /// constructor's body executes.
        /// </summary>
        public MainPage(ParametersUI parametersUI) : this()
        {
            _parametersUI = parametersUI;
        }

        /// <summary>
        /// Translates this page, then each child control. The version label on the login control is
        /// set before that control translates.
        /// </summary>
        private void TranslateAllUI()
        {
            TranslateUI();
            ctrlLogin.LabelVersion = VersionApp;
            ctrlLogin.TranslateUI();
            ctrlMessage.TranslateUI();
            ctrlHeader.TranslateUI();
            ctrlPlayer.TranslateUI();
            ctrlHeaderListBox.TranslateUI();
            LogHelper.SaveLog("MainPage UI: TranslateAllUI");
        }


        /// <summary>
        /// A failed session check only clears isLogin; its handler stops the timer and shows the
        /// disabled sync state.
        /// </summary>
        void _dataProviderService_IsLoggedIn_Error(object sender, IsLoggedInRoutedEventArgs e)
        {
            Application.Current.MainWindow.Dispatcher.BeginInvoke(() =>
            {
                isLogin = false;
            });
        }

        /// <summary>
        /// Restores a kept session: an optional PushSession, region translations, then an immediate
        /// queue request and the start of periodic polling.
        /// </summary>
        void _dataProviderService_IsLoggedIn_Ok(object sender, IsLoggedInRoutedEventArgs e)
        {

            // Exceptions from PushSession, including missing fields in the response, are swallowed
            // so they never block the queue request below.
            try
            {
                if (StickyPushSessionActive)
                {
                        // With StickyUserIdActive false, the literal "0" is sent instead of the
                        // user id.
                        string userData = StickyUserIdActive ? e.data.response.user_id : "0";
                        _dataProviderService.PushSession(dicAPI[APIServicesType.PushSession],
                            userData,
                            e.data.response.user_session,
                            _users.CurrentUser.HKS,
                            e.data.response.region);

                        LogHelper.SaveLog("MainPage UI: PushSession Id-" + userData);
                }
            }
            catch (Exception)
            {
            }

            

            // Translations for the user's stored region are kept on the user in memory and are
            // written out on the next SaveUsers.
            translateService.ChangeForRegion(_users.CurrentUser.Region);
            _users.CurrentUser.Translations = translateService.Get().ToString();

            callPlayerESTGetMediaEnabled(
                _users.CurrentUser.Identifier,
                    _users.CurrentUser.Hash,
                    _users.CurrentUser.Region
            );

            // Relies on the timer that GetAPA_Ok created.
            _timer.Start();
        }

        /// <summary>
        /// Each tick requests the queue with show_message_result_sync false, so periodic syncs
        /// never show the empty or all-downloaded messages.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            callPlayerESTGetMediaEnabled(_users.CurrentUser.Identifier,
                                          _users.CurrentUser.Hash,
                                            _users.CurrentUser.Region);
        }



        /// <summary>
        /// Copies a login response onto the stored user with the same id, or onto the current user
        /// when none matches. It makes the stored one current, clears the in-memory video list and
        /// saves. A null response changes nothing.
        /// </summary>
        void setCurrentUser(LoginResulResponse data, bool sessionkeepalive)
        {
            if (data != null)
            {
                _users.CurrentUserID = data.user_id;
                // Videos is cleared before the new user becomes current; LoginOk has already
                // stopped the previous downloads and saved.
                _users.Videos.Clear();
                Entity.User hks_user = _users.GetUser(data.user_id);
                if (hks_user != null)
                {
                    hks_user.Data_Provider = Config.CurrentConfig.DataProvider;
                    // Same API version and refresh values that the constructor gave to the
                    // DataProvider.
                    hks_user.Data_Provider_API_Version = "v5.86";
                    hks_user.Data_Refresh_Time = "60";

                    hks_user.HKS = data.session_stringvalue;
                    hks_user.Hash = data.session_userhash;
                    hks_user.UserToken = data.user_token;
                    hks_user.FirstName = data.firstname;
                    hks_user.LastName = data.lastname;
                    hks_user.Region = data.region;
                    hks_user.SessionKeepAlive = sessionkeepalive;
                    _users.CurrentUser = hks_user;
                    DataService.SaveUsers(_users);
                }
                else
                {
                    // A new User is created and added only when there is no current user.
                    // Otherwise the fields below are written onto the existing current user.
                    if (_users.CurrentUser == null)
                    {
                        Entity.User user = new Entity.User(data.user_id, data.session_userhash);
                        _users.AddUser(user);
                    }

                    _users.CurrentUser.Data_Provider = Config.CurrentConfig.DataProvider;
                    _users.CurrentUser.Data_Provider_API_Version = "v5.86";
                    _users.CurrentUser.Data_Refresh_Time = "60";

                    _users.CurrentUser.Lang = data.language;
                    _users.CurrentUser.Region = data.region;
                    _users.CurrentUser.DomainIdentity = DomainHelper.GetDomainIdentityOK("");

                    _users.CurrentUser.Authpn = "YOUR_AUTHPN";
                    _users.CurrentUser.Authpt = "YOUR_AUTHPT";

                    _users.CurrentUser.IsResponseEncrypted = true;
                    _users.CurrentUser.SessionKeepAlive = sessionkeepalive;
                    _users.CurrentUser.FirstName = data.firstname;
                    _users.CurrentUser.LastName = data.lastname;
                    _users.CurrentUser.HKS = data.session_stringvalue;
                    _users.CurrentUser.Hash = data.session_userhash;
                    _users.CurrentUser.UserToken = data.user_token;
                    DataService.SaveUsers(_users);
                }
            }
        }

        /// <summary>
        /// Polling overload that never asks for the sync result messages.
        /// </summary>
        void callPlayerESTGetMediaEnabled(string user_id, string user_hash, string region)
        {
            callPlayerESTGetMediaEnabled(user_id, user_hash, false, region);
        }

        /// <summary>
        /// Stores the message flag even when the request is skipped, and sends nothing if the id or
        /// hash is empty. The request uses the current user's region. The SyncOpenState shown here
        /// is closed by the queue OK or error handler, or by NoConection when it reports an error.
        /// </summary>
        void callPlayerESTGetMediaEnabled(string user_id, string user_hash, bool show_message_result_sync, string region)
        {
            _showMessageResultSync = show_message_result_sync;

            if (!string.IsNullOrEmpty(user_id) && !string.IsNullOrEmpty(user_hash))
            {
                VisualStateManager.GoToState(this, "SyncOpenState", true);
                _dataProviderService.PlayerEST_GetQueue(dicAPI[APIServicesType.PlayerEST_GetQueue],
                                                        user_id,
                                                        user_hash,
                                                        _users.CurrentUser.Region);
            }
        }

        /// <summary>
        /// Manual sync, the only caller that asks for the result messages.
        /// </summary>
        private void btnSync_Click(object sender, RoutedEventArgs e)
        {
            callPlayerESTGetMediaEnabled(_users.CurrentUser.Identifier,
                                        _users.CurrentUser.Hash, true,
                                        _users.CurrentUser.Region);
        }

        /// <summary>
        /// Closes the sync panel, then hands the queue's DownloadList to downloadVideo; a response
        /// without data is ignored.
        /// </summary>
        private void _dataProviderService_PlayerEstGetMediaEnabled_Ok(object sender, PlayerEstGetMediaEnabledRoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, "SyncCloseState", true);

            if (e != null && e.data != null && e.data.response != null)
            {
                downloadVideo(e.data.response.DownloadList);
            }
        }

        private void _dataProviderService_PlayerEstGetMediaEnabled_Error(object sender, PlayerEstGetMediaEnabledRoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, "SyncCloseState", true);
        }

        /// <summary>
        /// Switches to the user who just logged in. After an optional PushSession, the previous
        /// user's downloads are stopped and saved. setCurrentUser then clears the video list, the
        /// count is refreshed, translations change to the new region, the queue is requested and
        /// polling starts. A response without data does nothing.
        /// </summary>
        private void ctrlLogin_LoginOk(object sender, LoginRoutedEventArgs e)
        {
            if (e != null && e.data != null && e.data.response != null)
            {

                try
                {
                    if (StickyPushSessionActive)
                    {
                        string userData = StickyUserIdActive ? e.data.response.user_id : "0";
                        _dataProviderService.PushSession(dicAPI[APIServicesType.PushSession],
                            userData,
                            e.data.response.user_session,
                            ctrlLogin.HKS,
                            e.data.response.region);

                        LogHelper.SaveLog("MainPage UI: PushSession Id-" + userData);
                    }
                }
                catch (Exception)
                {
                }

                // Must come before setCurrentUser, which clears the video list that
                // StopAllDownload walks.
                StopAllDownload();
                DataService.SaveUsers(_users);

                ctrlHeader.SetUserName(string.Format("{0} {1}", e.data.response.firstname, e.data.response.lastname));
                setCurrentUser(e.data.response, ctrlLogin.SessionKeepAlive);
                ctrlHeaderListBox.refreshVideosCount(_users.Videos.Count);
                try
                {
                    translateService.ChangeForRegion(e.data.response.region);
                    // isLogin only becomes true in the dispatched callback below, so this reads
                    // the value from before the login.
                    if (isLogin != null && (bool)isLogin && _users.CurrentUser.SessionKeepAlive)
                        _users.CurrentUser.Translations = translateService.Get().ToString();
                }
                catch (Exception)
                {
                }
                
                // Passes the ids from the login response rather than the stored user; the request
                // itself takes the region from _users.CurrentUser.
                callPlayerESTGetMediaEnabled(e.data.response.user_id, e.data.response.session_userhash, e.data.response.region);
                _timer.Start();
                // Queued on the dispatcher, so the login panel closes and isLogin changes only
                // after this handler returns.
                Application.Current.MainWindow.Dispatcher.BeginInvoke(() =>
                {
                    VisualStateManager.GoToState(this, "LoginClosedState", true);
                    isLogin = true;
                });
            }
        }

        
        /// <summary>
        /// Reads key2 for the current Region under key1 in the APA JSON; for example,
        /// {"sticky_session":{"mexico":{"push_session":true}}} with Region "mexico" yields true. If
        /// key1's value is JSON text, the key lookups throw and the catch reads key2 from that
        /// text's default object instead. A missing key1, Region or key2 in an object value, or
        /// unparsable input, gives null.
        /// </summary>
        private JsonValue GetParameterRegionTwoKeysApa(string dataApa, string key1, string key2)
        {
            try
            {

                JsonValue hkSboardJson = JsonValue.Parse(dataApa);
                if (hkSboardJson.ContainsKey(key1))
                {
                    JsonValue hkSboardStringK1 = JsonValue.Parse(dataApa)[key1];
                    try
                    {
                        // An object value is read as it is; JSON text has no keys and falls back
                        // to its default entry below.
                        if (hkSboardStringK1.ContainsKey(Region))
                        {
                            JsonValue hkSboardK1R = hkSboardStringK1[Region];

                            if (hkSboardK1R.ContainsKey(key2))
                            {
                                return hkSboardK1R[key2];
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // key1's value comes as JSON text or as an object.
                        return GetParameterRegionOneKeysApa(hkSboardStringK1.JsonType == JsonType.String ? (string)hkSboardStringK1 : hkSboardStringK1.ToString(), key2);
                    }

                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Parses dataApa and returns key1 from its "default" object; for example,
        /// {"default":{"push_session":true}} with push_session yields true. A missing default
        /// object, a missing key1 or bad JSON gives null.
        /// </summary>
        private JsonValue GetParameterRegionOneKeysApa(string dataApa, string key1)
        {
            try
            {

                JsonValue hkSboardJson = JsonValue.Parse(dataApa)["default"];
                if (hkSboardJson.ContainsKey(key1))
                {
                    return hkSboardJson[key1];
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Applies the APA response: region translations first, then the two sticky flags and the
        /// upgrade flag. Empty input leaves all three flags as they were. An exception stops the
        /// remaining settings without reporting anything.
        /// </summary>
        private void SetConfiguarationApa(string dataApa)
        {
            if (!string.IsNullOrEmpty(dataApa))
            {
                translateService.SetForResponseRegion(dataApa, Region);
                try
                {
                    JsonValue valuesticky_push_session = GetParameterRegionTwoKeysApa(dataApa, "sticky_session", "push_session");
                    // Only a JSON boolean counts; a string "true" or a missing value gives false.
                    StickyPushSessionActive = (valuesticky_push_session != null && valuesticky_push_session.JsonType == JsonType.Boolean) ? (bool)valuesticky_push_session : false;
                    if (StickyPushSessionActive)
                        LogHelper.SaveLog("MainPage UI: StickyPushSession Active");

                    JsonValue valuesticky_user_id = GetParameterRegionTwoKeysApa(dataApa, "sticky_session", "user_id");
                    StickyUserIdActive = (valuesticky_user_id != null && valuesticky_user_id.JsonType == JsonType.Boolean) ? (bool)valuesticky_user_id : false;
                    if (StickyUserIdActive)
                        LogHelper.SaveLog("MainPage UI: StickyPushSession Active");

                    JsonValue valueAppVersion = GetParameterRegionTwoKeysApa(dataApa, "app_version", "version");
                    string strValueAppVersion = (valueAppVersion != null && valueAppVersion.JsonType == JsonType.String) ? (string)valueAppVersion : null;
                    // Compared ignoring case. An empty or missing version never asks for an
                    // upgrade.
                    UpdateApaNotification = (!string.IsNullOrEmpty(strValueAppVersion) && !strValueAppVersion.ToUpper().Equals(VersionApp.ToUpper()));

                    if (UpdateApaNotification)
                        LogHelper.SaveLog("MainPage UI: StickyPushSession Active");


                }
                catch (Exception)
                {
                }

            }
        }

        private void ctrlLogin_LoginError(object sender, LoginRoutedEventArgs e)
        {
            ctrlMessage.showMessage(MessageType.LoginError);
        }

        private void ctrlLogin_RunOffline(object sender, RoutedEventArgs e)
        {
            RunOffline();
        }

        /// <summary>
        /// Only closes the login panel; isLogin and the timer are left as they are.
        /// </summary>
        private void RunOffline()
        {
            VisualStateManager.GoToState(this, "LoginClosedState", true);
        }

        /// <summary>
        /// Stops playback and clears the form before reopening the login panel, whose completed
        /// storyboard may request HKS.
        /// </summary>
        private void ctrlHeader_LoginClick(object sender, RoutedEventArgs e)
        {
            ctrlPlayer.StopVideo();
            ctrlLogin.Clear();

            VisualStateManager.GoToState(this, "LoginOpenState", true);
        }

        /// <summary>
        /// Clearing SessionKeepAlive and saving means the next start opens the login panel instead
        /// of restoring this session in GetAPA_Ok.
        /// </summary>
        private void ctrlHeader_LogoutClick(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.Dispatcher.BeginInvoke(() =>
            {
                isLogin = false;
            });
            _users.CurrentUser.SessionKeepAlive = false;
            DataService.SaveUsers(_users);

        }

        /// <summary>
        /// Refreshes the stored expiration date from the license store before playback starts, then
        /// returns focus to the play/pause control.
        /// </summary>
        void MediaLicencer_OnLicenceOk(object sender, MediaLiceseOkEventArgs e)
        {
            refreshExpirationDate(e.Video);
            ctrlPlayer.Play(e.User, e.Video, e.DeviceId);
            ctrlPlayer.ctrlBar.chkPlayPause.Focus();
        }

        /// <summary>
        /// A video in RenewLicense status gets the ExpiredRent message, whose Continue button opens
        /// its renew URL. Other failures refresh the expiration date and show the licenser's own
        /// message.
        /// </summary>
        void MediaLicencer_OnLicenceFailed(object sender, MediaLiceseFailedEventArgs e)
        {
            if (e.Video.VideoStatus == Video.Status.RenewLicense)
            {
                ctrlMessage.showMessage(MessageType.ExpiredRent, e.Video);
            }
            else
            {
                refreshExpirationDate(e.Video);
                ctrlMessage.showMessage(e.Message, e.Video);
            }
        }


        /// <summary>
        /// Refreshes the expiration date first, then marks the video Error.
        /// </summary>
        void MediaLicencer_OnLicenceError(object sender, MediaLiceseErrorEventArgs e)
        {
            refreshExpirationDate(e.Video);
            e.Video.VideoStatus = Video.Status.Error;
        }


        /// <summary>
        /// Asks the server to drop the video from its queue, then removes it locally. A null video
        /// does nothing.
        /// </summary>
        void RemoveQueue(ProviderType providerType, Video video)
        {
            if (video != null)
            {
                _dataProviderService.PlayerEST_RemoveQueue(providerType,
                                                            video.User_Hash,
                                                            video.Group_id,
                                                            video.Content_id,
                                                            video.VideoQuality,
                                                            video.User_Id);
                _users.RemoveVideo(video);
            }
        }

        /// <summary>
        /// Materialises the matching videos into a new collection first, so removing them from
        /// _users.Videos does not change the sequence being enumerated.
        /// </summary>
        void RemoveVideo(Video.Status status)
        {
            ObservableCollection<Video> synchronizeVideos = new ObservableCollection<Video>(_users.Videos.Where(c => c.VideoStatus == status));

            foreach (Video video in synchronizeVideos)
            {
                _users.RemoveVideo(_users.GetVideo(video.Identifier));
            }
        }

        /// <summary>
        /// Stops active downloads before the final save, so the saved statuses show them paused.
        /// </summary>
        void Current_Exit(object sender, EventArgs e)
        {
            StopAllDownload();

            //save users
            DataService.SaveUsers(_users, true);
        }

        /// <summary>
        /// Drops videos still waiting for media data, then marks each downloading video
        /// DownloadPaused and stops its download.
        /// </summary>
        void StopAllDownload()
        {
            // Created on demand so the stop calls below have a downloader.
            if (_downloader == null) { _downloader = new PlayerOOBDownloader(); }

            // Synchronizing entries have no download yet; once removed, a later queue response can
            // add them again if the server still lists them.
            RemoveVideo(Video.Status.Synchronizing);

            // Taken before the statuses change, so the second loop still finds them.
            List<Video> downloading = _users.Videos.Where(c => c.VideoStatus == Video.Status.Downloading).ToList();
            foreach (Video item in downloading)
            {
                item.VideoStatus = Video.Status.DownloadPaused;
            }

            foreach (Video item in downloading)
            {
                _downloader.StopDownload(item.User_Id, item);
            }

        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            LogHelper.SaveLog("MainPage:MainPage_Loaded");

            // Requests from the store's page: the widget's handshake carries its downloads.
            _messenger = MessageHelperFactory.CreateMessageHelper();
            _messenger.MessageReceived += _messenger_MessageReceived;
            _messenger.RegisterReceiver(MessageHelper.RECEIVER_UI_NAME);
        }

        /// <summary>
        /// On the web page's handshake, replies with MessageHandOOB and then queues each listed
        /// download; other message types are ignored. Entries already stored are skipped inside
        /// downloadVideo.
        /// </summary>
        void _messenger_MessageReceived(object sender, MessageReceivedArg e)
        {
            if (e.Message is MessageHandWeb)
            {
                _messenger.SendMessage(MessageHelper.RECEIVER_BASE_WEB_NAME, new MessageHandOOB());
                foreach (MessageDownload d in ((MessageHandWeb)e.Message).MessageContainer.Download)
                    downloadVideo(new MediaDownload(d.User_Id, d.User_Hash, d.Group_Id, d.Content_Id, d.Preferred_dubsub_option, d.Quality));
            }
        }

        /// <summary>
        /// Only Playing and Paused change anything: focus returns to the play/pause control. Closed
        /// is only logged, and other states are ignored.
        /// </summary>
        void ctrlPlayer_onStateChange(object sender, PlayerStateChangeEventArgs e)
        {
            switch ((Microsoft.Web.Media.SmoothStreaming.SmoothStreamingMediaElementState)e.newState)
            {

                case Microsoft.Web.Media.SmoothStreaming.SmoothStreamingMediaElementState.Closed:
                    LogHelper.SaveLog("MainPage:playerState Closed");
                    break;
                case Microsoft.Web.Media.SmoothStreaming.SmoothStreamingMediaElementState.Playing:
                case Microsoft.Web.Media.SmoothStreaming.SmoothStreamingMediaElementState.Paused:
                    ctrlPlayer.ctrlBar.chkPlayPause.Focus();

                    break;
            }

        }

        /// <summary>
        /// With no HKS on the login control, the login panel is closed so the app runs offline.
        /// When the error carries details, the no-connection message is shown with the named video,
        /// which may be null, and an open sync panel is closed.
        /// </summary>
        void _dataProviderService_NoConection(object sender, PlayerRoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(ctrlLogin.HKS))
                RunOffline();

            if (e != null && e.ErrorException != null)
            {
                Video video = Users.GetVideo(e.ErrorException.Identifier);
                ctrlMessage.showMessage(MessageType.NoConection, video);

                if (VisualStateHelper.IsCurrent(LayoutRoot, "SyncOpenState"))
                {
                    VisualStateManager.GoToState(this, "SyncCloseState", true);
                }
            }
        }

        /// <summary>
        /// Shows the generic message with the given text.
        /// </summary>
        public void showErrorPage(string error)
        {
            ctrlMessage.showMessage(MessageType.Generic, null, null, error);
        }

        /// <summary>
        /// Both flags may be set, in which case both messages are requested in turn. A null
        /// argument does nothing.
        /// </summary>
        public void showErrorPage(ParametersUI parametersUI)
        {
            if (parametersUI != null)
            {
                if (parametersUI.AlreadyRunning)
                    ctrlMessage.showMessage(MessageType.AlreadyRunning);

                if (parametersUI.UpdateAvailable)
                    ctrlMessage.showMessage(MessageType.Upgrade);
            }
        }

        /// <summary>
        /// Entering full screen clears the list flag and leaving it sets the flag, so
        /// MyVideosClick's next toggle starts from the matching state.
        /// </summary>
        void Content_FullScreenChanged(object sender, EventArgs e)
        {
            if (Application.Current.Host.Content.IsFullScreen)
            {
                _isMyVideosOpen = false;

                VisualStateManager.GoToState(this, "FullScreenState", true);
            }
            else
            {
                _isMyVideosOpen = true;
                VisualStateManager.GoToState(this, "NoFullScreenState", true);
            }
        }

        /// <summary>
        /// Pressing play on an unfinished download shows the StillDownloading message for that
        /// video.
        /// </summary>
        void _videoEventsService_VideoEventServicePlayDisabled(object sender, RoutedEventArgs e)
        {

            if (sender is Video)
            {
                ctrlMessage.showMessage(MessageType.StillDownloading, (Video)sender);
            }
        }


        /// <summary>
        /// Every change to the collection refreshes both counters and rebinds the list.
        /// </summary>
        void _user_VideosChange(object sender, EventArgs e)
        {
            ctrlPlayer.VideosCount = _users.Videos.Count;
            ctrlHeaderListBox.refreshVideosCount(_users.Videos.Count);
            showVideos();
        }

        private void CtrlHeaderListBox_VideosClick(object sender, EventArgs e)
        {
            MyVideosClick(sender, e);
        }


        void ctrlPlayer_MyVideosClick(object sender, EventArgs e)
        {
            MyVideosClick(sender, e);
        }

        /// <summary>
        /// Toggles the flag, then picks the state from the new value: an open list becomes
        /// ListClosedState and a closed one becomes ListOpenState.
        /// </summary>
        void MyVideosClick(object sender, EventArgs e)
        {

            _isMyVideosOpen = !_isMyVideosOpen;

            if (_isMyVideosOpen)
            {
                VisualStateManager.GoToState(this, "ListOpenState", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "ListClosedState", true);
            }
        }

        /// <summary>
        /// Closes the message first, then acts on the pressed button and message type. Finally it
        /// moves a video left in LoadingPlaying back to Ready, or one left in RenewingLicense back
        /// to RenewLicense. A null argument only closes the message.
        /// </summary>
        void ctrlMessage_onButtonClick(object sender, ControlMessageEventArgs e)
        {
            VisualStateManager.GoToState(this, "MessageClosedState", true);
            HyperlinkButtonWrapper hyperlink;

            if (e != null)
            {
                switch (e.ButtonType)
                {
                    case MessageButtonType.ViewOnBrowser:

                        if (e.CurrentVideo != null)
                        {
                            hyperlink = new HyperlinkButtonWrapper();
                            hyperlink.OpenURL(new Uri(e.CurrentVideo.PlayUrl));
                        }

                        break;

                    case MessageButtonType.Continue:

                        // Continue only acts on the expired-rent message, and opens the renew URL
                        // only when one is present.
                        if (e.CurrentMessageType == MessageType.ExpiredRent
                            && e.CurrentVideo != null)
                        {

                            hyperlink = new HyperlinkButtonWrapper();
                            if (e.CurrentVideo.RenewUrl != null)
                            {
                                hyperlink.OpenURL(new Uri(e.CurrentVideo?.RenewUrl));
                            }
                        }

                        break;

                    case MessageButtonType.OK:

                        // Confirmed delete: stops playback if this video is the one playing,
                        // removes it from the server queue and locally, calls the downloader's
                        // Delete, saves and refreshes the counters.
                        if (e.CurrentMessageType == MessageType.Delete)
                        {
                            if (e.CurrentVideo.VideoStatus == Video.Status.Playing &&
                                ctrlPlayer.CurrentVideo != null &&
                                e.CurrentVideo.Identifier.Equals(ctrlPlayer.CurrentVideo.Identifier)
                               )
                            {
                                ctrlPlayer.StopVideo();
                            }

                            if (_downloader == null)
                            { _downloader = new PlayerOOBDownloader(); }

                            RemoveQueue(dicAPI[APIServicesType.PlayerEST_RemoveQueue], e.CurrentVideo);
                            _downloader.Delete(e.CurrentVideo.User_Id, e.CurrentVideo);
                            _users.RemoveVideo(e.CurrentVideo);
                            DataService.SaveUsers(_users);
                            ctrlPlayer.VideosCount = _users.Videos.Count;
                            ctrlHeaderListBox.refreshVideosCount(_users.Videos.Count);
                        }
                        else if (e.CurrentMessageType == MessageType.AlreadyRunning)
                        {
                            // Confirming the already-running message closes this window.
                            Application.Current.MainWindow.Close();
                        }


                        break;

                    case MessageButtonType.MyDevices:

                        hyperlink = new HyperlinkButtonWrapper();
                        // Opens the devices page under the user's DomainIdentity.
                        hyperlink.OpenURL(new Uri(string.Format("{0}{1}", _users.CurrentUser.DomainIdentity, "/home/user.php?micuentafull#micuentadevices")));

                        break;
                }

                if (e.CurrentVideo != null && (e.CurrentVideo.VideoStatus == Video.Status.LoadingPlaying || e.CurrentVideo.VideoStatus == Video.Status.RenewingLicense))
                {
                    switch (e.CurrentVideo.VideoStatus)
                    {
                        case Video.Status.LoadingPlaying:
                            e.CurrentVideo.VideoStatus = Video.Status.Ready;
                            break;
                        case Video.Status.RenewingLicense:
                            e.CurrentVideo.VideoStatus = Video.Status.RenewLicense;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Every shown message opens MessageOpenState, and onButtonClick closes it again.
        /// </summary>
        void ctrlMessage_onMessageShow(object sender, ControlMessageEventArgs e)
        {
            VisualStateManager.GoToState(this, "MessageOpenState", true);
        }

        /// <summary>
        /// Removes the failed entry first so downloadVideo no longer finds it. downloadVideo then
        /// adds a fresh Synchronizing video from the same ids, quality, dubbing option, image and
        /// user.
        /// </summary>
        void _videoEventsService_VideoEventServiceRetry(object sender, RoutedEventArgs e)
        {
            if (sender is Video)
            {
                Video video = (Video)sender;
                _users.RemoveVideo(video);
                downloadVideo(new MediaDownload
                {
                    content_id = video.Content_id,
                    group_id = video.Group_id,
                    img = video.ImageSyncUrl,
                    preferred_dubsub_option = video.Dubsub,
                    quality = video.VideoQuality,
                    user_hash = video.User_Hash,
                    user_id = video.User_Id
                });
            }
        }

        /// <summary>
        /// Renewal reuses the play path: a valid license raises OnLicenceOk, which starts playback.
        /// </summary>
        void _videoEventsService_VideoEventServiceRenew(object sender, RoutedEventArgs e)
        {
            if (sender is Video)
            {
                Video video = (Video)sender;
                MediaLicencer.Validate(video);
            }
        }

        /// <summary>
        /// The sender is the player's Video. Its KID and LA_URL are copied onto the stored video
        /// with the same identifier and saved, so later lookups by KID find them.
        /// </summary>
        void ctrlPlayer_KIDReady(object sender, EventArgs e)
        {
            Video localVideoAux = (Video)sender;
            Video localVideo = _users.GetVideo(localVideoAux.Identifier);
            localVideo.KID = localVideoAux.KID;
            localVideo.LA_URL = localVideoAux.LA_URL;
            LogHelper.SaveLog("MainPage:KIDReady: KID:" + localVideo.KID + " LA_URL:" + localVideo.LA_URL);
            DataService.SaveUsers(_users);
        }

        void ctrlPlayer_Stop(object sender, EventArgs e)
        {
            LogHelper.SaveLog("MainPage:Stop");
        }

        void ctrlPlayer_Pause(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Marks the opened video Playing; the confirmed-delete path stops playback only for a
        /// video in this status.
        /// </summary>
        void ctrlPlayer_onOpened(object sender, EventArgs e)
        {
            LogHelper.SaveLog("MainPage:onOpened");

            if (sender is Video)
            {
                Video localVideo = (Video)sender;
                localVideo.VideoStatus = Video.Status.Playing;
                
            }
        }

        /// <summary>
        /// Stores the latest expiration among the licenses for the video's KID as short date and
        /// time text in the current culture, or null when the video has no expiration date. Without
        /// a usable license nothing happens; otherwise the users are saved.
        /// </summary>
        void refreshExpirationDate(Video video)
        {
            if (video != null)
            {
                if (video.hasUsableLicense())
                {
                    if (video.hasExpirationDate())
                    {
                        // KID is base64 text of the key id; new Guid(byte[]) needs exactly 16
                        // bytes, and only licenses with an expiration date are kept.
                        var licenses = System.Windows.Media.LicenseManagement.SelectLicenses(new Guid(Convert.FromBase64String(video.KID))).Where(c => c.ExpirationDate.HasValue).ToList<MediaLicense>();
                        video.ExpirationDate = string.Format("{0:g}", licenses.Max(c => c.ExpirationDate.Value));
                    }
                    else
                    {
                        video.ExpirationDate = null;
                    }

                    DataService.SaveUsers(_users);
                }
            }
        }

        void ctrlPlayer_PlayerLoading(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A player error puts the video back to Ready and shows the error text inside the generic
        /// message.
        /// </summary>
        void ctrlPlayer_Error(object sender, ControlPlayerErrorEventArgs e)
        {
            if (sender is Video)
            {
                Video localVideo = (Video)sender;
                localVideo.VideoStatus = Video.Status.Ready;
                ctrlMessage.showMessage(MessageType.Generic, localVideo, null, e.error.Message);
                LogHelper.SaveLog("MainPage:ctrlPlayer_Error: " + e.error.Message);
            }
        }

        /// <summary>
        /// Resumes with the video's own User_Id and saves the new state.
        /// </summary>
        void _videoEventsService_VideoEventServiceResumeDownload(object sender, RoutedEventArgs e)
        {
            if (sender is Video)
            {
                Video localVideo = (Video)sender;

                if (_downloader == null)
                    _downloader = new PlayerOOBDownloader();

                _downloader.ResumeDownload(localVideo.User_Id, localVideo);
                DataService.SaveUsers(_users);
            }
        }

        /// <summary>
        /// Stops any current playback and shows the player's loading state; playback starts only
        /// from MediaLicencer's OK event.
        /// </summary>
        void _videoEventsService_VideoEventServicePlay(object sender, RoutedEventArgs e)
        {
            if (sender is Video)
            {
                ctrlPlayer.StopVideo();
                VisualStateManager.GoToState(this.ctrlPlayer, "onLoadingShow", true);
                MediaLicencer.Validate((Video)sender);
            }
        }

        /// <summary>
        /// Stops the download with the video's own User_Id and saves the new state.
        /// </summary>
        void _videoEventsService_VideoEventServicePauseDownload(object sender, RoutedEventArgs e)
        {
            if (sender is Video)
            {
                Video localVideo = (Video)sender;

                if (_downloader == null)
                    _downloader = new PlayerOOBDownloader();

                _downloader.StopDownload(localVideo.User_Id, localVideo);
                DataService.SaveUsers(_users);
            }
        }

        /// <summary>
        /// Only asks for confirmation; the deletion runs when OK is pressed on the Delete message.
        /// </summary>
        void _videoEventsService_VideoEventServiceDelete(object sender, RoutedEventArgs e)
        {
            if (sender is Video)
            {
                ctrlMessage.showMessage(MessageType.Delete, (Video)sender);
            }
        }

        void _downloader_LogUpdate(object sender, EventArgs e)
        {
        
        }


        /// <summary>
        /// Marks the named video Error when the error names one. The log entry is written only when
        /// the error carries a code.
        /// </summary>
        void _dataProviderService_PlayerEstGetMedia_Error(object sender, PlayerRoutedEventArgs e)
        {
            if (e.ErrorException != null)
            {
                if (e.ErrorException.Identifier != null && e.ErrorException.Identifier.Length > 0)
                {
                    Video localVideo = _users.GetVideo(e.ErrorException.Identifier);
                    if (localVideo != null) localVideo.VideoStatus = Video.Status.Error;
                }

                if (e.ErrorException.Code != null)
                {
                    if (!string.IsNullOrEmpty(e.ErrorException.Identifier))
                    {
                        Video localVideo = _users.GetVideo(e.ErrorException.Identifier);
                        if (localVideo != null) localVideo.VideoStatus = Video.Status.Error;
                    }

                    LogHelper.SaveLog("MainPage:_dataProviderService_DataProviderError " + e.ErrorException.Message);
                }
            }
        }

        bool MaxCountDownloadVideoOk(PlayerMedia playermedia)
        {
            return true;
        }



        /// <summary>
        /// Handles the media data for a queued video: it finds the Synchronizing entry by group,
        /// content and quality, and stores the media data. It then requests ES or PT subtitles when
        /// one is selected, starts the download and removes the entry from the server queue. Data
        /// for a video no longer stored is ignored.
        /// </summary>
        void dataProviderService_PlayerEstGetMedia_Ok(PlayerMedia playermedia, RoutedEventArgs e)
        {
            // Same key that downloadVideo used for the entry, built from the same three values.
            string identifier = Video.GenerateKey(playermedia.Response.group_id, playermedia.Response.content_id, playermedia.Entry.Quality);
            Video localVideo = _users.GetVideo(identifier);

            if (localVideo != null)
            {
                LogHelper.SaveLog("MainPage:dataProviderService_DataProviderLoadedOk");

                if (MaxCountDownloadVideoOk(playermedia))
                {
                    localVideo.setMediaData(playermedia);

                    if (playermedia.DownloadResponse.Response.Media != null && playermedia.DownloadResponse.Response.Media.Subtitles != null && playermedia.DownloadResponse.Response.Media.Subtitles.Selected != "")
                    {

                        Subtitles mSubtitles = playermedia.DownloadResponse.Response.Media.Subtitles;
                        // Only ES and PT are mapped; any other selection requests no subtitle
                        // file.
                        SubOption mSubOption = (mSubtitles.Selected == "ES") ? mSubtitles.Options.ES :
                                    (mSubtitles.Selected == "PT") ? mSubtitles.Options.PT : null;

                        if (mSubOption != null)
                        {
                            _dataProviderService.getSubtitle(mSubOption.External, mSubtitles.Selected, localVideo.Identifier);
                        }
                        

                    }                    

                    // The status is Downloading before Download starts, so progress events
                    // reaching downloader_DownloadProgress update the percentage.
                    localVideo.VideoStatus = Video.Status.Downloading;
                    DataService.SaveUsers(_users);
                    _downloader.Download(_users.CurrentUser.Identifier, localVideo);

                    //check the number of downloading videos

                    //si hay mas de 2 video downloading pausar para que no bloquee siguiente video ( prestaciones solo permite 2 hilos con videos )
                    if (_users.Videos.ToList().Where(c => c.VideoStatus == Video.Status.Downloading).Count() > Config.CurrentConfig.VideoDownloadingCountLimit)
                    {
                        // With a limit of 2 and two videos already downloading, this third one
                        // makes the count 3 and is marked paused; its next progress event then
                        // stops it in downloader_DownloadProgress.
                        localVideo.VideoStatus = Video.Status.DownloadPaused;
                    }
                }
                else
                {
                    _users.RemoveVideo(localVideo);
                    ctrlMessage.showMessage(MessageType.DownloadRaiseLimit);
                }

                // Runs in both branches, after the video has been handled locally.
                _dataProviderService.PlayerEST_RemoveQueue(dicAPI[APIServicesType.PlayerEST_RemoveQueue],
                                                          localVideo.User_Hash,
                                                          localVideo.Group_id,
                                                          localVideo.Content_id,
                                                          localVideo.VideoQuality,
                                                          localVideo.User_Id);

            }
        }

        /// <summary>
        /// The sender is the subtitle request. Only the part of its identifier before the first '-'
        /// is used as the video key, so the lookup matches only keys without a '-'. The subtitle
        /// data is stored on the video and saved.
        /// </summary>
        void _dataProviderService_SubtitlesSuccess(object sender, SubtitlesRoutedEventArgs e)
        {
            DynamicDataRequest postRequest = (DynamicDataRequest)sender;
            string identifier = postRequest.Identifier.Split('-')[0];
            Video localVideo = _users.GetVideo(identifier);
            // The video may have been removed meanwhile.
            if (localVideo == null) return;
            localVideo.ExtSub = e.data;
            DataService.SaveUsers(_users);

        }

        /// <summary>
        /// Turns a queue response into videos. An empty list shows SyncEmpty, and a list with
        /// nothing new shows SyncAllDownloaded, both only for a manual sync. A null list does
        /// nothing, and exceptions are swallowed.
        /// </summary>
        void downloadVideo(ObservableCollection<MediaDownload> collection)
        {
            try
            {
                bool someDownload = false;

                if (collection != null)
                {
                    if (collection.Count == 0 && _showMessageResultSync)
                        ctrlMessage.showMessage(MessageType.SyncEmpty);
                    else
                    {
                        foreach (MediaDownload video in collection)
                        {
                            // The call is on the left so it runs for every item; with someDownload
                            // first, || would skip the remaining items after the first new video.
                            someDownload = downloadVideo(video) || someDownload;
                        }

                        if (!someDownload && _showMessageResultSync)
                            ctrlMessage.showMessage(MessageType.SyncAllDownloaded);
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Adds a new Synchronizing video, requests its media data and returns true. A stored entry
        /// with the same group, content and quality is left alone, and if fully downloaded it is
        /// removed from the server queue again. A null group_id also takes that second branch.
        /// </summary>
        bool downloadVideo(MediaDownload data)
        {
            bool canSync = false;
            try
            {
                if (data.group_id != null &&
                    !_users.ContainsVideo(data.group_id, data.content_id, data.quality))
                {
                    LogHelper.SaveLog("MainPage:downloadVideo: Group_Id " + data.group_id +
                                            " Content_Id " + data.content_id +
                                            " Preferred_dubsub_option " + data.preferred_dubsub_option +
                                            " Quality " + data.quality);

                    Video localVideo = new Video(data.group_id, data.content_id, data.preferred_dubsub_option, data.quality, data.user_id, data.user_hash, data.img);
                    localVideo.VideoStatus = Video.Status.Synchronizing;

                    // Added before the request so the GetMedia response can find it by key.
                    _users.AddVideo(localVideo);

                    try
                    {
                        _dataProviderService.PlayerEST_DownloadGetMedia_WithData(dicAPI[APIServicesType.PlayerEST_DownloadGetMedia],
                                                                         localVideo.Identifier,
                                                                         data.user_id, data.user_hash,
                                                                         _users.CurrentUser.HKS, data.group_id, data.content_id,
                                                                         data.preferred_dubsub_option,
                                                                         data.quality, _users.CurrentUser.UserToken,
                                                                         "smooth_streaming",
                                                                        _users.CurrentUser.Region);
                    }
                    catch (Exception)
                    {
                    }

                    showVideos();
                    canSync = true;
                }
                else
                {
                    LogHelper.SaveLog("MainPage:downloadVideo: AlreadyDownloaded Group_Id " + data.group_id +
                    " Content_Id " + data.content_id +
                    " Preferred_dubsub_option " + data.preferred_dubsub_option +
                    " Quality " + data.quality);
                    Video video = _users.GetVideo(Video.GenerateKey(data.group_id, data.content_id, data.quality));
                    if (video != null)
                    {
                        if (video.PercentDownloaded == 100)
                        {
                            try
                            {
                                _dataProviderService.PlayerEST_RemoveQueue(dicAPI[APIServicesType.PlayerEST_RemoveQueue],
                                                   video.User_Hash,
                                                    video.Group_id,
                                                    video.Content_id,
                                                    video.VideoQuality,
                                                    video.User_Id);
                            }
                            catch (Exception)
                            {
                            }
                        }
                       
                    }
                }

                // Raised for the video count after every call, whether or not a video was added.
                OnPropertyChanged(new PropertyChangedEventArgs("VideosCount"));

            }
            catch
            {

            }
            return canSync;
        }

        /// <summary>
        /// Ignores unknown videos. A Downloading video gets the downloader's total percentage and
        /// is completed at 100 or more. A DownloadPaused video has its download stopped, which is
        /// how pauses set elsewhere take effect; other statuses are ignored.
        /// </summary>
        void downloader_DownloadProgress(object sender, PIFFDownloadProgressEventArgs e)
        {

            Video localVideo = _users.GetVideo(e.Video_Identifier);

            if (localVideo != null)
            {

                switch (localVideo.VideoStatus)
                {
                    case Video.Status.Downloading:
                        localVideo.PercentDownloaded = e.TotalPercentDownloaded;

                        if (localVideo.PercentDownloaded >= 100)
                        {
                            localVideo.SetCompleteDownload();
                        }
                        break;

                    case Video.Status.DownloadPaused:
                        _downloader.StopDownload(_users.CurrentUser.Identifier, localVideo);
                        break;
                }
            }
        }

        /// <summary>
        /// Marks the video complete and saves it, sends the download tracking entry if the video
        /// kept one, then removes the video from the server queue. Any exception ends this
        /// handler silently.
        /// </summary>
        void _downloader_DownloadComplete(object sender, PIFFDownloadProgressEventArgs e)
        {
            try
            {
                Video localVideo = _users.GetVideo(e.Video_Identifier);

                if (localVideo != null)
                {
                    localVideo.SetCompleteDownload();
                    DataService.SaveUsers(_users);

                    if (localVideo.TrackingUrl != null)
                    {
                        _dataProviderService.track(localVideo.TrackingUrl);
                    }

                    _dataProviderService.PlayerEST_RemoveQueue(dicAPI[APIServicesType.PlayerEST_RemoveQueue],
                                                               localVideo.User_Hash,
                                                                localVideo.Group_id,
                                                                localVideo.Content_id,
                                                                localVideo.VideoQuality,
                                                                localVideo.User_Id);
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Stores the bitrates and KID reported by the downloader; refreshExpirationDate later uses
        /// this KID to find licenses.
        /// </summary>
        void downloader_DownloadAssetDataUpdated(object sender, PIFFDownloadAssetDataUpdatedEventArgs e)
        {

            Video localVideo = _users.GetVideo(e.Video_Identifier);

            if (localVideo != null)
            {
                localVideo.VideoBitrate = e.AssetData.VideoBitrate;
                localVideo.AudioBitrate = e.AssetData.AudioBitrate;
                localVideo.KID = e.AssetData.KID;
                DataService.SaveUsers(_users);
            }

        }

        /// <summary>
        /// A download error sets the video to DownloadPaused, saves and shows DownloadError;
        /// unknown videos are ignored.
        /// </summary>
        void _downloader_DownloadError(object sender, PIFFDownloadProgressEventArgs e)
        {

            Video localVideo = _users.GetVideo(e.Video_Identifier);

            if (localVideo != null)
            {
                localVideo.VideoStatus = Video.Status.DownloadPaused;
                DataService.SaveUsers(_users);
                ctrlMessage.showMessage(MessageType.DownloadError);
            }
        }

        /// <summary>
        /// Rebinds the list to _users.Videos and refreshes both counters; does nothing while _users
        /// is null.
        /// </summary>
        void showVideos()
        {
            if (_users != null)
            {
                try
                {
                    // Items.Clear is not allowed while ItemsSource is set, so after the first bind
                    // it throws and the catch absorbs it.
                    cmbVideos.Items.Clear();
                }
                catch
                {
                }

                cmbVideos.ItemsSource = _users.Videos;
                ctrlPlayer.VideosCount = _users.Videos.Count;
                ctrlHeaderListBox.refreshVideosCount(_users.Videos.Count);
                LogHelper.SaveLog("MainPage:showVideos: " + _users.Videos.Count);
            }
        }

        /// <summary>
        /// Escape only leaves full screen, because the toggle runs only when IsFullScreen is true.
        /// Space toggles play and pause.
        /// </summary>
        private void UserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    if (Application.Current.Host.Content.IsFullScreen)
                        Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
                    break;
                case System.Windows.Input.Key.Space:
                    ctrlPlayer.PlayToPauseAndPauseToPlay();

                    break;

            }
        }

        /// <summary>
        /// Sets every label from the current translations and rebuilds the download limit. Without
        /// a translate service it does nothing.
        /// </summary>
        public void TranslateUI()
        {
            if (translateService != null)
            {

                // Keeps the in-memory copy of the translations current for a kept session, so it
                // is saved with the user.
                if (isLogin != null && (bool)isLogin && _users.CurrentUser.SessionKeepAlive)
                    _users.CurrentUser.Translations = translateService.Get().ToString();
                this.btnSync.Content = translateService.Translate("app_btn_sync");
                this.txtSyncMessage.Text = translateService.Translate("app_sync");
                lblButtonPlay = translateService.Translate("app_video_btn_play");
                lblButtonPause = translateService.Translate("app_video_btn_pause");
                lblButtonResume = translateService.Translate("app_video_btn_resume");
                lblButtonRenew = translateService.Translate("app_video_btn_renew");

                lblVideoDownloading = string.Format("{0} ", translateService.Translate("app_video_btn_downloading"));
                lblAquisitionDate = string.Format("{0}: ", translateService.Translate("app_video_adquisitionDate"));
                lblExpirationDate = string.Format("{0}: ", translateService.Translate("video_expiratedDate"));
                lblExpiredAt = string.Format("{0}: ", translateService.Translate("video_expiratedAt"));
                lblVideoSyncMessage = translateService.Translate("app_video_sync_message");
                lblVideoErrorMessage = translateService.Translate("message_description_generic");
                lblSeason = string.Format("{0} ", translateService.Translate("app_video_season"));
                lblEpisode = string.Format("{0} ", translateService.Translate("app_video_episode"));
                int res;
                // A missing, non-numeric or out-of-range translation falls back to the configured
                // default; "5" gives 5, while "five" gives the default.
                try
                {
                    res = Int32.Parse(translateService.Translate("brief_dwnlds_maxlimit"));
                }
                catch
                {
                    res = Config.CurrentConfig.DownloadRaiseLimitBriefcaseDefault;
                }
                dicDownloadRaiseLimit = new Dictionary<string, int>();
                dicDownloadRaiseLimit.Add("briefcase", res);

            } // if translationService != null
        }
        
    }
}
