/*
 * A header tab that shows a downloads count and a translatable label. Clicking the videos tab
 * leaves full screen and raises VideosClick, and the tab's checked state follows the host's
 * full-screen mode. The label is the dependency property lblMyDownloads, which defaults to "My
 * Downloads" and is replaced by TranslateUI with the "app_tab" translation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PlayerOOB.UI.Service.ServiceInterface;

namespace PlayerOOB.UI
{
    public partial class HeaderListBoxControl : UserControl
    {
        // Using a DependencyProperty as the backing store for lblMyDownloads.  This enables animation, styling, binding, etc...

        #region lblMyDownloads

        public static readonly DependencyProperty lblMyDownloadsProperty = DependencyProperty.Register("lblMyDownloads", typeof(string), typeof(HeaderListBoxControl), new
          PropertyMetadata("My Downloads", new PropertyChangedCallback(lblMyDownloadsPropertyChanged)));

        /// <summary>
        /// Resolved again from the IoC locator on each TranslateUI call. A null service leaves the
        /// label unchanged.
        /// </summary>
        private ITranslateService translateService;

        #endregion

        #region Propiedades

        public string lblMyDownloads
        {
            get { return (string)GetValue(lblMyDownloadsProperty); }
            set { SetValue(lblMyDownloadsProperty, value); }
        }

        private void lblMyDownloadsPropertyChanged(string value)
        {

        }

        /// <summary>
        /// PropertyMetadata needs a static callback, so this forwards the new value to the instance
        /// overload, whose body is empty.
        /// </summary>
        private static void lblMyDownloadsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as HeaderListBoxControl).lblMyDownloadsPropertyChanged((string)e.NewValue);
        }

        #endregion

        #region Eventos

        public event EventHandler<EventArgs> VideosClick;
        #endregion

        #region Constructor
        

        public HeaderListBoxControl()
        {
            InitializeComponent();
            Application.Current.Host.Content.FullScreenChanged += new EventHandler(Content_FullScreenChanged);


        }


        #endregion

        #region Eventos Controles

        private void chkVideos_Click(object sender, RoutedEventArgs e)
        {
            // Full screen is left before VideosClick is raised, so handlers run with the host
            // already out of full screen.
            Application.Current.Host.Content.IsFullScreen = false;
            if (VideosClick != null)
                VideosClick(this, new EventArgs());
        }
        private void Content_FullScreenChanged(object sender, EventArgs e)
        {

            // Keeps the tab checked exactly while the host is full screen.
            if (Application.Current.Host.Content.IsFullScreen)
            {
                solapaDownload.IsChecked = true;
            }
            else
            {
                solapaDownload.IsChecked = false;
            }
        }

        #endregion

        public void refreshVideosCount(int videos)
        {
            // Replaces the tab's content with the count, so 3 shows "3" and overwrites whatever
            // the tab showed before.
            this.solapaDownload.Content = videos.ToString();
        }

        public void TranslateUI()
        {
            translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            if (translateService != null)
            {
                lblMyDownloads = translateService.Translate("app_tab");
            }            
        }


    }
}
