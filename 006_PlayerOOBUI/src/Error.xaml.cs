/*
 * Shows a player error with a localized message and passes the user's button clicks out as events.
 * The host sets MediaTitle and then calls LoadExceptionInfo with the error. That call stores the
 * exception, fills the title and message from translation keys, and switches visual states by the
 * exception's Message; for two messages it also raises onRedirectToForm or onInvalidDeviceInfo
 * straight away. Button labels are translated on each Loaded, while the reload button's label is
 * set for each error. Every click handler only raises its event, sending this control as sender
 * except the reload button, which sends the stored exception.
 */
using PlayerOOB.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PlayerOOB.UI
{
    public partial class Error : UserControl
    {
        /// <summary>
        /// Read by LoadExceptionInfo as the error title, so set it before that call; changing it
        /// later does not update the title already shown.
        /// </summary>
        public string MediaTitle { get; set; }
        /// <summary>
        /// Cleared on every LoadExceptionInfo call and set only for the accountattachraiselimit
        /// message; it is public, so the caller can read it after the help state is shown.
        /// </summary>
        public string HelpCode;

        /// <summary>
        /// Exception from the last LoadExceptionInfo call; null before the first call, so a reload
        /// click before any load sends null as sender.
        /// </summary>
        private PlayerException CurrentPlayerException { get; set; }

          //event delegates 
          public event EventHandler<EventArgs> onReloadPin;
        public event EventHandler<EventArgs> onRecoverPin;
        public event EventHandler<EventArgs> onHelp;
        public event EventHandler<EventArgs> onMyDevices;
        public event EventHandler<EventArgs> onInvalidDeviceInfo;
        public event EventHandler<EventArgs> onRefreshContent;
        public event EventHandler<EventArgs> onRedirectToForm;

        public Error()
        {
            InitializeComponent();

            this.ReloadPinMessage.Click += new RoutedEventHandler(ReloadPinMessage_Click);
            this.PauseRecoverPINMessage.Click += new RoutedEventHandler(PauseRecoverPINMessage_Click);
            this.HelpMessage.Click += new RoutedEventHandler(HelpMessage_Click);
            this.DeviceMessage.Click += new RoutedEventHandler(DeviceMessage_Click);
            this.ReloadContent.Click += new RoutedEventHandler(ReloadContent_Click);
            // Labels are filled on Loaded rather than in the constructor, so they are read from
            // translation again each time the control enters the visual tree.
            this.Loaded += new RoutedEventHandler(Error_Loaded);
        }

        void ReloadContent_Click(object sender, RoutedEventArgs e)
        {
            if (onRefreshContent != null)
            {
                // Sends the exception last loaded as sender instead of this control, so handlers
                // must not cast the sender to Error.
                onRefreshContent(CurrentPlayerException, new EventArgs());
            }
        }

        void DeviceMessage_Click(object sender, RoutedEventArgs e)
        {
            if (onMyDevices != null)
            {
                onMyDevices(this, new EventArgs());
            }
        }

        void Error_Loaded(object sender, RoutedEventArgs e)
        {
            this.ReloadPinMessage.Content = BasePlayer.StaticTranslate("sl_error_reloadpin");
            this.PauseRecoverPINMessage.Content = BasePlayer.StaticTranslate("sl_error_parental");
            this.HelpMessage.Content = BasePlayer.StaticTranslate("sl_error_help");
            this.DeviceMessage.Content = BasePlayer.StaticTranslate("sl_error_mydevices");
        }

        void HelpMessage_Click(object sender, RoutedEventArgs e)
        {
            if (onHelp != null)
            {
                onHelp(this, new EventArgs());
            }
        }

        void PauseRecoverPINMessage_Click(object sender, RoutedEventArgs e)
        {
            if (onRecoverPin != null)
            {
                onRecoverPin(this, new EventArgs());
            }

        }

        void ReloadPinMessage_Click(object sender, RoutedEventArgs e)
        {
            if (onReloadPin != null)
            {
                onReloadPin(this, new EventArgs());
            }
        }
   

        /// <summary>
        /// Picks the message text in three steps: the key sl_error_ plus the exception's Message,
        /// then sl_error_ plus its InnerCode, then sl_error_generic. A lookup counts as missing
        /// when StaticTranslate returns null or gives the key back unchanged. For example, Message
        /// parental_blocked first tries sl_error_parental_blocked, and only if that comes back as
        /// itself is the InnerCode key tried.
        /// </summary>
        public void LoadExceptionInfo(PlayerRoutedEventArgs e)
        {
              CurrentPlayerException = e.ErrorException;
              this.ErrorTitle.Text = MediaTitle;
              this.ErrorMessage.Text = "";
              HelpCode = "";
              ReloadContent.Content = BasePlayer.StaticTranslate("reloadcontentbutton");
              // Resets to the base error state, without transitions, before the switch below may
              // add a help or parental state.
              VisualStateManager.GoToState(this, "onErrorShow", false);

            string messageKey = e.ErrorException.Message;
            string messageTranslateKey = String.Concat("sl_error_", messageKey);
            string messageText = BasePlayer.StaticTranslate(messageTranslateKey);
            if (messageText == null || messageText.Equals(messageTranslateKey))
            {
                messageTranslateKey = String.Concat("sl_error_", e.ErrorException.InnerCode);
                messageText = BasePlayer.StaticTranslate(messageTranslateKey);
                if (messageText == null || messageText.Equals(messageTranslateKey))
                {
                    messageText = BasePlayer.StaticTranslate("sl_error_generic");
                }
            }

            // Replaces $code, $message and $innercode in the chosen text, so a translation such as
            // "Error $code" shows the exception's Code; $message gets the raw Message key, not its
            // translation.
            this.ErrorMessage.Text = messageText.Replace("$code", e.ErrorException.Code).Replace("$message", messageKey).Replace("$innercode", e.ErrorException.InnerCode);

            // Only these exact Message values change the view; any other value keeps the plain
            // error state set above.
            switch (messageKey)
            {
                case "accountattachraiselimit":
                    HelpCode = "limite_dispositivo";
                    VisualStateManager.GoToState(this, "onHelpShow", false);
                    break;

                case "parental_blocked":
                    VisualStateManager.GoToState(this, "onParentalShow", false);
                    break;

                case "purchaseattachraiselimit":
                    VisualStateManager.GoToState(this, "onHelpShow", false);
                    break;
                // The redirect and device events below fire inside LoadExceptionInfo itself, after
                // the message text has already been set.
                case "no_preview":                    
                    if (onRedirectToForm!=null){
                        onRedirectToForm(this, new EventArgs());
                    }
                    break;

                case "invalid_device_info":                    
                    if (onInvalidDeviceInfo != null)
                    {
                        onInvalidDeviceInfo(this, new EventArgs());
                    }
                    break;

                default:                        
                    break;
            }
        }
    }
}
