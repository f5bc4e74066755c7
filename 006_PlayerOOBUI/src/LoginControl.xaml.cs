/*
 * Collects an email and password, checks them locally, and sends the login through the assigned
 * DataProvider, turning its replies into LoginOk and LoginError events for the host. HKS is filled
 * from the provider's GetHKS_Ok event, which is only handled once dataProviderService is assigned,
 * and it is sent with each login. A click disables the form and shows a loading label.
 * Connection-failure, HKS-error, success and failure replies re-enable it, and so do
 * invalid-credential replies with a listed code. Pressing Enter in the password box takes the same
 * path as the login button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlayerOOB.UI.Service.ServiceInterface;
using PlayerOOB.Data;
using PlayerOOB.Helper;
using PlayerOOB.Config;

namespace PlayerOOB.UI
{
    public partial class LoginControl : UserControl
    {
        public event RoutedEventHandler RunOffline;
        public event LoginOkRoutedEventHandler LoginOk;
        public event LoginErrorRoutedEventHandler LoginError;

        /// <summary>
        /// Read only by TranslateUI, which puts v in front of it; set it before that call.
        /// </summary>
        public string LabelVersion { get; set; }

        //Diccionarios
        private Dictionary<APIServicesType, ProviderType> dicAPI;
        private Dictionary<ProviderType, string> dicProviderTypeUrl;

        //Labels traducciones
        private string _messageError_UserName;
        private string _messageError_Password;
        private string _btnLoginEnabled;
        private string _btnLoginDisabled;

        //constantes
        private const string cVisualState_Disabled = "DisabledState";
        private const string cVisualState_Enabled = "EnabledState";
        /// <summary>
        /// Exception codes treated as bad credentials; UserPasswordInvalid replies with any other
        /// code are ignored and leave the form disabled.
        /// </summary>
        List<string> cCodeException_InvalidLogin;

        private ITranslateService translateService;

        public LoginControl()
        {
            this.cCodeException_InvalidLogin = new List<string>(new string[] { 
                "user_login_invalido",
                "user_login_captcha_required",
                "user_login_lock_user" });        

            InitializeComponent();
            dicProviderTypeUrl = new Dictionary<ProviderType, string>()
            {
                { Data.ProviderType.JSON, Config.CurrentConfig.MicroFwk }
            };

            // Gives the provider type passed to login; btnLogin_Click looks up login_JSON here, so
            // that entry must stay.
            dicAPI = new Dictionary<Data.APIServicesType, Data.ProviderType>()
            {
                {Data.APIServicesType.login_JSON, Data.ProviderType.JSON},
            };
        }

        DataProvider _dataProviderService;
        public DataProvider dataProviderService
        {
            get { return _dataProviderService; }
            set
            {
                _dataProviderService = value;
                if (_dataProviderService != null)
                {
                    // Removing before adding keeps one subscription when the same provider is
                    // assigned again, so each HKS reply runs each handler once.
                    _dataProviderService.GetHKS_Ok -= new HKSOkRoutedEventHandler(_dataProviderService_GetHKS_Ok);
                    _dataProviderService.GetHKS_Ok += new HKSOkRoutedEventHandler(_dataProviderService_GetHKS_Ok);
                    _dataProviderService.GetHKS_Error -= new HKSErrorRoutedEventHandler(_dataProviderService_GetHKS_Error);
                    _dataProviderService.GetHKS_Error += new HKSErrorRoutedEventHandler(_dataProviderService_GetHKS_Error);
                }
            }
        }
        
        /// <summary>
        /// Set from the GetHKS_Ok reply and passed unchanged to login; it stays null until a reply
        /// carrying a value arrives.
        /// </summary>
        public string HKS { set; get; }        

        public bool SessionKeepAlive
        {
            get
            {
                // An indeterminate (null) check box counts as not checked.
                return (chkSessionKeepAlive.IsChecked.HasValue ? chkSessionKeepAlive.IsChecked.Value : false);
            }

        }

        public void TranslateUI()
        {
            translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            if (translateService != null)
            {
                _btnLoginEnabled = translateService.Translate("login_btn_intro");
                // While a login is pending, the button shows the translated loading word followed
                // by three dots.
                _btnLoginDisabled = String.Format("{0}...", translateService.Translate("loading"));
                _messageError_UserName = translateService.Translate("login_error_mail");
                _messageError_Password = translateService.Translate("login_error_password");
                txtLoginTitle.Text = translateService.Translate("login_title");
                txtLoginInfo.Text = translateService.Translate("login_info");
                txtLoginInfo2.Text = translateService.Translate("login_info2");
                lblUserName.Text = String.Format("{0} ", translateService.Translate("login_input_mail"));
                lblPassword.Text = String.Format("{0} ", translateService.Translate("login_input_password"));
                ToolTipService.SetToolTip(lblUserNameHelp, translateService.Translate("login_input_mail_help"));
                ToolTipService.SetToolTip(lblPasswordHelp, translateService.Translate("login_input_password_help"));
                this.chkSessionKeepAlive.Content = translateService.Translate("login_keepalive");
                this.btnOffline.Content = translateService.Translate("login_btn_offline");
                this.btnLogin.Content = _btnLoginEnabled;
            }
                        
            // Runs even without a translate service, so the version is always written; with
            // LabelVersion unset it reads just v.
            this.lblVersion.Text = "v" + this.LabelVersion;
        }
        
        /// <summary>
        /// Devuelve true cuando el email no está vacío y es válido (cumple la REGEX) y además no hay caracteres inválidos.
        /// </summary>
        /// <returns>Boolean</returns>
        private bool isUserNameValid()
        {
            if (String.IsNullOrEmpty(txtUserName.Text) || !txtUserName.ValidateControl())
            {
                lblUserNameError.Text = _messageError_UserName;
                lblUserNameError.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                lblUserNameError.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The result is read back from the label's visibility, so the shown error and the
            // return value always agree.
            return (lblUserNameError.Visibility == System.Windows.Visibility.Collapsed);
        }

        /// <summary>
        /// Devuelve true cuando la password no está vacía.
        /// </summary>
        /// <returns>Boolean</returns>
        private bool isPasswordValid()
        {
            if (String.IsNullOrEmpty(txtPassword.Password))
            {
                lblPasswordError.Text = _messageError_Password;
                lblPasswordError.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                lblPasswordError.Visibility = System.Windows.Visibility.Collapsed;
            }

            return (lblPasswordError.Visibility == System.Windows.Visibility.Collapsed);

        }

        /// <summary>
        /// Devuelve boolean true si la password y el usuario son correctos.
        /// </summary>
        /// <returns></returns>
        private bool isDataLoginValid()
        {
            // Both checks run before the results are combined so that both error labels update;
            // writing && between the calls would skip the password check after a bad email.
            bool isUserNameRes = isUserNameValid();
            bool isPasswordRes = isPasswordValid();
            return (isUserNameRes && isPasswordRes);
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Validation runs first and shows its labels; with no provider assigned, nothing is
            // sent.
            if (isDataLoginValid() && _dataProviderService != null)
            {
                //si el login es valido por expresión regular
                VisualStateManager.GoToState(this, cVisualState_Disabled, true);
                btnLogin.Content = _btnLoginDisabled;

                // Each handler is removed and then added, so repeated clicks keep one subscription
                // per event instead of running a handler several times for one reply.
                _dataProviderService.UserPasswordInvalid -= new UserPasswordInvalidRoutedEventHandler(_dataProviderService_UserPasswordInvalid);
                _dataProviderService.UserPasswordInvalid += new UserPasswordInvalidRoutedEventHandler(_dataProviderService_UserPasswordInvalid);
                _dataProviderService.Login_Ok -= new LoginOkRoutedEventHandler(_dataProviderService_Login_Ok);
                _dataProviderService.Login_Ok += new LoginOkRoutedEventHandler(_dataProviderService_Login_Ok);
                _dataProviderService.Login_Error -= new LoginErrorRoutedEventHandler(_dataProviderService_Login_Error);
                _dataProviderService.Login_Error += new LoginErrorRoutedEventHandler(_dataProviderService_Login_Error);
                _dataProviderService.NoConection -= new PlayerRoutedEventHandler(_dataProviderService_NoConection);
                _dataProviderService.NoConection += new PlayerRoutedEventHandler(_dataProviderService_NoConection);

                // Sends the typed email, the password and the current HKS value, using the
                // provider type mapped for login_JSON.
                _dataProviderService.login(dicAPI[Data.APIServicesType.login_JSON], txtUserName.Text, txtPassword.Password, HKS);

            }
        }

        void _dataProviderService_NoConection(object sender, PlayerRoutedEventArgs e)
        {
            LoginEnabled();
        }

        void _dataProviderService_GetHKS_Ok(object sender, HKSRoutedEventArgs e)
        {
            // If any level of the reply is missing, HKS keeps its earlier value.
            if (e != null &&
                e.data != null &&
                e.data.response != null)
            {
                HKS = e.data.response.session_stringvalue;
            }
        }
        
        /// <summary>
        /// An HKS failure only re-enables the form; HKS keeps its earlier value.
        /// </summary>
        void _dataProviderService_GetHKS_Error(object sender, HKSRoutedEventArgs e)
        {
            LoginEnabled();
        }



        void _dataProviderService_Login_Ok(object sender, LoginRoutedEventArgs e)
        {
            // Re-enables the button first, then forwards the provider's args unchanged.
            LoginEnabled();

            // Propagate LoginOk event to the parent control
            if (LoginOk != null)
            {
                LoginOk(this, e);
            }
        }

        void _dataProviderService_Login_Error(object sender, LoginRoutedEventArgs e)
        {
            LoginEnabled();

            // Propagate LoginError event to the parent control
            if (LoginError != null)
            {
                LoginError(this, e);
            }
        }

        void _dataProviderService_UserPasswordInvalid(object sender, UserPasswordInvalidRoutedEventArgs e)
        {
            // Only listed codes re-enable the form and show the message; other codes leave the
            // form disabled with no message.
            if (e != null && e.exception != null && cCodeException_InvalidLogin.Contains(e.exception.Code))
            {
                LoginEnabled();

                // The provider's message may contain {@username}, which is replaced with the typed
                // name; for example, "{@username} is locked" with user1 typed reads "user1 is
                // locked".
                lblPasswordError.Text = e.exception.Message.Replace("{@username}", txtUserName.Text);
                lblPasswordError.Visibility = System.Windows.Visibility.Visible;

            }
        }

        private void btnOffline_Click(object sender, RoutedEventArgs e)
        {
            if (RunOffline != null)
            {
                RunOffline(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Checking a field when it loses focus shows or hides its error label as soon as the user
        /// leaves it.
        /// </summary>
        private void txtUserName_LostFocus(object sender, RoutedEventArgs e)
        {
            isUserNameValid();
        }

        private void txtPassword_LostFocus(object sender, RoutedEventArgs e)
        {
            isPasswordValid();
        }

        /// <summary>
        /// Restores the enabled visual state and the normal button label once a pending login ends.
        /// </summary>
        private void LoginEnabled()
        {
            VisualStateManager.GoToState(this, cVisualState_Enabled, true);
            btnLogin.Content = _btnLoginEnabled;
        }

        /// <summary>
        /// Limpia la información del login.
        /// </summary>
        public void Clear()
        {
            // Also re-enables the form in case a login was still pending, then puts focus in the
            // email box for the next try.
            LoginEnabled();
            this.txtUserName.Text = "";
            this.txtPassword.Password = "";
            this.lblUserNameError.Visibility = Visibility.Collapsed;
            this.lblPasswordError.Visibility = Visibility.Collapsed;
            this.txtUserName.Focus();
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter){
                // btnLogin_Click reads neither argument, so null args are enough, and Enter goes
                // through the same validation and send path.
                btnLogin_Click(this, null);
            }
        }


    }
}
