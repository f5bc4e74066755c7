/*
 * Shows a header that switches between logged-in and logged-out visual states and raises
 * LoginClick and LogoutClick for its host. The state follows either the isLogin dependency
 * property, through its change callback, or SetUserName, which puts the name on the user options
 * button. Picking any entry in the user options list calls SetUserName with null, which clears the
 * name, raises LogoutClick and closes the popup. Labels are filled only when the host calls
 * TranslateUI.
 */
using PlayerOOB.UI.Service.ServiceInterface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PlayerOOB.Data;

namespace PlayerOOB.UI
{
    public partial class HeaderLoginControl : UserControl
    {
        //delegates public
        public event RoutedEventHandler LoginClick;
        public event RoutedEventHandler LogoutClick;
        
        //propiedades 
        private const string cVisualState_isLogin = "isLoginVisualState";
        private const string cVisualState_isLogout = "isLogoutVisualState";
          
        private ITranslateService translateService;

        public bool isLogin
        {
            get { return (bool)GetValue(isLoginProperty); }
            set { SetValue(isLoginProperty, value); }
        }

        /// <summary>
        /// The default of false matches the logged-out state set in the constructor; the callback
        /// runs only when the value changes, so the first state change comes from setting true.
        /// </summary>
        public static readonly DependencyProperty isLoginProperty = DependencyProperty.Register("isLogin", typeof(bool), typeof(HeaderLoginControl), new PropertyMetadata(false, new PropertyChangedCallback(isLoginPropertyChanged)));

        private void isLoginPropertyChanged(bool value)
        {
            if (value)
            {
                VisualStateManager.GoToState(this, cVisualState_isLogin, true);
            }
            else
            {
                VisualStateManager.GoToState(this, cVisualState_isLogout, true);
            }
        }

        /// <summary>
        /// Static callback required by the registration; it passes the new value on to the instance
        /// overload.
        /// </summary>
        private static void isLoginPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((HeaderLoginControl)d).isLoginPropertyChanged((bool) e.NewValue);
        }

        //constructor
        public HeaderLoginControl()
        {
            InitializeComponent();
            VisualStateManager.GoToState(this, cVisualState_isLogout, true);
        }

        #region "eventos UI"
         
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (LoginClick != null)
            {
                LoginClick(this, new RoutedEventArgs());
            }

        }

        private void btnCloseMessageInfo_Click(object sender, RoutedEventArgs e)
        {
            gridMessageInfo.Visibility = Visibility.Collapsed;
        }
        #endregion

        public void SetUserName(string username)
        {
            // Passing null or an empty string leaves the button content empty, which takes the
            // logout branch below.
            if (username !=null || username != "") btnUserOptions.Content = username;
            if (btnUserOptions.Content == null || btnUserOptions.Content.ToString() == "")
            {
                VisualStateManager.GoToState(this, cVisualState_isLogout, true);
                if (LogoutClick != null)
                {
                    LogoutClick(this, new RoutedEventArgs());
                }
                // Clearing the selection lets the same entry be picked again; setting -1 raises
                // SelectionChanged again, and that handler ignores -1.
                lstUserOptions.SelectedIndex = -1;
                popup.IsOpen = false;
            }
            else
            {
                VisualStateManager.GoToState(this, cVisualState_isLogin, true);
            }
        }       

        #region "eventos UI user options"

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selected entry logs out, whichever one it is.
            if (!(lstUserOptions.SelectedIndex == -1)) SetUserName(null);
        }

        private void btnUserOptions_Click(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = !popup.IsOpen;
        }

        private void btnUserOptions_LostFocus(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = false;
        }

        #endregion


        public void TranslateUI()
        {
            // Resolved on every call; if the container returns null, the labels keep their markup
            // values.
            translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            if (translateService != null)
            {
                this.btnLogin.Content = translateService.Translate("headerlogin_btn_login");
                this.txtMessageSync.Text = translateService.Translate("headerlogin_message_sync");
                this.lbiLogout.Content = translateService.Translate("headerlogin_btn_logout");
            }
          
        }
    }
}
