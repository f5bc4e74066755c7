/*
 * Fills a pause overlay with details of the paused video and switches its visual states to match.
 * LoadPauseInfo writes the title, season and episode, description, year, duration and rating, then
 * sets several named visual states through VisualStateManager. TranslateUI fetches localized label
 * text from an ITranslateService resolved through ViewModelLocator.Ioc. Call TranslateUI before
 * LoadPauseInfo, because the duration prefix comes from a field that only TranslateUI sets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PlayerOOB.UI.Service.ServiceInterface;
using CommonServiceLocator;

namespace PlayerOOB.UI
{
    public partial class PauseControl : UserControl
    {
        #region Visual State

        /// <summary>
        /// State names passed to VisualStateManager.GoToState; each must match a state defined in
        /// the control's XAML for the call to have an effect.
        /// </summary>
        private const string cVisualState_Full = "fullState";
        private const string cVisualState_Episode = "episodeState";
        private const string cVisualState_Movie = "movieState";
        private const string cVisualState_ShowSub = "showSub";
        private const string cVisualState_HideSub = "hideSub";
        private const string cVisualState_ShowDub = "showDub";
        private const string cVisualState_HideDub = "hideDub";
        private const string cVisualState_ShowEpisode = "showEpisode";
        private const string cVisualState_ShowMovie = "showMovie";

        #endregion

        #region Atributos

        /// <summary>
        /// Localized duration prefix. It stays null until TranslateUI sets it, so the duration line
        /// then starts with ": ".
        /// </summary>
        private string Title_Duration;
        private ITranslateService translateService;

        #endregion

        #region Constructor

        public PauseControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Métodos Públicos

        public void LoadPauseInfo(PlayerOOB.UI.Entity.Video video, string duration)
        {
            // Reset to "0" so a movie shows zeros instead of numbers left over from a previously
            // loaded series.
            this.seasonNumber.Text = "0";
            this.episodeNumber.Text = "0";
            this.title.Text = video.Title;
            
            if (video.IsSerie){
                this.seasonNumber.Text = video.Media.SerieSeason.Number.ToString();
                this.episodeNumber.Text = video.Media.Episode.Number.ToString();
            }

            // If an exception is thrown here, it is swallowed and the description keeps its
            // previous text.
            try
            {
                string Description = "";
                if (video.Media.DescriptionExtended != null && video.Media.DescriptionExtended.Length > 0)
                {
                    Description = video.Media.DescriptionExtended;
                }
                this.description.Text = Description;
            }
            catch
            {

            }

            this.year.Text = video.Media.PublishYear;
            // For example, a prefix of "Duration" and a duration of "1:45:00" give "Duration:
            // 1:45:00".
            this.duration.Text = String.Format("{0}: {1}", Title_Duration ,duration);

            if (video.Media.Rating != null)
            {
                Calificacion.Text = video.Media.Rating.Code;
            }
            else
            {
                Calificacion.Text = "";
            }

            // Every call passes false, so each state is applied without transition animations.
            VisualStateManager.GoToState(this, cVisualState_Full, false);
            if (video.IsSerie)
            {
                VisualStateManager.GoToState(this, cVisualState_Episode, false);
            }
            else
            {
                VisualStateManager.GoToState(this, cVisualState_Movie, false);
            }

            // The subtitle indicator appears only when a Subbed entry with a non-null Id exists;
            // Language itself is not null-checked.
            if (video.Media.Language.Subbed != null && video.Media.Language.Subbed.Id != null)
            {
                VisualStateManager.GoToState(this, cVisualState_ShowSub, false);
            }
            else
            {
                VisualStateManager.GoToState(this, cVisualState_HideSub, false);
            }

            if (video.Media.Language.Dubbing != null && video.Media.Language.Dubbing.Id != null)
            {
                VisualStateManager.GoToState(this, cVisualState_ShowDub, false);
            }
            else
            {
                VisualStateManager.GoToState(this, cVisualState_HideDub, false);
            }

            if (video.IsSerie)
            {
                VisualStateManager.GoToState(this, cVisualState_ShowEpisode, false);
            }
            else
            {
                VisualStateManager.GoToState(this, cVisualState_ShowMovie, false);
            }
        }

        public void TranslateUI()
        {
            // The service is resolved on every call. When it is null, all labels keep their
            // current text and Title_Duration stays unset.
            this.translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            if (this.translateService != null)
            {
                this.pause_title.Text = this.translateService.Translate("pauseplayer_title");
                // A colon is appended to the translation, so "Season" becomes "Season:".
                this.seasonLabel.Text = string.Format("{0}:",this.translateService.Translate("app_video_season"));
                this.episodeLabel.Text = string.Format("{0}:",this.translateService.Translate("app_video_episode"));
                this.DubbingSubtitulada.Text = this.translateService.Translate("pauseplayer_sub");
                this.DubbingDoblada.Text = this.translateService.Translate("pauseplayer_dub");
                this.Title_Duration = this.translateService.Translate("pauseplayer_duration");
            }
        }
        #endregion
    }
}
