using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Threading;
using PlayerOOB.Data;
using System.IO.IsolatedStorage;
using System.Windows.Controls.Primitives;
using PlayerOOB.UI.Entity;
using Microsoft.Web.Media.SmoothStreaming;

namespace PlayerOOB.UI
{
  /// <summary>
  /// Control de barra de herramientas.
  /// </summary>
  public partial class ControlBar : UserControl
  {
    /// <summary>
    /// Either "toend" (label shows time remaining) or anything else, including the initial null
    /// (label shows elapsed time); toggled by clicking the position label.
    /// </summary>
    private string _timePositionMode;
    /// <summary>
    /// Rebuilt on every onOpened with the new duration; null until the first media opens, so a
    /// position change before then would throw in sldPosition_ValueChanged.
    /// </summary>
    private RangedBar.TimeSpanRangedBarSizer TimespanBufferingProgressSizer;

    private PlayerOOB.UI.Service.ServiceInterface.ITranslateService translateService;

    private Storyboard _sb;

    public ControlBar()
    {
      // Required to initialize variables
      InitializeComponent();

      // Fetched again in TranslateUI, so a service registered after construction is still picked
      // up.
      translateService = ViewModelLocator.Ioc.GetInstance<PlayerOOB.UI.Service.ServiceInterface.ITranslateService>();

      Application.Current.Host.Content.FullScreenChanged += new EventHandler(Content_FullScreenChanged);
      this.Loaded += new RoutedEventHandler(ControlBar_Loaded);
     
    }

    void ControlBar_Loaded(object sender, RoutedEventArgs e)
    {
      VisualStateManager.GoToState(this, "onNoMediaState", true);
    }

    void Content_FullScreenChanged(object sender, EventArgs e)
    {
      if (Application.Current.Host.Content.IsFullScreen)
      {
        chkFullScreen.IsChecked = true;
        // The downloads tab mirrors the full screen state; chkVideos_Click leaves full screen
        // before raising VideosClick.
        solapaDownload.IsChecked = true;
      }
      else
      {
        chkFullScreen.IsChecked = false;
        solapaDownload.IsChecked = false;
      }
    }
    public string lblMyDownloads
    {
      get { return (string)GetValue(lblMyDownloadsProperty); }
      set { SetValue(lblMyDownloadsProperty, value); }
    }

    public static readonly DependencyProperty lblMyDownloadsProperty =
      DependencyProperty.Register("lblMyDownloads", typeof(String), typeof(ControlBar),
      new PropertyMetadata("My Downloads", new PropertyChangedCallback(lblMyDownloadsPropertyChanged)));

    private void lblMyDownloadsPropertyChanged(string value)
    {
    }
    private static void lblMyDownloadsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ControlBar mySelf = (ControlBar)d;
      mySelf.lblMyDownloadsPropertyChanged((String)e.NewValue);
    }


    /// <summary>
    /// Evento que se produce al hacer click en el botón de stream de vídeos.
    /// </summary>
    public event EventHandler<EventArgs> VideosClick;

    /// <summary>
    /// Evento que se produce después de haber realizado un seek del bloque de reproducción al principio.
    /// </summary>
    public event EventHandler<EventArgs> onPositionSetToTheBeginning;

    /// <summary>
    /// Player que estamos controlando.
    /// </summary>
    private ControlPlayer _player = null;

    /// <summary>
    /// Timer de la barra.
    /// </summary>
    private DispatcherTimer _positionTimer = null;

    /// <summary>
    /// Flag de actualización del control de barra con el timer interno.
    /// </summary>
    private bool _UpdatePositionWithTimer = true;

    /// <summary>
    /// Timer para ocultar el Slider de volumen.
    /// </summary>
    private DispatcherTimer _volumeTimer = null;

    /// <summary>
    /// Timer para forzar la ocultación de la barra dentro de los paneles que se muestran
    /// por petición directa del usuario.
    /// </summary>
    private DispatcherTimer _hidePanelTimer = null;

    /// <summary>
    /// Flag para controlar la ocultación del Slider de volumen.
    /// </summary>
    private bool _onVolumeOver = false;

