using Microsoft.MediaPlatform.EnhancedMovies.Cache;
using Microsoft.Web.Media.SmoothStreaming;
using PlayerOOB.Data;
using PlayerOOB.Data.Parser.Entities;
using PlayerOOB.Helper;
using PlayerOOB.UI.Entity;
using PlayerOOB.UI.Service;
using PlayerOOB.UI.Service.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PlayerOOB.UI
{
    public partial class ControlPlayer : UserControl
    {
        #region Properties
        /// <summary>
        /// Inicia la logica de los Estados Visibles y Ocultos de la controlbar
        /// </summary>
        public static readonly DependencyProperty blnVisibilityListBoxManagerProperty =
            DependencyProperty.Register("blnVisibilityListBoxManager", typeof(bool), typeof(ControlPlayer),
            new PropertyMetadata(true, blnVisibilityListBoxManagerPropertyChanged));

        /// <summary>
        /// Indica que se muestra el SmoothStreamingQualityMonitorPanel
        /// </summary>
        /// 
        public bool SmoothStreamingQualityDebugEnabled { get; set; }

        // Visual States
        private const string cVisualState_onNormal = "onNormal";
        private const string cVisualState_onPauseShowFullScreen = "onPauseShowFullScreen";
        private const string cVisualState_onPlayerShow = "onPlayerShow";
        private const string cVisualState_onLoadingShow = "onLoadingShow";
        private const string cVisualState_onPlayerVideoShow = "onPlayerVideoShow";
        private const string cVisualState_onHide = "onHide";
        private const string cVisualState_onShow = "onShow";

        public PlayerInitparams initParams;
        private ITranslateService translateService;
        public PlayerController playerController;

        private int _videosCount = 0;

        /// <summary>
        /// Obtiene o Establece el Cantidad de videos que tiene la reproduccion episodio siguiente o temporada siguiente
        /// </summary>
        public int VideosCount
        {
            get
            {
                return _videosCount;
            }
            set
            {
                _videosCount = value;
                this.ctrlBar.refreshVideosCount(value);
            }
        }

        private Entity.Video _currentVideo;
        /// <summary>
        /// Obtiene el video que esta en reproduccion
        /// </summary>
        public Entity.Video CurrentVideo
        {
            get
            {
                return this._currentVideo;
            }
        }

        private Dictionary<int, int> _subtitleTimerInterval;
        private DispatcherTimer _subtitleTimer;

        /// <summary>
        /// propiedad que recibe informacion cuando el control cambia el estado
        /// </summary>
        public event EventHandler<PlayerStateChangeEventArgs> onStateChange;

        /// <summary>
        /// Propiedad que recibe informacion cuando el puntero esta sobre el control 
        /// </summary>
        public bool blnVisibilityListBoxManager
        {
            get { return (bool)GetValue(blnVisibilityListBoxManagerProperty); }
            set { SetValue(blnVisibilityListBoxManagerProperty, value); }
        }

        private void blnVisibilityListBoxManagerPropertyChanged(bool value)
        {
        }

        private static void blnVisibilityListBoxManagerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ControlPlayer controlPlayer = d as ControlPlayer;
            controlPlayer.blnVisibilityListBoxManagerPropertyChanged((bool)e.NewValue);
        }

        /// <summary>
        /// Despachador Timer que muestra el estado de pausa luego de un intervalo
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerPauseShow = null;

        /// <summary>
        /// Despachador Timer que usa el controlbar cuando entra el puntero en modo de Pantalla completa
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerControlBarFullScreen = null;

        /// <summary>
        /// Despachador Timer que usa el controlbar cuando entra el puntero en modo normal
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _timerControlBarNormalScreen = null;

        /// <summary>
        /// Label para controlbar cuando la reproduccion es en vivo
        /// </summary>
        public string LiveDurationLabel = "LIVE";

        private int _playermedia_oldState = -1;
        #endregion //Properties

        #region Events

        /// <summary>
        /// Evento que reporta errores del USER CONTROL 
        /// </summary>
        public event EventHandler<PlayerOOB.Data.ControlPlayerErrorEventArgs> Error;

        /// <summary>
        /// Evento que se ejecuta cuando el control esta luego de llamar el metodo Play en modo Loading
        /// </summary>
        public event EventHandler<EventArgs> PlayerLoading;

        /// <summary>
        /// Evento que se ejecuta cuando el control es pausado por el usuario 
        /// </summary>
        public event EventHandler<EventArgs> Pause;

        /// <summary>
        /// Evento que se ejecuta cuando el control es detenido por el usuario
        /// </summary>
        public event EventHandler<EventArgs> Stop;

        /// <summary>
        /// Evento que se lanza cuando el playlis tiene el campor MagicKey indicando que la licencia ya fue cargada 
        /// </summary>
        public event EventHandler<EventArgs> KIDReady;

        /// <summary>
        /// Evento que se lanza cuando el usuario cambia el volume del video
        /// </summary>
        public event EventHandler<EventArgs> onVolumeChange;

        /// <summary>
        /// Evento que se lanza cuando el usuario le da mute al control 
        /// </summary>
        public event EventHandler<EventArgs> onMuteChange;

        /// <summary>
        /// Evento que se se lanza cuando el control comienza a transmitir el video
        /// </summary>
        public event EventHandler<EventArgs> onOpened;

        /// <summary>
        /// Evento que se lanza cuando el usuario quiere ver los videos
        /// </summary>
        public event EventHandler<EventArgs> MyVideosClick;

        /// <summary>
        /// Evento que se lanza cuando se necesita una licencia
        /// </summary>
        public event EventHandler<EventArgs> OnReacquireLicense;
        #endregion

        public ControlPlayer()
        {
            InitializeComponent();
            // The saved volume, or 50 when none is stored, is applied through the volume property,
            // which also raises onVolumeChange and writes the value back.
            volume = double.Parse(LocalStorageService.LoadDataInSettings("volume", 50).ToString());

            //Formularios Timer
            _timerControlBarFullScreen = new DispatcherTimer();
            _timerControlBarFullScreen.Tick += _timerControlBarFullScreen_Tick;

            _timerControlBarNormalScreen = new DispatcherTimer();
            _timerControlBarNormalScreen.Tick += delegate { if (doOnHide()) _timerControlBarNormalScreen.Stop(); };

            //Asignar a MediaElement
            mediaPlayer.AutoPlay = true;
            mediaPlayer.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(mediaPlayer_MediaFailed);
            mediaPlayer.MediaOpened += new RoutedEventHandler(mediaPlayer_MediaOpened);
            mediaPlayer.CurrentStateChanged += new RoutedEventHandler(mediaPlayer_CurrentStateChanged);
            mediaPlayer.ManifestReady += new EventHandler<EventArgs>(mediaPlayer_ManifestReady);
            mediaPlayer.BufferingProgressChanged += mediaPlayer_BufferingProgressChanged;
            mediaPlayer.MediaEnded += mediaPlayer_MediaEnded;

            _timerPauseShow = new DispatcherTimer();
            // While the video is paused, the pause screen appears after 5 seconds without mouse
            // movement.
            _timerPauseShow.Interval = TimeSpan.FromMilliseconds(5000);
            _timerPauseShow.Tick += _timerPauseShow_Tick;

            this.buttonCortina.MouseMove += buttonCortina_MouseMove;

            _subtitleTimerInterval = new Dictionary<int, int>();
            _subtitleTimer = new DispatcherTimer();
            // Empties the subtitle once its display interval has passed.
            _subtitleTimer.Tick += delegate { lblSubtitle.Text = ""; };

            ctrlBar.Player = this;
            ctrlBar.VideosClick += ctrlBar_VideosClick;

            ctrlMessageBox.ShowTime = Config.CurrentConfig.ShowTimeMessage;

            this.Loaded += ControlPlayer_Loaded;

            VisualStateManager.GoToState(this, ControlPlayer.cVisualState_onNormal, true);
        }

        void _timerPauseShow_Tick(object sender, EventArgs e)
        {
            _timerPauseShow.Stop();
            // If the video is not paused when the timer fires, it keeps checking every 5 seconds
            // until it is.
            if (mediaPlayer.CurrentState == SmoothStreamingMediaElementState.Paused) VisualStateManager.GoToState(this, cVisualState_onPauseShowFullScreen, false);

            else _timerPauseShow.Start();
        }


        void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            LogHelper.SaveLog("ControlPlayer:MediaEnded");
        }


        #region Formularios Events

        void _timerControlBarFullScreen_Tick(object sender, EventArgs e)
        {
            // doOnHide always returns true, so the full-screen timer hides the bar once and then
            // stops.
            if (doOnHide()) _timerControlBarFullScreen.Stop();
        }

        void ctrlBar_VideosClick(object sender, EventArgs e)
        {
            if (MyVideosClick != null) MyVideosClick(this, new EventArgs());
        }

        void ControlPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // initParams and playerController exist only after Loaded; mouse handlers and
            // play/pause that run earlier would find them null.
            initParams = new PlayerInitparams();
            playerController = new PlayerController(mediaPlayer);
        }

        void loadSubs()
        {

            // A video without external subtitles hides the subtitle area and leaves any earlier
            // markers on the element.
            if (_currentVideo.ExtSub == null)
            {
                VisualStateManager.GoToState(this, "hideSubtitles", true);
                return;
            }

            // Markers and intervals are cleared together so that every marker time always has a
            // matching interval entry.
            mediaPlayer.Markers.Clear();
            _subtitleTimerInterval.Clear();

            VisualStateManager.GoToState(this, "showSubtitles", false);

            _currentVideo.ExtSub.SubtitleItems.ForEach(i =>
           {
               var sub = new StringBuilder();
               // Every line, the last included, is followed by "<br>".
               i.Lines.ForEach(c => sub.Append(c).Append("<br>"));

               var marker = new TimelineMarker();
               marker.Text = sub.ToString();
               // StartTime is read as milliseconds.
               marker.Time = new TimeSpan(0, 0, 0, 0, i.StartTime);

               // Keys are start times in milliseconds, and values are how long the text stays on
               // screen: StartTime 12500 and EndTime 15000 store 2500. Dictionary.Add throws if
               // two subtitles share a start time.
               _subtitleTimerInterval.Add(i.StartTime, i.EndTime - i.StartTime);
               mediaPlayer.Markers.Add(marker);
           });

            VisualStateManager.GoToState(this, "showSubtitles", true);
        }

        void ssmePlayer_MarkerReached(object sender, TimelineMarkerRoutedEventArgs e)
        {
            // Each marker restarts the clear timer, so a new subtitle replaces the previous one
            // and the last one shown is blanked after its own duration.
            if (_subtitleTimer.IsEnabled) _subtitleTimer.Stop();
            if (_subtitleTimerInterval.Count > 0)
            {
                // The marker time is turned back into the integer milliseconds it was built from
                // in loadSubs, so the lookup key matches the subtitle's StartTime; a subtitle
                // starting at 12500 ms gets a marker at 00:00:12.5, whose TotalMilliseconds
                // "12500" parses back to 12500 and yields that subtitle's display length.
                _subtitleTimer.Interval = new TimeSpan(0, 0, 0, 0, _subtitleTimerInterval[int.Parse(e.Marker.Time.TotalMilliseconds.ToString())]);

            }

            // The timer is started even when no intervals are stored; it then keeps whatever
            // Interval it last had.
            _subtitleTimer.Start();
            // Marker text holds the subtitle lines joined with "<br>", which the HtmlTextBlock
            // renders as line breaks after HTML entities are decoded.
            lblSubtitle.Text = HttpUtility.HtmlDecode(e.Marker.Text);

        }

        void mediaPlayer_BufferingProgressChanged(object sender, RoutedEventArgs e)
        {

        }

        void mediaPlayer_ManifestReady(object sender, EventArgs e)
        {
            // The KID and licence URL are read from the manifest's protection header only when the
            // video does not carry a KID yet, so this runs once per video and raises KIDReady with
            // the video as sender.
            if (!_currentVideo.HasKID && mediaPlayer.ManifestInfo != null && mediaPlayer.ManifestInfo.ProtectionInfo != null)
            {
                ProtectionInfo protectionInfo = mediaPlayer.ManifestInfo.ProtectionInfo;
                byte[] PlayReadyInitiatorHeader = protectionInfo.ProtectionHeader.ProtectionData;
                // The protection data is decoded as UTF-16 text before the XML tags are searched
                // as plain strings.
                string strPlayReadyInitiatorHeader = Encoding.Unicode.GetString(PlayReadyInitiatorHeader, 0, PlayReadyInitiatorHeader.Length);
                int s = strPlayReadyInitiatorHeader.IndexOf("<KID>");
                int x = strPlayReadyInitiatorHeader.IndexOf("</KID>");
                // The offset 5 is the length of "<KID>", so the substring is the text between the
                // opening and closing tags; with "<KID>" at index 10 and "</KID>" at 40, this
                // takes 25 characters starting at 15.
                string magicKey = strPlayReadyInitiatorHeader.Substring(s + 5, x - s - 5);
                s = strPlayReadyInitiatorHeader.IndexOf("<LA_URL>");
                x = strPlayReadyInitiatorHeader.IndexOf("</LA_URL>");
                // The offset 8 is the length of "<LA_URL>", which the same opening/closing
                // arithmetic uses. The licence URL is optional in the header.
                string magicKeyUrl = s < 0 ? null : strPlayReadyInitiatorHeader.Substring(s + 8, x - s - 8);
                _currentVideo.KID = magicKey;
                _currentVideo.LA_URL = magicKeyUrl;

                if (KIDReady != null)
                    KIDReady(_currentVideo, new EventArgs());

                LogHelper.SaveLog("ControlPlayer:mediaPlayer_ManifestReady");

            }


            // Every video and audio track whose bitrate text equals the stored choice is selected,
            // so the chosen quality is pinned. When nothing matches, the stream keeps its default
            // selection.
            foreach (SegmentInfo sI in mediaPlayer.ManifestInfo.Segments)
            {
                foreach (StreamInfo sSt in sI.AvailableStreams)
                {
                    foreach (TrackInfo tI in sSt.AvailableTracks)
                    {
                        // Tracks of other stream types, such as text, are left untouched.
                        if (sSt.Type == System.Windows.Media.MediaStreamType.Video)
                        {
                            if (tI.Bitrate.ToString() == _currentVideo.VideoBitrate)
                            {
                                sSt.SelectTracks(new List<TrackInfo> { tI }, true);
                            }
                        }
                        else if (sSt.Type == System.Windows.Media.MediaStreamType.Audio)
                        {
                            if (tI.Bitrate.ToString() == _currentVideo.AudioBitrate)
                            {
                                sSt.SelectTracks(new List<TrackInfo> { tI }, true);
                            }
                        }
                    }
                }
            }
        }

        #region MiemdiaPlayerEvents

        void mediaPlayer_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            if (onStateChange != null)
            {
                // Subscribers get the previous and new states as integers; the first change
                // reports -1 as the old state.
                onStateChange(this, new PlayerStateChangeEventArgs(_playermedia_oldState, (int)mediaPlayer.CurrentState));
                // The old state is only updated while someone is subscribed, so a late subscriber
                // sees the state from the last reported change and not the latest one.
                _playermedia_oldState = (int)mediaPlayer.CurrentState;
            }
        }

        void mediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // AutoPlay is on already, and this call also starts playback explicitly when the media
            // opens.
            mediaPlayer.Play();
            VisualStateManager.GoToState(this, cVisualState_onPlayerShow, true);
            // The one-time message is shown only the first time a live purchase opens, and the
            // marker records that it has been shown.
            if (_currentVideo.FirstTimeToShow() && _currentVideo.Purchase_type == PurchaseType.Live)
            {
                _currentVideo.FirstTimeShowed();
                this.ctrlMessageBox.Show();
                _currentVideo.NewLicense = false;
            }

            LogHelper.SaveLog("ControlPlayer:mediaPlayer_MediaOpened");

            // Removed first, so each MediaOpened leaves a single subscription to MarkerReached.
            mediaPlayer.MarkerReached -= new TimelineMarkerRoutedEventHandler(ssmePlayer_MarkerReached);
            mediaPlayer.MarkerReached += new TimelineMarkerRoutedEventHandler(ssmePlayer_MarkerReached);
            // Subtitles are loaded after the handler is attached, so markers that are reached
            // right away are already handled.
            loadSubs();

            if (onOpened != null)
                onOpened(_currentVideo, new EventArgs());
        }

        void mediaPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            LogHelper.SaveLog("ControlPlayer:mediaPlayer_MediaFailed: " + e.ErrorException.Message);

            // This error code sends a request for a new licence for the current video. All other
            // failures go to the Error event.
            if (e.ErrorException.Message.Substring(0, 4) == "6028") // Licencia Invalida o se ha perdido
            {
                if (OnReacquireLicense != null)
                    OnReacquireLicense(_currentVideo, null); // Solicitar nueva licencia
            }

            else if (this.Error != null)
                this.Error(_currentVideo, new PlayerOOB.Data.ControlPlayerErrorEventArgs(e.ErrorException));
        }

        #endregion

        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Inicia y Carga en video que se le entrega como parametro mas la licencia addquirerService que se le entrega tambien como parametro.
        /// </summary>
        /// <param name="user">Usuario para el cual se debe cargar el control para descargar el el video</param>
        /// <param name="video">Video que debe reproducir</param>
        /// <param name="deviceId">Identificador personalizado del cliente del control</param>
        public void Play(Entity.User user, Entity.Video video, string deviceId)
        {
            // The current video has to be set first, because ManifestReady, MediaOpened and
            // MediaFailed all read it.
            this._currentVideo = video;

            if (PlayerLoading != null)
                PlayerLoading(this, new EventArgs());

            var assetIdentifier = video.Identifier;
            var userRootPath = PlayerOOBDownloader.GetUserRootPath(user.Identifier);

            List<Uri> uris = new List<Uri>();
            uris.Add(video.GetVideoUri());

            // The asset ties the cache to the user's own root folder and to the chosen video and
            // audio bitrates.
            AssetInfo asset = new AssetInfo(assetIdentifier, userRootPath, uris, null, 50, video.VideoBitrate, video.AudioBitrate);

            SmoothStreamingCacheImpl realCacheImplementation = new SmoothStreamingCacheImpl(asset, mediaPlayer);
            // The cache must be attached before SmoothStreamingSource is set, so that the manifest
            // and chunks are served through it.
            mediaPlayer.SmoothStreamingCache = realCacheImplementation;

            Uri licenseServerOverride = new Uri(video.Server_url, UriKind.RelativeOrAbsolute);

            // Without a usable licence, a new one is requested, and opening the stream still goes
            // ahead.
            if (!video.hasUsableLicense())
            {
                if (OnReacquireLicense != null)
                    OnReacquireLicense(video, null);  // Solicitar nueva licencia
            }

            mediaPlayer.LicenseAcquirer.LicenseServerUriOverride = licenseServerOverride;
            // The custom data is a JSON object; Challenge is placed in it without quotes, so it
            // must already be valid JSON, while the device id is quoted as a string.
            mediaPlayer.LicenseAcquirer.ChallengeCustomData = @"{""customdata"": " + video.Challenge + @", ""device_id"":""" + deviceId + @"""}";
            // Setting the source starts opening the media, so the licence settings above have to
            // be in place first.
            mediaPlayer.SmoothStreamingSource = video.GetVideoUri();

            LogHelper.SaveLog("ControlPlayer:Play: " + video.Server_url + " " + mediaPlayer.LicenseAcquirer);

        }
        #endregion

        #region Metodos Privados

        void ctrlBar_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseOverLogic("ctrlbar_mouseenter");
        }

        void ctrlBar_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseOverLogic("ctrlbar_mouseleave");
        }

        void ctrlBar_MouseMove(object sender, MouseEventArgs e)
        {
            mouseOverLogic("ctrlbar_mousemove");
        }

        /// <summary>
        /// Metodo que toma los eventos enviados por los controles y concluye cual debe ser el estado visible u oculto de los mismo 
        /// </summary>
        /// <param name="eventName">Evento que se envia</param>
        /// 
        public void mouseOverLogic(string eventName)
        {
            // While the loading spinner state is active, mouse events never show or hide the bar.
            if (getCurrentStatusName() != cVisualState_onLoadingShow)
            {
                //Pantalla Completa
                if (isFullScreen == true)
                {
                    _timerControlBarFullScreen.Stop();
                    _timerControlBarNormalScreen.Stop();

                    if (initParams.ControlbarVisibilityFullScreen == true)
                    {
                        doOnShow();

                        // Events over the bar or the quality list keep the bar shown with no hide
                        // timer. Any other event, such as moving over the video, starts the
                        // auto-hide countdown.
                        switch (eventName)
                        {
                            case "ctrbar_cmbqualities_item_mouseenter":
                            case "ctrbar_cmbqualities_item_mousemove":
                                break;

                            case "ctrbar_cmbqualities_mouseenter":
                            case "ctrbar_cmbqualities_mouseleave":
                            case "ctrlbar_mouseenter":
                            case "ctrlbar_mousemove":
                                break;

                            default:
                                // An interval of 0 or less keeps the bar visible until another
                                // event hides it.
                                if (initParams.ControlbarVisibilityIntervalFullScreen > 0)
                                {
                                    _timerControlBarFullScreen.Stop();
                                    _timerControlBarFullScreen.Interval = TimeSpan.FromMilliseconds(initParams.ControlbarVisibilityIntervalFullScreen);
                                    _timerControlBarFullScreen.Start();
                                }
                                break;
                        }
                    }
                    else
                    {
                        doOnHide();
                    }
                }
                //Pantalla Normal
                else
                {
                    _timerControlBarFullScreen.Stop();
                    _timerControlBarNormalScreen.Stop();

                    if (initParams.ControlbarVisibilityNormalScreen == true)
                    {
                        doOnShow();

                        // In normal screen the quality list's own enter and leave events also
                        // start the countdown, unlike in full screen.
                        switch (eventName)
                        {
                            case "ctrbar_cmbqualities_item_mouseenter":
                            case "ctrbar_cmbqualities_item_mousemove":
                            case "ctrlbar_mouseenter":
                            case "ctrlbar_mousemove":
                                break;

                            default:
                                if (initParams.ControlbarVisibilityIntervalNormalScreen > 0)
                                {
                                    _timerControlBarNormalScreen.Stop();
                                    _timerControlBarNormalScreen.Interval = TimeSpan.FromMilliseconds(initParams.ControlbarVisibilityIntervalNormalScreen);
                                    _timerControlBarNormalScreen.Start();
                                }
                                break;
                        }
                    }
                    else
                    {
                        doOnHide();
                    }
                }
            }
        }

        /// <summary>
        /// Metodo que destaca la logica que se ejecuta una vez se debe esconder la barra de control
        /// </summary>
        /// <returns>True para saber que ya se ejuto y el metodo de Forms Timer puede parar con este evento</returns>
        private bool doOnHide()
        {
            hideCursor();
            VisualStateManager.GoToState(this, cVisualState_onPlayerVideoShow, true);
            // ctrlBar's own states are switched in addition to this control's state.
            VisualStateManager.GoToState(this.ctrlBar, cVisualState_onHide, false);
            blnVisibilityListBoxManager = false;
            return true;
        }

        /// <summary>
        /// Metodo que destaca la logica que se ejecuta una vez se debe mostrar la barra de control
        /// </summary>
        /// <returns>True para saber que ya se ejuto y el metodo de Forms Timer puede parar con este evento</returns>
        private bool doOnShow()
        {
            showCursor();
            VisualStateManager.GoToState(this, cVisualState_onPlayerShow, true);
            VisualStateManager.GoToState(this.ctrlBar, cVisualState_onShow, true);
            blnVisibilityListBoxManager = true;
            return true;
        }

        private void showCursor()
        {
            this.Cursor = Cursors.Arrow;
        }

        private void hideCursor()
        {
            this.Cursor = Cursors.None;
        }

        private string getCurrentStatusName()
        {
            try
            {
                // An empty string is returned when the group or its current state is missing,
                // because the exception from the null state is swallowed.
                VisualState _CurrentState = this.FindVisualStateGroupByName("ControlStates").CurrentState;
                return _CurrentState.Name;
            }
            catch
            {
                return "";
            }
        }

        public VisualStateGroup FindVisualStateGroupByName(string name)
        {
            VisualStateGroup oVSG = null;

            try
            {
                DependencyObject doRoot = LayoutRoot;
                // The state groups are declared on LayoutRoot and not on the UserControl itself,
                // so they are looked up there.
                if (doRoot != null && VisualStateManager.GetVisualStateGroups(doRoot as FrameworkElement) != null)
                {
                    foreach (VisualStateGroup vsg in VisualStateManager.GetVisualStateGroups(doRoot as FrameworkElement))
                    {
                        if (vsg.Name == name)
                        {
                            oVSG = vsg;
                            break;
                        }
                    }
                }

            }
            catch
            {
            }

            return oVSG;
        }

        /// <summary>
        /// Obtener un valor mayor a 0 si el control no esta cerrado. 
        /// </summary>
        public double duration
        {
            get
            {
                double duration = 0;

                // NaturalDuration is read only when the element is not Closed, and 0 is returned
                // otherwise.
                if (mediaPlayer.CurrentState != SmoothStreamingMediaElementState.Closed)
                {
                    duration = mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds;
                }

                return duration;
            }
        }

        /// <summary>
        /// Obtener o Establecer si el control debe estar mute 
        /// </summary>
        public bool isMuted
        {
            get
            {
                return mediaPlayer.IsMuted;
            }
            set
            {
                mediaPlayer.IsMuted = value;

                if (onMuteChange != null)
                    onMuteChange(this, new EventArgs());

                // The mute flag is stored, but the constructor restores only the volume.
                LocalStorageService.SaveDataInSettings("isMuted", value);
            }
        }

        /// <summary>
        /// Obtener o Establecer el valor del volumen para el control entre 0.0 
        /// y 100.0, es equivalente a les propiedad del mediaplayer.
        /// </summary>
        public double volume
        {
            get
            {
                // The element's volume runs from 0 to 1, and here it is exposed as 0 to 100: 0.5
                // becomes 50.
                return mediaPlayer.Volume * 100;
            }
            set
            {
                mediaPlayer.Volume = value / 100;

                if (onVolumeChange != null)
                    onVolumeChange(this, new EventArgs());

                LocalStorageService.SaveDataInSettings("volume", value);
            }
        }

        /// <summary>
        /// Obtener o establecer si el control esta en pantalla completa
        /// </summary>
        public bool isFullScreen
        {
            get { return Application.Current.Host.Content.IsFullScreen; }
            // Setting full screen is internal, so outside the assembly the only way in is a click
            // with the "fullscreen" default action.
            internal set { Application.Current.Host.Content.IsFullScreen = value; }
        }

        /// <summary>
        /// Pausa el video que esta en cola de trasnmision siempre y cuando el control este en modo Play
        /// </summary>
        public void pause()
        {
            playerController.pause();
            // The pause overlay gets the total duration formatted as hh:mm:ss, and the timer then
            // shows it after 5 seconds of stillness.
            ctrlPause.LoadPauseInfo(this._currentVideo, mediaPlayer.NaturalDuration.TimeSpan.ToString(@"hh\:mm\:ss"));
            _timerPauseShow.Start();

        }

        /// <summary>
        /// Inicia el control del video luego de estar en pausa
        /// </summary>
        public void play()
        {
            playerController.play();
            VisualStateManager.GoToState(this, cVisualState_onPlayerShow, false);
        }
        #endregion

        void ctrlPause_MouseEnter(object sender, MouseEventArgs e)
        {
            mouseOverLogic("ctrlpause_mouseenter");
        }

        void ctrlPause_MouseLeave(object sender, MouseEventArgs e)
        {
            mouseOverLogic("ctrlpause_mouseleave");
        }

        void ctrlPause_MouseMove(object sender, MouseEventArgs e)
        {
            mouseOverLogic("ctrlpause_mousemove");
            // Moving over the pause overlay brings back the player view and restarts the 5-second
            // countdown.
            VisualStateManager.GoToState(this, cVisualState_onPlayerShow, false);
            _timerPauseShow.Stop();
            _timerPauseShow.Start();
        }

        void mediaPlayer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // defaultAction "none" ignores clicks, "play" only pauses, "fullscreen" enters full
            // screen if allowed, and any other value is treated as a URI to navigate to.
            switch (initParams.defaultAction)
            {
                case "none":
                    return;
                case "play":
                    if (mediaPlayer.CurrentState == SmoothStreamingMediaElementState.Playing) pause();
                    break;
                case "fullscreen":
                    if (initParams.allowFullScreen == true && isFullScreen == false) isFullScreen = true;
                    break;
                default:
                    HtmlPage.Window.Navigate(new Uri(initParams.defaultAction, UriKind.RelativeOrAbsolute), initParams.linkTarget);
                    break;
            }
        }

        void mediaPlayer_MouseMove(object sender, MouseEventArgs e)
        {
            mouseOverLogic("mediaplayer_mousemove");
        }

        void buttonCortina_MouseMove(object sender, MouseEventArgs e)
        {
            if (mediaPlayer.CurrentState == SmoothStreamingMediaElementState.Paused)
            {
                VisualStateManager.GoToState(this, cVisualState_onPlayerShow, false);
                _timerPauseShow.Stop();
                _timerPauseShow.Start();
            }
        }



        public void StopVideo()
        {
            try
            {
                ((SmoothStreamingCacheImpl)this.mediaPlayer.SmoothStreamingCache).Dispose();
                this.mediaPlayer.Stop();

            }
            catch (Exception) { }

            VisualStateManager.GoToState(this, cVisualState_onNormal, true);
        }

        /// <summary>
        /// Pausa el control desde el mediaPlayer
        /// </summary>
        public void PlayToPauseAndPauseToPlay()
        {
            // Finished or Paused resumes, Playing or Buffering pauses, and any other state does
            // nothing.
            if (playerController.playerState == (int)PlayerState.Finished || playerController.playerState == (int)PlayerState.Paused)
            {
                play();
            }
            else if (playerController.playerState == (int)PlayerState.Playing || playerController.playerState == (int)PlayerState.Buffering)
            {
                pause();
            }
        }

        string _lblSeason = "Season";
        string _lblEpisode = "Episode";

        /// <summary>
        /// Traducir todos los componenetes de controlbar 
        /// </summary>
        public void TranslateUI()
        {
            // The default "Season" and "Episode" labels remain when no translation service is
            // registered.
            translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            if (translateService != null)
            {
                _lblSeason = translateService.Translate("app_video_season");
                _lblEpisode = translateService.Translate("app_video_episode");
            }

            ctrlPause.TranslateUI();
            ctrlBar.TranslateUI();
            ctrlMessageBox.TranslateUI();
        }
    }
}
