/*
 * Shows one message panel at a time: the caller picks a MessageType, and showMessage fills the
 * Title and Description text blocks, then moves the control to a named visual state. Text comes
 * either from the caller, HTML-decoded, or from a translated default. TranslateUI has to run
 * first, because it loads every default text and button caption from the translate service. All
 * button clicks go through SendButtonEvent, which raises onButtonClick with the message type and
 * video kept from the last showMessage call, so a handler can tell which message the answer
 * belongs to.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using PlayerOOB.UI.Entity;
using PlayerOOB.UI.Service.ServiceInterface;


namespace PlayerOOB.UI
{
    public partial class ControlMessage : UserControl
    {
        /// <summary>
        /// Raised for every button click. The args carry CurrentMessageType and CurrentVideo as
        /// they are at click time, so a later showMessage call changes what an answer to an older
        /// message reports.
        /// </summary>
        public event EventHandler<ControlMessageEventArgs> onButtonClick;
        /// <summary>
        /// Raised at the end of each showMessage call, with MessageButtonType.None because no
        /// button was involved.
        /// </summary>
        public event EventHandler<ControlMessageEventArgs> onMessageShow;

        /// <summary>
        /// These names must match the visual states declared for this control, because GoToState
        /// looks states up by name. An unmatched name makes GoToState return false, and the control
        /// keeps its current look.
        /// </summary>
        private const string cVisualState_onExpiredRent = "onExpiredRent";
        private const string cVisualState_onNoConection = "onNoConection";
        private const string cVisualState_onRemember = "onRemember";
        private const string cVisualState_onStillDownloading = "onStillDownloading";
        private const string cVisualState_onUpgrade = "onUpgrade";
        private const string cVisualState_onAlert = "onAlert";
        private const string cVisualState_onError = "onError";
        private const string cVisualState_onDelete = "onDelete";
        private const string cVisualState_onAlreadyRunning = "onAlreadyRunning";
        private const string cVisualState_onQuestion = "onQuestion";
        private const string cVisualState_onDownloadUpgrade = "onDownloadUpgrade";

        /// <summary>
        /// Default texts that fill in when a caller gives no title or message. They stay null until
        /// TranslateUI runs; a message shown before then with no caller text sets the text blocks
        /// to null, which shows nothing.
        /// </summary>
        private String Title_ExpiredRent;
        private String Description_ExpiredRent;
        private String Title_StillDownloading;
        private String Description_StillDownloading_PurchaseTypeSell;
        private String Description_StillDownloading;
        private String Title_Upgrade;
        private String Description_Upgrade;
        private String Title_DownloadUpgrade;
        private String Description_DownloadUpgrade;
        private String Title_PurchaseAttachRaiseLimit;
        private String Description_PurchaseAttachRaiseLimit;
        private String Title_AttachRaiseLimit;
        private String Description_AttachRaiseLimit;
        private String Title_LicenseAcquisitionProblem;
        private String Description_LicenseAcquisitionProblem;
        private String Title_Generic;
        private String Description_Generic;
        private String Title_Delete;
        private String Description_Delete;
        private String Title_AlreadyRunning;
        private String Description_AlreadyRunning;
        private String Title_NoConection;
        private String Description_NoConection;
        private String Title_LoginError;
        private String Description_LoginError;
        private String Title_SyncEmpty;
        private String Description_SyncEmpty;
        private String Title_SyncAllDownloaded;
        private String Description_SyncAllDownloaded;
        private string Title_Remember;
        private string Description_Remember;
        private string Title_DownloadRaiseLimit;
        private string Description_DownloadRaiseLimit;
        /// <summary>
        /// Set by showMessage and echoed in every button and show event. Being public, it can also
        /// be changed from outside between showing and clicking.
        /// </summary>
        public MessageType CurrentMessageType;

        /// <summary>
        /// Kept from the last TranslateUI call; only TranslateUI uses it.
        /// </summary>
        private ITranslateService translateService;

        /// <summary>
        /// Null whenever a showMessage overload without a video parameter was used, so event
        /// handlers must allow for a null video.
        /// </summary>
        public Video CurrentVideo;

        /// <summary>
        /// The constructor only wires each button's click to the handler for its MessageButtonType.
        /// Captions and default texts are set later, by TranslateUI.
        /// </summary>
        public ControlMessage()
        {
            InitializeComponent();

            btnViewOnBrowser.Click += new RoutedEventHandler(viewOnBrowser_Click);
            btnMyDevices.Click += new RoutedEventHandler(MyDevices_Click);
            btnContinue.Click += new RoutedEventHandler(Continue_Click);
            btnOK.Click += new RoutedEventHandler(OK_Click);
            Exit.Click += new RoutedEventHandler(Exit_Click);
            btnCancel.Click += new RoutedEventHandler(Cancel_Click);
            btnNo.Click += new RoutedEventHandler(No_Click);
            btnYes.Click += new RoutedEventHandler(Yes_Click);
        }
        #region Events <--
        /// <summary>
        /// Each click handler forwards a single MessageButtonType; every button press ends in
        /// SendButtonEvent.
        /// </summary>
        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.Yes);
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.No);
        }

        /// <summary>
        /// The null check means a click with no subscriber does nothing instead of throwing.
        /// </summary>
        private void SendButtonEvent(MessageButtonType buttonType)
        {
            if (onButtonClick != null)
                onButtonClick(this, new ControlMessageEventArgs(CurrentMessageType, buttonType, CurrentVideo));
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.OK);
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.Continue);
        }

        private void viewOnBrowser_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.ViewOnBrowser);
        }

        private void MyDevices_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.MyDevices);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.Cancel);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            SendButtonEvent(MessageButtonType.Exit);
        }
        #endregion Events -->


        #region Methods <--
        /// <summary>
        /// First shows the generic message with its translated defaults, then replaces the
        /// description with the raw text. Unlike the showMessage path, this text is not
        /// HTML-decoded and skips the underscore rule. onMessageShow has already fired before the
        /// replacement is made.
        /// </summary>
        public void showGenericMessage(String description)
        {
            showMessage(MessageType.Generic);
            Description.Text = description;
        }

        /// <summary>
        /// Same as above, but leaves the description empty instead of showing the default generic
        /// description.
        /// </summary>
        public void showGenericMessage()
        {
            showMessage(MessageType.Generic);
            Description.Text = "";
        }

        /// <summary>
        /// Uses the translated default title and description for the type while keeping the video
        /// for later events.
        /// </summary>
        public void showMessage(MessageType messageType, Video video)
        {
            showMessage(messageType, video, null, null);
        }

        /// <summary>
        /// The main overload, which the other showMessage overloads and showGenericMessage call. It
        /// stores the type and video before touching the UI, so events raised during or after the
        /// switch see the new values.
        /// </summary>
        public void showMessage(MessageType messageType,Video video, String title, String message)
        {
            this.CurrentMessageType = messageType;
            this.CurrentVideo = video;

            // Each case uses the same rule: a null or empty title or message falls back to that
            // type's translated default, and anything else is HTML-decoded. For example, "Tom
            // &amp; Jerry" is shown as "Tom & Jerry". A type with no case leaves the text and
            // visual state unchanged, but still updates CurrentMessageType and raises
            // onMessageShow.
            switch (messageType)
            {
                case MessageType.ExpiredRent:

                    Title.Text = String.IsNullOrEmpty(title) ? Title_ExpiredRent : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_ExpiredRent : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onExpiredRent, true);

                    break;
                case MessageType.NoConection:
                // DownloadError shares the no-connection texts and visual state, so the two look
                // the same unless the caller passes its own text.
                case MessageType.DownloadError:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_NoConection : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_NoConection : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onNoConection, true);
                    break;

                case MessageType.Remember:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_Remember : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_Remember : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onRemember, true);
                    break;

                case MessageType.StillDownloading:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_StillDownloading : HttpUtility.HtmlDecode(title);
                    // This case reads video.VideoPurchaseType, so it needs a non-null video. The
                    // _Sell purchase type picks a separate default description, but a caller
                    // message overrides both defaults.
                    if (video.VideoPurchaseType == Data.PurchaseType._Sell) Description.Text = String.IsNullOrEmpty(message) ? Description_StillDownloading_PurchaseTypeSell : HttpUtility.HtmlDecode(message);
                    else Description.Text = String.IsNullOrEmpty(message) ? Description_StillDownloading : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onStillDownloading, true);
                    break;

                case MessageType.Upgrade:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_Upgrade : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_Upgrade : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onUpgrade, true);
                    break;

                case MessageType.DownloadUpgrade:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_DownloadUpgrade : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_DownloadUpgrade : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onDownloadUpgrade, true);
                    break;

                // PurchaseAttachRaiseLimit, AttachRaiseLimit, SyncEmpty, SyncAllDownloaded and
                // DownloadRaiseLimit all share the onAlert state and differ only in their texts.
                case MessageType.PurchaseAttachRaiseLimit:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_PurchaseAttachRaiseLimit : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_PurchaseAttachRaiseLimit : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onAlert, true);
                    break;
                case MessageType.AttachRaiseLimit:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_AttachRaiseLimit : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_AttachRaiseLimit : HttpUtility.HtmlDecode(message);
                    VisualStateManager.GoToState(this, cVisualState_onAlert, true);
                    break;

                case MessageType.LicenseAcquisitionProblem:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_LicenseAcquisitionProblem : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_LicenseAcquisitionProblem : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onError, true);
                    break;

                case MessageType.Generic:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_Generic : HttpUtility.HtmlDecode(title);
                    // A generic message that contains an underscore is dropped, and the default
                    // description is used instead. For example, "err_timeout" shows
                    // Description_Generic, while "Server busy" is shown as decoded text.
                    if (message != null && message.Contains("_"))
                    {
                        message = null;
                    }
                    Description.Text = String.IsNullOrEmpty(message) ? Description_Generic : HttpUtility.HtmlDecode(message);

                    // Generic, LicenseAcquisitionProblem and LoginError all use the onError state.
                    VisualStateManager.GoToState(this, cVisualState_onError, true);
                    break;

                case MessageType.Delete:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_Delete : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_Delete : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onDelete, true);
                    break;


                case MessageType.AlreadyRunning:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_AlreadyRunning : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_AlreadyRunning : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onAlreadyRunning, true);
                    break;

                case MessageType.LoginError:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_LoginError : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_LoginError : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onError, true);
                    break;
                case MessageType.SyncEmpty:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_SyncEmpty : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_SyncEmpty : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onAlert, true);
                    break;

                case MessageType.SyncAllDownloaded:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_SyncAllDownloaded : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_SyncAllDownloaded : HttpUtility.HtmlDecode(message);

                    VisualStateManager.GoToState(this, cVisualState_onAlert, true);
                    break;

                case MessageType.DownloadRaiseLimit:
                    Title.Text = String.IsNullOrEmpty(title) ? Title_DownloadRaiseLimit : HttpUtility.HtmlDecode(title);
                    Description.Text = String.IsNullOrEmpty(message) ? Description_DownloadRaiseLimit : HttpUtility.HtmlDecode(message);
                    VisualStateManager.GoToState(this, cVisualState_onAlert, true);
                    break;
            }
            
            // Raised only after the text and visual state are set, so subscribers see the panel in
            // its final form.
            if (onMessageShow != null)
                onMessageShow(this, new ControlMessageEventArgs(CurrentMessageType, MessageButtonType.None,CurrentVideo));
        }

        /// <summary>
        /// Overload without a video, so CurrentVideo becomes null. It must not be used for
        /// StillDownloading, which reads the video.
        /// </summary>
        public void showMessage(MessageType messageType,String title, String message)
        {
            showMessage(messageType, null, title, message);
        }

        /// <summary>
        /// Shows the type with its defaults and clears CurrentVideo to null.
        /// </summary>
        public void showMessage(MessageType messageType) 
        {
            showMessage(messageType, null);
        }

        /// <summary>
        /// Resolves the translate service again on every call, so calling it again reloads all
        /// texts. If the container returns null, nothing changes: the defaults stay as they were
        /// (null on first use) and the buttons keep their markup captions.
        /// </summary>
        public void TranslateUI()
        {
            translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            if (translateService != null)
            {
                Title_ExpiredRent = translateService.Translate("message_title_expiredrent");
                Description_ExpiredRent = translateService.Translate("message_description_expiredrent");
                Title_StillDownloading = translateService.Translate("message_title_stilldownloading");
                Description_StillDownloading_PurchaseTypeSell = translateService.Translate("message_description_stilldownloading_purchasetypesell");
                Description_StillDownloading = translateService.Translate("message_description_stilldownloading");
                Title_Upgrade = translateService.Translate("message_title_upgrade");
                Description_Upgrade = translateService.Translate("message_description_upgrade");
                // DownloadUpgrade uses the same translation keys as Upgrade, so both show
                // identical default texts but switch to different visual states.
                Title_DownloadUpgrade = translateService.Translate("message_title_upgrade");
                Description_DownloadUpgrade = translateService.Translate("message_description_upgrade");
                Title_PurchaseAttachRaiseLimit = translateService.Translate("message_title_purchaseattachraiselimit");
                Description_PurchaseAttachRaiseLimit = translateService.Translate("message_description_purchaseattachraiselimit");
                Title_AttachRaiseLimit = translateService.Translate("message_title_attachraiselimit");
                Description_AttachRaiseLimit = translateService.Translate("message_description_attachraiselimit");
                Title_LicenseAcquisitionProblem = translateService.Translate("message_title_licenseacquisitionproblem");
                Description_LicenseAcquisitionProblem = translateService.Translate("message_description_licenseacquisitionproblem");
                Title_Generic = translateService.Translate("message_title_generic");
                Description_Generic = translateService.Translate("message_description_generic");
                Title_Delete = translateService.Translate("message_title_delete");
                Description_Delete = translateService.Translate("message_description_delete");
                Title_AlreadyRunning = translateService.Translate("message_title_alreadyrunning");
                Description_AlreadyRunning = translateService.Translate("message_description_alreadyrunning");
                Title_NoConection = translateService.Translate("message_title_noconection");
                Description_NoConection = translateService.Translate("message_description_noconection");
                Title_LoginError = translateService.Translate("message_title_loginerror");
                Description_LoginError = translateService.Translate("message_description_loginerror");
                Title_SyncEmpty = translateService.Translate("message_title_syncempty");
                Description_SyncEmpty = translateService.Translate("message_description_syncempty");
                Title_SyncAllDownloaded = translateService.Translate("message_title_syncalldownloaded");
                Description_SyncAllDownloaded = translateService.Translate("message_description_syncalldownloaded");
                Title_Remember = translateService.Translate("message_title_remember");
                Description_Remember = translateService.Translate("message_description_remember");
                // Any failure to parse the translated limit falls back to the configured default.
                // This covers a null, non-numeric or out-of-range value. For example, "25" gives
                // 25, while "abc" gives DownloadRaiseLimitBriefcaseDefault.
                int limit;
                try
                {
                    limit = int.Parse(translateService.Translate("brief_dwnlds_maxlimit"));
                }
                catch
                {
                    limit = Config.CurrentConfig.DownloadRaiseLimitBriefcaseDefault;
                }
                Title_DownloadRaiseLimit = translateService.Translate("brief_dwnlds_center_limit_error_title");
                // Puts the limit into the translated text. For example, "You can keep
                // {{ncontents}} items" with a limit of 25 becomes "You can keep 25 items". The
                // limit is fixed at translation time, so a later change needs another TranslateUI
                // call.
                Description_DownloadRaiseLimit = translateService.Translate("brief_dwnlds_center_limit_error_text").Replace("{{ncontents}}", limit.ToString());

                // Button captions are set here, so until TranslateUI runs the buttons show
                // whatever content the markup gives them.
                btnViewOnBrowser.Content = translateService.Translate("message_btn_viewonbrowser");
                btnMyDevices.Content = translateService.Translate("message_btn_mydevices");
                btnContinue.Content = translateService.Translate("message_btn_continue");
                btnCancel.Content = translateService.Translate("message_btn_cancel");
                btnOK.Content = translateService.Translate("message_btn_ok");
                btnNo.Content = translateService.Translate("message_btn_no");
                btnYes.Content = translateService.Translate("message_btn_yes");

            }
        }
        #endregion Methods -->
    }
}