    /// <summary>
    /// Flag para controlar si el manifest está cargado.
    /// </summary>
    private bool _manifestReady = false;

    /// <summary>
    /// Flag para controlar NetworkUnplayable antes de tener manifest ready.
    /// </summary>
    private bool _ignoreNetworkUnPlayable = false;

    /// <summary>
    /// Flag para controlar si se ha seleccionado el menu o no.
    /// </summary>
    public bool isShowingPanel = false;


    /// <summary>
    /// Flag para controlar si la barra ha sido inicializada.
    /// </summary>
    private bool _initializedControlBar = false;

    /// <summary>
    /// Player al que se le aplicará la barra.
    /// </summary>
    public ControlPlayer Player
    {
      get
      {
        return _player;
      }
      internal set
      {
        // Handlers are detached from the old player and its media element before replacing it, so
        // two players never both drive this bar. The timers are recreated in InitializeControlBar.
        if (_player != null)
        {
          _player.onOpened -= new EventHandler<EventArgs>(_player_onOpened);
          _player.onStateChange -= new EventHandler<PlayerStateChangeEventArgs>(_player_onStateChange);
          _player.onVolumeChange -= new EventHandler<EventArgs>(_player_onVolumeChange);
          _player.onMuteChange -= new EventHandler<EventArgs>(_player_onMuteChange);
          if (_player.mediaPlayer != null)
          {
            _player.mediaPlayer.ManifestReady -= new EventHandler<EventArgs>(mediaPlayer_ManifestReady);
            _player.mediaPlayer.DownloadTrackChanged -= new EventHandler<Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs>(mediaPlayer_DownloadTrackChanged);
            _player.mediaPlayer.PlaybackTrackChanged -= new EventHandler<Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs>(mediaPlayer_PlaybackTrackChanged);
            _player.mediaPlayer.VideoHighestPlayableTrackChanged -= new EventHandler<Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs>(mediaPlayer_VideoHighestPlayableTrackChanged);
          }
        }
        _player = value;

        // Runs for null as well; InitializeControlBar then dereferences _player.mediaPlayer, so
        // the setter expects a non-null player.
        InitializeControlBar();
      }
    }

    private const int AUTO_INDEX = 0;

    /// <summary>
    /// Refresca el item Auto dependiendo del video que se esté visualizando.
    /// </summary>
    private void refreshAutoItemQuality()
    {
    }

    /// <summary>
    /// Se produce por un cambio de pista.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mediaPlayer_VideoHighestPlayableTrackChanged(object sender, Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs e)
    {
      if (e.StreamType == MediaStreamType.Video)
      {
        refreshAutoItemQuality();
      }
    }

    /// <summary>
    /// Se produce por un cambio de pista o de transferencia.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mediaPlayer_DownloadTrackChanged(object sender, Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs e)
    {
      if (e.StreamType == MediaStreamType.Video)
      {
        refreshAutoItemQuality();
      }
    }

    /// <summary>
    /// Se produce por un cambio de pista.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mediaPlayer_PlaybackTrackChanged(object sender, Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs e)
    {
      if (e.StreamType == MediaStreamType.Video)
      {
        refreshAutoItemQuality();
      }
    }

    private void mediaPlayer_ManifestReady(object sender, EventArgs e)
    {
      _ignoreNetworkUnPlayable = false;
      _manifestReady = true;

    }

    private void item_MouseMove(object sender, MouseEventArgs e)
    {
      Player.mouseOverLogic("ctrbar_cmbqualities_item_mousemove");
    }

    private void item_MouseLeave(object sender, MouseEventArgs e)
    {
      Player.mouseOverLogic("ctrbar_cmbqualities_item_mouseleave");
    }

    private void item_MouseEnter(object sender, MouseEventArgs e)
    {
      Player.mouseOverLogic("ctrbar_cmbqualities_item_mouseenter");
    }

    private void _player_onLoaded(object sender, EventArgs e)
    {
    }

