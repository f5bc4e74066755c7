/*
 * A browser-hosted page that the web page's script drives through the object registered as
 * "player". Script calls collect videos and then send them as download requests to the
 * out-of-browser application through a messenger. Unless the mode or settings skip installation,
 * the app is installed first and the request is queued. Queued downloads travel inside a
 * MessageHandWeb handshake together with the user, provider and auth settings from Initparams. A
 * MessageHandOOB from the other side marks the app as open and sends any pending handshake, and
 * received errors are passed to the page's est_onerror function.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Messaging;
using System.Windows.Browser;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using System.Json;
using PlayerOOB.Helper;


namespace PlayerOOB.Base
{
    [ScriptableType]
    public partial class MainPage : UserControl
    {
        //JS METHODS
        private const string _jsInvokeEST_Loaded = "est_loaded";
        /// <summary>
        /// These names are functions on the hosting window; each Invoke is wrapped in try/catch, so
        /// the page may leave any of them undefined.
        /// </summary>
        private const string _jsInvokeEST_Click = "est_click";
        private const string _jsInvokeEST_OnError = "est_onerror";

        //VISUAL STATES
        private const String _vsDownloader = "Downloader";
        /// <summary>
        /// These names must match states defined in the XAML; GoToState returns false rather than
        /// throwing when a name is unknown.
        /// </summary>
        private const String _vsInstaller = "Installer";
        private const String _vsInstalledOK = "InstalledOK";

        public Initparams _initParams;
        private IMessageHelper _messenger;

        /// <summary>
        /// _isHandshake turns true on the first MessageHandOOB and is never reset here.
        /// _sendPendingHandshake asks for one more MessageHandWeb when that message arrives.
        /// </summary>
        private bool _isHandshake;
        private bool _sendPendingHandshake;

        /// <summary>
        /// Holds a download container until sendMessageHandWeb attaches it to a handshake and
        /// clears it. Only MessageContainer values are queued, which the cast there relies on.
        /// </summary>
        private IMessage _messageInQueue { get; set; }
        /// <summary>
        /// SetVideo replaces the contents and Download appends to them, while StartDownload reads
        /// them without clearing, so a later Download adds to videos already sent.
        /// </summary>
        private ObservableCollection<VideoParam> _videosParam { get; set; }

        public MainPage()
        {
            InitializeComponent();

            _videosParam = new ObservableCollection<VideoParam>();

            // Exposes the ScriptableMember methods to page script under the name "player".
            HtmlPage.RegisterScriptableObject("player", this);

            //Events
            this.btnInstall.Click += btnInstall_Click;
            this.btnDownload.Click += btnDownload_Click;

            this.Loaded += MainPage_Loaded;

            Application.Current.InstallStateChanged += new EventHandler(Current_InstallStateChanged);

            LogHelper.SaveLog("web: init");

        }

        /// <summary>
        /// The parameterless constructor runs first and builds the controls and the video list.
        /// _initParams and _messenger are set only here, so using the parameterless constructor
        /// alone leaves them null.
        /// </summary>
        public MainPage(IDictionary<string, string> initparams):this()
        {
            //Check parameters...
            _initParams = new Initparams(initparams);

            //Create messenger objects
            _messenger = MessageHelperFactory.CreateMessageHelper(_initParams.MessagingCompatibilityMode);
            
            //Preconfig buttons
            switch (_initParams.OOBMode)
            {
                // Hidden and OOB modes match no case and keep the XAML's initial visual state.
                case Initparams.PlayerOOBMode.Downloader:
                case Initparams.PlayerOOBMode.DownloaderWithoutInstall:
                    VisualStateManager.GoToState(this, _vsDownloader, false);
                    break;
                case Initparams.PlayerOOBMode.Installer:
                    VisualStateManager.GoToState(this, _vsInstaller, false);
                    break;
            }

            LogHelper.SaveLog("web: RegisterReceiver " + MessageHelper.RECEIVER_BASE_WEB_NAME);
            
            //Register receiver
            _messenger.RegisterReceiver(MessageHelper.RECEIVER_BASE_WEB_NAME);
            _messenger.MessageReceived += _messenger_MessageReceived;
            _messenger.MessageNotSended += _messenger_MessageNotSended;
            _messenger.SendCompleted += _messenger_SendCompleted;

            //Checks if the application already is installed.
            if (Application.Current.InstallState == InstallState.Installed)
            {
                LogHelper.SaveLog("web: Installed");
                sendMessageHandWeb();
            }

        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LogHelper.SaveLog("web: call est_loaded");
                HtmlPage.Window.Invoke(_jsInvokeEST_Loaded);
            }
            catch (Exception)
            {

            }
        }


        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            this.Install();
        }

        private void Current_InstallStateChanged(object sender, EventArgs e)
        {
            if (Application.Current.InstallState == InstallState.Installed)
            {
                LogHelper.SaveLog("web: Installed OK");
                //Change visual state to InstalledOK
                VisualStateManager.GoToState(this, _vsInstalledOK, false);
            }
        }      
     
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the page defines no est_click function, Invoke throws; the download starts
                // all the same.
                try
                {
                    HtmlPage.Window.Invoke(_jsInvokeEST_Click);
                }
                catch (Exception)
                {
                }
                // The download starts after the est_click attempt whether or not that call
                // succeeded, and the outer catch swallows anything the send throws.
                this.StartDownload();
            }
            catch (Exception)
            {
                
            }
            
        }


        void _messenger_MessageReceived(object sender, MessageReceivedArg e)
        {
            LogHelper.SaveLog("web: MessageReceived " + e.Message.ToString());

            if (e.Message is MessageHandOOB)
            {
                LogHelper.SaveLog("web: MessageReceived MessageHandOOB");

                _isHandshake = true;

                // The pending flag is set when sendMessage queues downloads behind an install, so
                // the first handshake from the newly started app releases them.
                if (_sendPendingHandshake)
                {
                    LogHelper.SaveLog("web: MessageReceived sendPendingHandshake");

                    _sendPendingHandshake = false;
                    this.sendMessageHandWeb();
                }
            }
            else if (e.Message is MessageError)
            {
                MessageError me = (MessageError)e.Message;
                LogHelper.SaveLog("web: MessageReceived MessageError " + me.ErrorCode);

                NotifyError(me.ErrorCode, me.Data);
            }
        }

        void _messenger_SendCompleted(object sender, EventArgs e)
        {
        }

        void _messenger_SendHandCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A send failure is reported to the page as "norun" with empty data, in the same way as a
        /// MessageError received from the other side.
        /// </summary>
        void _messenger_MessageNotSended(object sender, EventArgs e)
        {
            //Equivalence with MessageError (norun)
            NotifyError("norun", new MessageErrorData("", ""));
        }

        void _messenger_MessageHandNotSended(object sender, EventArgs e)
        {
            _sendPendingHandshake = true;
        }

        private void NotifyError(string key, MessageErrorData data)
        {
            try
            {
                LogHelper.SaveLog("web: NotifyError " + key);

                //Equivalence codes MessageError (key)
                HtmlPage.Window.Invoke(_jsInvokeEST_OnError, key, data);
            }
            catch (Exception)
            {

            }
        }

        //Users interface
        [ScriptableMember]
        public bool IsESTInstalled()
        {
            LogHelper.SaveLog("web: IsESTInstalled " + Application.Current.InstallState);
            return Application.Current.InstallState == InstallState.Installed;
        }

        [ScriptableMember]
        public void OpenApp_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current.InstallState == InstallState.Installed)
            {
                // Navigation happens only while no handshake has been received; otherwise the
                // click does nothing.
                if(!this.IsESTOpend())
                HtmlPage.Window.Navigate(new Uri("centrodedescarga:"));
            }
            else
            {
                Application.Current.Install();
            }
        }

        [ScriptableMember]
        public void Install()
        {
            // Install is requested only from NotInstalled; in any other install state the call
            // does nothing.
            if (Application.Current.InstallState == InstallState.NotInstalled)
            {
                if (Application.Current.Install())
                {
                }
            }
        }

        [ScriptableMember]
        public bool SetVideo(string group_id, string content_id, string preferred_dubsub_option, string quality)
        {
            LogHelper.SaveLog("web: SetVideo group_id=" + group_id + " content_id=" + content_id +
                " preferred_dubsub_option=" + preferred_dubsub_option + " quality=" + quality);

            // A video is valid when group_id is non-empty and content_id or the dub/sub option is
            // non-empty, and quality is never checked. For example, ("g1", "", "dub", null) passes
            // and ("g1", "", "", "hd") fails. Download and both StartDownload overloads apply the
            // same rule.
            if (group_id != null && group_id.Length > 0 &&
                ((content_id != null && content_id.Length > 0) || (preferred_dubsub_option != null && preferred_dubsub_option.Length > 0)))
            {
                //Only one video, reset collection
                _videosParam.Clear();

                _videosParam.Add(new VideoParam(group_id, content_id, preferred_dubsub_option, quality));

                return true;
            }

            LogHelper.SaveLog("web: SetVideo invalid params");

            return false;
        }

        [ScriptableMember]
        public bool Download(string json)
        {
            if (json != null && json.Length > 0)
            {
                
                LogHelper.SaveLog("web: StartDownload");

                // Expects
                // {"download":[{"group_id":…,"content_id":…,"preferred_dubsub_option":…,"quality":…},…]}.
                // Parse throws on malformed text, and nothing here catches it, so the error
                // reaches the script caller.
                JsonValue jsonValue = JsonValue.Parse(json);

                JsonValue jsonVideoDownloads = jsonValue["download"];

                string group_id;
                string content_id;
                string preferred_dubsub_option;
                string quality;
                foreach (JsonValue jsonVideo in (System.Collections.IEnumerable)jsonVideoDownloads)
                {
                    group_id = (string)jsonVideo["group_id"];
                    content_id = (string)jsonVideo["content_id"];
                    preferred_dubsub_option = (string)jsonVideo["preferred_dubsub_option"];
                    quality = (string)jsonVideo["quality"];

                    LogHelper.SaveLog("web: SetVideo group_id=" + group_id + " content_id=" + content_id +
                     " preferred_dubsub_option=" + preferred_dubsub_option + " quality=" + quality);

                    if (group_id != null && group_id.Length > 0 &&
                        ((content_id != null && content_id.Length > 0) || (preferred_dubsub_option != null && preferred_dubsub_option.Length > 0)))
                    {
                        // Unlike SetVideo, this appends. Invalid entries are logged and skipped,
                        // and the method returns true even when no entry was valid.
                        _videosParam.Add(new VideoParam(group_id, content_id, preferred_dubsub_option, quality));
                    }
                    else
                    {
                        LogHelper.SaveLog("web: SetVideo invalid params");
                    }
                }

                return true;
            }
            else
            {
                LogHelper.SaveLog("web: SetVideo invalid params");
            }

            return false;
        }

        [ScriptableMember]
        public void StartDownload(string user_id, string user_hash, string group_id, string content_id, string preferred_dubsub_option, string quality)
        {
            // Sends one video directly with the caller's user id and hash, bypassing _videosParam.
            if (group_id != null && group_id.Length > 0 &&
                ((content_id != null && content_id.Length > 0) || (preferred_dubsub_option != null && preferred_dubsub_option.Length > 0)))
            {
                LogHelper.SaveLog("web: StartDownload");

                MessageContainer message = new MessageContainer();
                message.Add(new MessageDownload(user_id, user_hash, group_id, content_id, preferred_dubsub_option, quality));
                sendMessage(message);
            }
            else
            {
                LogHelper.SaveLog("web: StartDownload invalid params");
            }
        }

        [ScriptableMember]
        public void StartDownload()
        {
            if (_videosParam.Count > 0)
            {
                MessageContainer message = new MessageContainer();
                foreach (VideoParam video in _videosParam)
                {
                    // Invalid entries are skipped, but the container is sent even if every entry
                    // was skipped.
                    if (video.Group_id != null && video.Group_id.Length > 0 &&
                        ((video.Content_id != null && video.Content_id.Length > 0) || (video.Dubsub != null && video.Dubsub.Length > 0)))
                    {
                        LogHelper.SaveLog("web: StartDownload");

                        // User id and hash come from the init parameters, not from the caller.
                        message.Download.Add(new MessageDownload(_initParams.User_Id, _initParams.User_Hash, video.Group_id, video.Content_id, video.Dubsub, video.VideoQuality));
                    }
                    
                }
                
                sendMessage(message);
                
            }
            else
            {
                LogHelper.SaveLog("web: StartDownload not videos");
            }
        }

        [ScriptableMember]
        public bool IsESTOpend()
        {
            LogHelper.SaveLog("web: IsESTOpend " + _isHandshake.ToString());
            return _isHandshake;
        }

        [ScriptableMember]
        public int GetDownloadList()
        {
            return 0;
        }


        //Log data
        [ScriptableMember]
        public string Log()
        {
            return LogHelper.LogLines;
        }

        private void sendMessageHandWeb()
        {
            //Create message HandWeb
            MessageHandWeb message = new MessageHandWeb();
            message.User_Id = _initParams.User_Id;
            message.User_Hash = _initParams.User_Hash;
            message.Data_Provider = _initParams.Data_provider;
            message.User_Lang = _initParams.User_lang;
            message.User_Region = _initParams.User_region;
            message.Data_ProviderVersion = _initParams.Api_version;
            message.Data_refreshTime = _initParams.Refresh_time;
            // The raw domain parameter is passed through DomainHelper before it goes out.
            message.DomainIdentity = DomainHelper.GetDomainIdentityOK(_initParams.DomainIdentity);
            message.Authpn = _initParams.Authpn;
            message.Authpt = _initParams.Authpt;
            message.IsResponseEncrypted = _initParams.IsResponseEncrypted;
            message.Device = _initParams.DeviceId;
            // Attaches any queued downloads; the value is null when nothing is queued.
            message.MessageContainer = (MessageContainer)this._messageInQueue;

            LogHelper.SaveLog("web: sendMessageHandWeb ...");
            _messenger.SendMessage(MessageHelper.RECEIVER_UI_NAME, message);

            // Clearing the queue keeps a later handshake, such as the one sent after install, from
            // resending the same downloads.
            _messageInQueue = null;
        }

        private void sendDownloadMessage(IMessage message)
        {
            _messageInQueue = message;
            this.sendMessageHandWeb();
        }

        //Prepare and send message
        private void sendMessage(IMessage message)
        {
            LogHelper.SaveLog("web: sendDownloadMessage");

            // DownloaderWithoutInstall mode or a disabled install sends at once, whatever the
            // install state. Otherwise an installed app also sends at once. A not-installed app
            // queues the message, marks a handshake as pending and requests the install, and the
            // first MessageHandOOB then sends it.
            if (_initParams.OOBMode == Initparams.PlayerOOBMode.DownloaderWithoutInstall || !_initParams.IsInstallEnabled)
            {
                sendDownloadMessage(message);
            }
            else
            {
                if (Application.Current.InstallState == InstallState.Installed)
                {
                    this.sendDownloadMessage(message);

                }
                else
                {
                    LogHelper.SaveLog("web: MessageInQueue");

                    // Only one message is queued, so a second request before the handshake
                    // replaces the first.
                    this._messageInQueue = message;
                    this._sendPendingHandshake = true;

                    this.Install();
                }
            }
        }



    }
}