    void _player_onStateChange(object sender, PlayerStateChangeEventArgs e)
    {
      // Repeated notifications of the same state are ignored so timers and visual states are not
      // reset needlessly.
      if (e.oldState != e.newState)
      {
        // The player reports states as ints that match SmoothStreamingMediaElementState values.
        var newStateMediaplayer = (SmoothStreamingMediaElementState)e.newState;

        switch (newStateMediaplayer)
        {
          case SmoothStreamingMediaElementState.Playing:
            chkPlayPause.IsChecked = true;
            _positionTimer.Start();
            break;
          case SmoothStreamingMediaElementState.Closed:
          case SmoothStreamingMediaElementState.Stopped:
          case SmoothStreamingMediaElementState.Paused:
            chkPlayPause.IsChecked = false;
            _positionTimer.Stop();
            break;
        }

        // Opening counts as no media: the real position and duration controls stay hidden and the
        // texts are reset until the new media is past Opening.
        if (newStateMediaplayer == SmoothStreamingMediaElementState.Closed || newStateMediaplayer == SmoothStreamingMediaElementState.Opening)
        {
          VisualStateManager.GoToState(this, "onNoMediaState", true);
          InitBar();
        }
        else
        {
          VisualStateManager.GoToState(this, "onMediaState", true);
        }
        
      }
    }

    private void _player_onMuteChange(object sender, EventArgs e)
    {
      if (_player != null)
      {
        chkMute.IsChecked = _player.isMuted;
      }
    }

    private void _player_onVolumeChange(object sender, EventArgs e)
    {
      if (_player != null)
      {
        sldVolume.Value = _player.volume;
      }
    }

    private void chkPlayPause_Click(object sender, RoutedEventArgs e)
    {
      if (_player != null)
      {
        if (_player.playerController.playerState == (int)SmoothStreamingMediaElementState.Playing)
        {
          _player.pause();
        }
        else if (_player.playerController.playerState == (int)SmoothStreamingMediaElementState.Paused ||
                 _player.playerController.playerState == (int)SmoothStreamingMediaElementState.Stopped)
        {
          _player.play();
        }
      }
    }

    private void chkMute_Click(object sender, RoutedEventArgs e)
    {
      if (_player != null)
      {
        _player.isMuted = !_player.isMuted;
      }
      // Reads the checkbox after the click has toggled it: unchecked means sound was just turned
      // on, so the volume slider is shown and any open panel is closed.
      if (chkMute.IsChecked.Value == false) // Necesario contemplar la invertida...
      {
        sldVolume.Visibility = Visibility.Visible;
        _hidePanel("", true);
        _onVolumeOver = true;
      }
      else
      {
        sldVolume.Visibility = Visibility.Collapsed;
        _onVolumeOver = false;
      }
    }

    private void sldVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      if (_player != null)
      {
        _player.volume = sldVolume.Value;

        // Skipped until initialization ends, so setting the initial volume in InitializeControlBar
        // does not override the player's own mute flag. Afterwards a volume of 0 mutes and any
        // other value unmutes.
        if (_initializedControlBar)
        {
          if (sldVolume.Value == 0)
          {
            chkMute.IsChecked = true;
            _player.isMuted = true;
          }
          else
          {
            chkMute.IsChecked = false;
            _player.isMuted = false;
          }
        }
      }
    }

    private void _positionTimer_Tick(object sender, EventArgs e)
    {
      // While the thumb is dragged the timer leaves the slider alone, so the user's drag is not
      // overwritten every 500 ms.
      if (_player != null && _UpdatePositionWithTimer)
      {
        sldPosition.Value = _player.playerController.Position;

      }
      switch (_timePositionMode)
      {
        case "toend":
          if (!Player.playerController.IsLive)
          {
            // Remaining time, e.g. duration 3600 and position 600 gives 00:50:00. Live streams
            // keep the label unchanged.
            lblPosition.Content = TimeSpan.FromSeconds(_player.duration - _player.playerController.Position).ToString(@"hh\:mm\:ss");
          }
          break;
        default:
          if (!Player.playerController.IsLive)
          {
            lblPosition.Content = TimeSpan.FromSeconds(_player.playerController.Position).ToString(@"hh\:mm\:ss");
          }
          break;
      }
    }

    private void sldPosition_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
    {
      _UpdatePositionWithTimer = false;
    }

    private void sldPosition_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
    {
      // The seek happens only once the drag ends, not on every intermediate value.
      updatePlayerPosition(sldPosition.Value);
      _UpdatePositionWithTimer = true;
    }

    private void sldPosition_DecreaseClick(object sender, System.Windows.RoutedEventArgs e)
    {
      updatePlayerPosition(sldPosition.Value);
    }

    private void sldPosition_IncreaseClick(object sender, System.Windows.RoutedEventArgs e)
    {
      updatePlayerPosition(sldPosition.Value);
    }

    private void sldPosition_SnapClick(object sender, MouseButtonEventArgs e)
    {
      updatePlayerPosition(sldPosition.Value);
      if (!Player.playerController.IsLive)
      {
        lblPosition.Content = TimeSpan.FromSeconds(sldPosition.Value).ToString(@"hh\:mm\:ss");
      }
    }

    private void InitializeControlBar()
    {
      // Cleared until the end, so the new player's volume does not change its mute flag.
      _initializedControlBar = false;
      if (_player != null)
      {
        _player.onOpened += new EventHandler<EventArgs>(_player_onOpened);
        _player.onStateChange += new EventHandler<PlayerStateChangeEventArgs>(_player_onStateChange);
        _player.onVolumeChange += new EventHandler<EventArgs>(_player_onVolumeChange);
        _player.onMuteChange += new EventHandler<EventArgs>(_player_onMuteChange);

        sldVolume.Value = _player.volume;
        chkMute.IsChecked = _player.isMuted;

      }

      sldVolume.Visibility = Visibility.Collapsed;

      // The old tick handler is detached so a replaced player does not leave two timers updating
      // the bar. The panel and volume timers are simply recreated.
      if (_positionTimer != null)
      {
        _positionTimer.Tick -= _positionTimer_Tick;
        _positionTimer = null;
      }
      _positionTimer = new DispatcherTimer();
      _positionTimer.Tick += new EventHandler(_positionTimer_Tick);
      // Position and elapsed label refresh every 500 ms, only while playing.
      _positionTimer.Interval = TimeSpan.FromMilliseconds(500);

      _hidePanelTimer = new DispatcherTimer();
      _hidePanelTimer.Tick += new EventHandler(_hidePanelTimer_Tick);
      // A panel hidden softly disappears 1.5 s later unless _showPanel stops the timer first.
      _hidePanelTimer.Interval = TimeSpan.FromMilliseconds(1500);

      _volumeTimer = new DispatcherTimer();
      // The volume slider collapses 1 s after the pointer leaves both the mute button and the
      // slider, unless either is entered again.
      _volumeTimer.Interval = TimeSpan.FromMilliseconds(1000);
      _volumeTimer.Tick += new EventHandler(_volumeTimer_Tick);

      if (_player.mediaPlayer != null)
      {
        _player.mediaPlayer.ManifestReady += new EventHandler<EventArgs>(mediaPlayer_ManifestReady);
        _player.mediaPlayer.DownloadTrackChanged += new EventHandler<Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs>(mediaPlayer_DownloadTrackChanged);
        _player.mediaPlayer.PlaybackTrackChanged += new EventHandler<Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs>(mediaPlayer_PlaybackTrackChanged);
        _player.mediaPlayer.VideoHighestPlayableTrackChanged += new EventHandler<Microsoft.Web.Media.SmoothStreaming.TrackChangedEventArgs>(mediaPlayer_VideoHighestPlayableTrackChanged);
      }

      // Removed first, so a later player assignment does not add a second handler to the same
      // slider and label events.
      sldPosition.SnapClick -= new MouseButtonEventHandler(sldPosition_SnapClick);
      sldPosition.SnapClick += new MouseButtonEventHandler(sldPosition_SnapClick);
      sldPosition.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(sldPosition_ValueChanged);
      sldPosition.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sldPosition_ValueChanged);

      lblPosition.MouseLeftButtonUp -= new MouseButtonEventHandler(lblPosition_MouseLeftButtonUp);
      lblPosition.MouseLeftButtonUp += new MouseButtonEventHandler(lblPosition_MouseLeftButtonUp);

      _initializedControlBar = true;
    }
    public void refreshVideosCount(int videos){
      solapaDownload.Content = videos.ToString();
    }

    private void sldPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {      
      // Keeps the buffering range sizer aligned with the slider value.
      TimespanBufferingProgressSizer.Change(TimeSpan.Zero, TimeSpan.FromSeconds(e.NewValue));
    }

    private void lblPosition_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
     _timePositionMode = _timePositionMode == "toend" ?
        "frombeginning" :  "toend";
      
    }

    void _player_onOpened(object sender, EventArgs e)
    {
      _manifestReady = false;
      // Durations are in seconds; the sizer, slider maximum and duration label all use the same
      // value.
      TimespanBufferingProgressSizer = new RangedBar.TimeSpanRangedBarSizer(TimeSpan.FromSeconds(_player.duration));
      sldPosition.BufferingProgressSizer = TimespanBufferingProgressSizer;

      // Playback starts as soon as media opens.
      Player.playerController.play();

      refreshDuration();

      sldPosition.Minimum = 0;
      sldPosition.Maximum = _player.duration;
      sldPosition.Value = 0;

      txtSeasonNumber.Text = "";
      txtEpisodeNumber.Text = "";
      if (_player.CurrentVideo != null)
      {
        if (_player.CurrentVideo.PlayerMedia.Response.IsSerie)
        {
          // Series metadata is read from the current serie group, while the season number comes
          // from CurrentSeason.
          ExtendedDataMediaSerie serie = _player.CurrentVideo.PlayerMedia.Response.CurrentSerie.Group.ExtendedCommon.Media.Serie;
          ExtendedDataMediaEpisode episode = _player.CurrentVideo.PlayerMedia.Response.CurrentSerie.Group.ExtendedCommon.Media.Episode;
          Season season = _player.CurrentVideo.PlayerMedia.Response.CurrentSeason;

          // Título
          txtTitle.Text = _player.CurrentVideo.Title;

          // Temporada y episodio
          txtSeasonNumber.Text = string.Format(
            "{0} {1}",
            _lblSeason,
            season.SeasonNumber);

          txtEpisodeNumber.Text = string.Format(
            "{0} {1}", 
            _lblEpisode, 
            episode.Number);          

        }
        else
        {
          txtTitle.Text = _player.CurrentVideo.PlayerMedia.Response.group.Title;
        }
      }
    }

    private void _volumeTimer_Tick(object sender, EventArgs e)
    {
      if (_onVolumeOver)
      {
        _onVolumeOver = false;
        sldVolume.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Obtiene la duración del reproductor.
    /// </summary>
	private void refreshDuration()
    {
      if (Player.playerController.IsLive)
      {
          lblDuration.Content = Player.LiveDurationLabel;
      }
        else
        {
          if (_player != null)
          {
            lblDuration.Content = TimeSpan.FromSeconds(_player.duration).ToString(@"hh\:mm\:ss");
          }
     }
    }

    /// <summary>
    /// Actualiza la posición del player.
    /// </summary>
    /// <param name="position"></param>
    private void updatePlayerPosition(double position)
    {
      if (_player != null)
      {
        // A seek to the first second or earlier counts as a return to the start and raises
        // onPositionSetToTheBeginning before the position is set.
        if (position <= 1)
        {
          if (onPositionSetToTheBeginning != null)
          {
            onPositionSetToTheBeginning.Invoke(this, new EventArgs());
          }
        }
        _player.playerController.Position = position;
      }
    }

    /// <summary>
    /// Botón de MouseEnter del sonido de la barra.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkMute_MouseEnter(object sender, MouseEventArgs e)
    {
      _volumeTimer.Stop();
      sldVolume.Visibility = Visibility.Visible;
      // Passing an empty panel name with realHide true hides every panel immediately.
      _hidePanel("", true); // Consideramos un panel vacio para que se oculte todo.
      _onVolumeOver = true;
    }

    /// <summary>
    /// Botón de MouseLeave del sonido de la barra.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkMute_MouseLeave(object sender, MouseEventArgs e)
    {
      _volumeTimer.Start();
    }

    /// <summary>
    /// Botón de MouseEnter del slider de volumen.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void sldVolume_MouseEnter(object sender, MouseEventArgs e)
    {
      _volumeTimer.Stop();
      sldVolume.Visibility = Visibility.Visible;
      _hidePanel("", true); // Consideramos un panel vacio para que se oculte todo.
      _onVolumeOver = true;
    }

    /// <summary>
    /// Botón de MouseLeave del slider de volumen.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void sldVolume_MouseLeave(object sender, MouseEventArgs e)
    {
      _volumeTimer.Start();
    }

    /// <summary>
    /// Pantalla completa on/off.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkFullScreen_Click(object sender, RoutedEventArgs e)
    {
      Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
    }

    /// <summary>
    /// Abrir el historial de videos
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void chkVideos_Click(object sender, RoutedEventArgs e)
    {
      Application.Current.Host.Content.IsFullScreen = false;
      if (VideosClick != null)
      {
        VideosClick.Invoke(this, new EventArgs());
      }
    }


    /// <summary>
    /// Muestra uno de los paneles opcionales.
    /// </summary>
    /// <param name="panelName"></param>
    private void _showPanel(string panelName)
    {
      sldVolume.Visibility = Visibility.Collapsed;

      _hidePanelTimer.Stop();
      isShowingPanel = true;
      VisualStateManager.GoToState(this, "onShowPanel" + panelName, true);
    }

    /// <summary>
    /// Oculta un panel de manera sutil (temporizador).
    /// </summary>
    /// <param name="panelName"></param>
    private void _hidePanel(string panelName)
    {
      // Focus moves to play/pause so the control being hidden does not keep focus.
      chkPlayPause.Focus();
      _hidePanel(panelName, false);         
    }

    /// <summary>
    /// Oculta un panel de manera explicita.
    /// </summary>
    /// <param name="panelName"></param>
    private void _hidePanel(string panelName, bool realHide)
    {
      if (realHide)
      {
        isShowingPanel = false;
        VisualStateManager.GoToState(this, "onHideAll", true);

      }
      else
      {
        _hidePanelTimer.Start();
      }
    }

    private void _hidePanelTimer_Tick(object sender, EventArgs e)
    {
      _hidePanel("", true);
    }

    #region ComboBox Logic

    /// <summary>
    /// Comprueba si un combobox está abierto o si el panel asociado a ese combo está abierto.
    /// </summary>
    /// <param name="control"></param>
    /// <param name="panelName"></param>
    /// <returns></returns>
    private bool _checkOpen(object control, string panelName)
    {
      if (control is ComboBox)
      {
        return ((ComboBox)control).IsDropDownOpen;
      }
      // For non-combo controls the panel counts as open only when PanelStates is in "onShowPanel"
      // plus panelName.
      if (PanelStates != null && PanelStates.CurrentState != null)
      {
        if (PanelStates.CurrentState.Name == "onShowPanel" + panelName)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Muestra un combobox con su panel asociado o lo oculta, depende del valor value.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="control"></param>
    /// <param name="panelName"></param>
    private void _setOpen(bool value, object control, string panelName)
    {
      if (control is ComboBox)
      {
        ((ComboBox)control).IsDropDownOpen = value;
      }
      if (value)
      {
        _showPanel(panelName);
      }
      else
      {
        _hidePanel(panelName, true);
      }
    }
    #endregion

    private void InitBar()
    {
      txtTitle.Text = "";
      txtSeasonNumber.Text = "";
      txtEpisodeNumber.Text = "";
      lblPosition.Content = "00:00:00";
      // Placeholder duration shown while no media is loaded.
      lblDuration.Content = "59:59:59";
    }

    private string _lblSeason = "Season";
    private string _lblEpisode = "Episode";

    /// <summary>
    /// Replaces the default English labels; they stay unchanged when no translate service is
    /// registered. Text already on screen updates only on the next onOpened.
    /// </summary>
    public void TranslateUI(){
      translateService = ViewModelLocator.Ioc.GetInstance<PlayerOOB.UI.Service.ServiceInterface.ITranslateService>();
      if (translateService != null)
      {
        _lblSeason = translateService.Translate("app_video_season");
        _lblEpisode = translateService.Translate("app_video_episode");

        lblMyDownloads = translateService.Translate("app_tab");        
      }
    }
  }
}
