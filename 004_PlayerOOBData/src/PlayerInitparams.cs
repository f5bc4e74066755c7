/*
 * Holds the player's start-up settings: the parameterless constructor seeds defaults, and the
 * dictionary constructor then overwrites them from initialization parameters matched by
 * lower-cased key. Members marked ScriptableMember are made available to page script through the
 * browser scripting bridge. Bitrate and cleanMaxBitrate share two isolated-storage application
 * settings, bitrateLast and bitrateMax, so a bitrate recorded in one run can become the starting
 * bitrate of a later one, as RemindBitrate chooses. isPreview, isCssActive,
 * playerInternalConfigPath and DeviceId are computed from other values on every read rather than
 * stored.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Browser;
using System.Collections.Generic;
using PlayerOOB.Helper;

namespace PlayerOOB.Data
{
    public class PlayerInitparams
    {
        /// <summary>
        /// Only the configtype key changes this, and playerInternalConfigPath builds the settings
        /// file path from it.
        /// </summary>
        public string playerInternalConfigType = "Default";

        /// <summary>
        /// Turned on only by the diagnostics key, which is parsed with Convert.ToBoolean.
        /// </summary>
        public bool PlayerDiagnosticsEnabled = false;

        [ScriptableMember]
        public int RelatedTime { get; set; }

        [ScriptableMember]
        public string AnalyticsHelper { get; set; }

        public string urlDataProvider { get; set; }

        [ScriptableMember]
        public string OnError { get; set; }

        [ScriptableMember]
        public bool autoStart { get; set; }

        [ScriptableMember]
        public bool allowFullScreen { get; set; }

        [ScriptableMember]
        public string defaultAction { get; set; }

        [ScriptableMember]
        public string linkTarget { get; set; }

        [ScriptableMember]
        public string LicenseServerUri { get; set; }

        [ScriptableMember]
        public double bufferingtime { get; set; }

        [ScriptableMember]
        public bool ControlbarVisibilityNormalScreen { get; set; }

        [ScriptableMember]
        public bool ControlbarVisibilityFullScreen { get; set; }

        [ScriptableMember]
        public double ControlbarVisibilityIntervalFullScreen { get; set; }

        [ScriptableMember]
        public double ControlbarVisibilityIntervalNormalScreen { get; set; }

        [ScriptableMember]
        public double PauseShowInterval { get; set; }

        [ScriptableMember]
        public string TranslatorHelper { get; set; }

        [ScriptableMember]
        public bool SmoothStreamingQualityBufferDiscard { get; set; }

        [ScriptableMember]
        public string themeresource { get; set; }

        [ScriptableMember]
        public string TimePositionMode { get; set; }

        /// <summary>
        /// Because the setter is private, only the exitbuttonenabled key in the dictionary
        /// constructor can set this; otherwise it stays false.
        /// </summary>
        [ScriptableMember]
        public bool ExitButtonEnabled { get; private set; }

        [ScriptableMember]
        public bool akamaiAnalyticsEnabled { get; set; }

        [ScriptableMember]
        public string akamaiAnalyticsPlugin { get; set; }

        [ScriptableMember]
        public string akamaiAnalyticsConfig { get; set; }

        [ScriptableMember]
        public bool EnableGPUAcceleration { get; set; }

        [ScriptableMember]
        public bool windowless { get; set; }

        [ScriptableMember]
        public string groupId { get; set; }

        [ScriptableMember]
        public string content_id { get; set; }

        /// <summary>
        /// Kept as the raw parameter text, which isPreview interprets.
        /// </summary>
        [ScriptableMember]
        public string preview { get; set; }

        /// <summary>
        /// A null or empty preview gives false. Otherwise Convert.ToBoolean accepts only true or
        /// false in any letter case, so "TRUE" gives true, while "1" or "yes" throws
        /// FormatException and the catch returns false.
        /// </summary>
        [ScriptableMember]
        public bool isPreview
        {
            get
            {
                try
                {
                    if (String.IsNullOrEmpty(preview)) return false;
                    return System.Convert.ToBoolean(preview);
                }
                catch { return false; }
            }
        }

        [ScriptableMember]
        public bool IsResponseEncrypted { get; set; }

        [ScriptableMember]
        public bool ForceNormalScreenOnCompleted { get; set; }

        [ScriptableMember]
        public string InformPlayerReady { get; set; }

        [ScriptableMember]
        public string Log { get; set; }

        [ScriptableMember]
        public string RecoverPIN { get; set; }

        [ScriptableMember]
        public string JSActionsMethodName { get; set; }

        [ScriptableMember]
        public string SendLogMethodName { get; set; }

        [ScriptableMember]
        public string Authpn { get; set; }

        [ScriptableMember]
        public string Authpt { get; set; }

        /// <summary>
        /// Built on each read from playerInternalConfigType: the default gives
        /// Player/Settings/Default.xml, and a configtype of Mobile would give
        /// Player/Settings/Mobile.xml.
        /// </summary>
        public string playerInternalConfigPath
        {
            get { 
                return "Player/Settings/" +this.playerInternalConfigType+".xml"; 
            }
        }

        /// <summary>
        /// The fallback start bitrate, 700000 by default. Bitrate returns it when RemindBitrate is
        /// None, when the chosen stored key is absent, or when reading storage throws.
        /// </summary>
        public double preferredBitrateToStartFrom { get; set; }
        public string preferredBitrateFixed = "AUTO";

        [ScriptableMember]
        public RemindBitrateType RemindBitrate { get; set; }

        /// <summary>
        /// Writes 0 into bitrateMax instead of removing it. A later Bitrate read under Max
        /// therefore returns 0 rather than the fallback until the Bitrate setter stores any value
        /// above 0.
        /// </summary>
        [ScriptableMember]
        public void cleanMaxBitrate()
        {
            IsolatedStorageSettings s = IsolatedStorageSettings.ApplicationSettings;
            double valueMax = 0;
            if (s.Contains("bitrateMax"))
            {
                // The Contains check is needed because IsolatedStorageSettings.Add throws
                // ArgumentException for a key that already exists, so an existing entry is
                // overwritten instead.
                s["bitrateMax"] = valueMax;
            }
            else
            {
                s.Add("bitrateMax", valueMax);
            }
            // Save persists the change to isolated storage at once.
            s.Save();
        }

        /// <summary>
        /// The getter picks the stored value that RemindBitrate names: with Max and a stored
        /// bitrateMax of 1500000 it returns 1500000, and with None it ignores storage and returns
        /// preferredBitrateToStartFrom.
        /// </summary>
        [ScriptableMember]
        public double Bitrate
        {
            get
            {
                try
                {
                    double preferredBitrate = this.preferredBitrateToStartFrom;

                    IsolatedStorageSettings s = IsolatedStorageSettings.ApplicationSettings;

                    switch (this.RemindBitrate)
                    {
                        case PlayerInitparams.RemindBitrateType.Max:
                            // Stored values are unboxed as double, so a value of another type
                            // throws InvalidCastException and the catch below returns the
                            // fallback.
                            if (s.Contains("bitrateMax")) preferredBitrate = (double)s["bitrateMax"];
                            break;

                        case PlayerInitparams.RemindBitrateType.Last:
                            if (s.Contains("bitrateLast")) preferredBitrate = (double)s["bitrateLast"];
                            break;
                    }
                    return preferredBitrate;
                }
                catch
                {
                    return this.preferredBitrateToStartFrom;
                }
            }
            // Every set records the value as bitrateLast but can only raise bitrateMax. For
            // example, with a stored maximum of 1500000, setting 900000 changes bitrateLast to
            // 900000 and leaves bitrateMax at 1500000. Storage exceptions are caught here and
            // never reach the caller.
            set
            {
                try
                {
                    IsolatedStorageSettings s = IsolatedStorageSettings.ApplicationSettings;
                    if (s.Contains("bitrateLast"))
                        s["bitrateLast"] = value;
                    else
                        s.Add("bitrateLast", value);

                    if (s.Contains("bitrateMax"))
                    {
                        double valueMax = (double)s["bitrateMax"];
                        if (value > valueMax){
                            s["bitrateMax"] = value;
                        }
                    }
                    else
                    {
                        // When no maximum is stored yet, the first value set becomes the maximum.
                        s.Add("bitrateMax", value);
                    }
                    s.Save();
                }
                catch (Exception e) {
                    string msg = e.Message;
                }
            }
        }

        [ScriptableMember]
        public string DeviceId
        {
            get
            {
                try
                {
                    // Any exception from reading GuidHelper.Guid yields an empty string instead of
                    // an identifier.
                    Guid guid = GuidHelper.Guid;
                    return guid.ToString();
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }

        [ScriptableMember]
        public bool ShowStopWithRelated { get; set; }

        [ScriptableMember]
        public string CSS { get; set; }

        /// <summary>
        /// True only for the exact text "1", which is the constructor default; "true", "01" and
        /// null all give false.
        /// </summary>
        [ScriptableMember]
        public bool isCssActive
        {
            get
            {
                try
                {
                    return (CSS != null && CSS.Equals("1"));
                }
                catch { return false; }
            }
        }

        /// <summary>
        /// This is not a ScriptableMember. It is set from the parentalcontrolmaxlength key, whose
        /// name differs from the property's, and defaults to 10.
        /// </summary>
        public int ParentalPasswordMaxLength{ get; set; }
        [ScriptableMember]
        public bool UseRollingCredits{ get; set; }

        [ScriptableMember]
        public int CountDownToNextVideo{ get; set; }

        [ScriptableMember]
        public string API_Version{ get; set; }
        
        /// <summary>
        /// Defaults applied before any parameters; the dictionary constructor chains here, so any
        /// key it does not receive keeps these values.
        /// </summary>
        public PlayerInitparams()
        {
            this.RelatedTime = 5;
            this.bufferingtime = -1;
            this.EnableGPUAcceleration = false;
            this.defaultAction = "play";
            this.OnError  = "OnErrorEventHandler";
            this.linkTarget = "_blank";
            this.ControlbarVisibilityIntervalFullScreen = 3000;
            this.ControlbarVisibilityFullScreen = true;
            this.ControlbarVisibilityIntervalNormalScreen = 3000;
            this.ControlbarVisibilityNormalScreen = true;
            this.PauseShowInterval = 5000;  //(miliseconds)
            this.SmoothStreamingQualityBufferDiscard = false;
            this.akamaiAnalyticsEnabled = false;
            // Responses are treated as encrypted unless the responseencrypted key parses to false.
            this.IsResponseEncrypted = true;
            this.content_id = "";
            this.ShowStopWithRelated = true;
            // With CSS defaulting to "1", isCssActive is true unless the css key supplies other
            // text.
            this.CSS = "1";
            this.ParentalPasswordMaxLength = 10;
            this.UseRollingCredits = true;
            this.CountDownToNextVideo = 10;
            this.RemindBitrate = RemindBitrateType.None;
            this.preferredBitrateToStartFrom = 700000;
            this.API_Version = "";
        }

        /// <summary>
        /// Chooses which stored key Bitrate reads: Max reads bitrateMax, Last reads bitrateLast,
        /// and None reads neither. The constructor default is None.
        /// </summary>
        public enum RemindBitrateType
        {
            Max,
            Last,
            None
        }

        public PlayerInitparams(IDictionary<string,string> initparams) : this() {
            foreach (string key in initparams.Keys)
            {
                switch (key.ToLower())
	            {
		            case "api_version" :
                        // Stored as given, so an absent key leaves the empty default.
                        this.API_Version = initparams[key];
                        break;
		            case "preferred_initial_bitrate" :
                        this.preferredBitrateToStartFrom = Convert.ToDouble(initparams[key]);
                        break;
                    case "remindbitrate" :
                        // The value is compared case-sensitively: max and last select their modes,
                        // while Max, LAST or any other text fall back to None.
                        switch (initparams[key])
                        {
                            case "max":
                                this.RemindBitrate = RemindBitrateType.Max;
                                break;
                            case "last":
                                this.RemindBitrate = RemindBitrateType.Last;
                                break;
                            default:
                                this.RemindBitrate = RemindBitrateType.None;
                                break;
                        }
			            break;
                    case "userollingcredits" :
                            // Convert.ToBoolean accepts only true or false text, so a value of 1
                            // throws FormatException out of the constructor.
                            this.UseRollingCredits = Convert.ToBoolean(initparams[key]);
                            break;
                    case "parentalcontrolmaxlength" :
                            this.ParentalPasswordMaxLength = Convert.ToInt32(initparams[key]);
                            break;
                    case "onerror" :
                            this.OnError = initparams[key];
                            break;
		            case "diagnostics" :
			                this.PlayerDiagnosticsEnabled = Convert.ToBoolean ( initparams[key] ); 
			                break;
                    case "relatedtime" :
                                RelatedTime = Convert.ToInt32(initparams[key]);
                                break;
                    case "css" :
                                CSS = initparams[key];
                                break;
		            case "showstopwithrelated" :
                            // A malformed value is swallowed here, leaving the default of true.
                            try { this.ShowStopWithRelated = Convert.ToBoolean(initparams[key]); }
                            catch { }
			                break;
		            case "contentid" :                  
			                this.content_id = initparams[key];
			                break;
		            case "responseencrypted" :                  
                            // The same swallow applies here, so a bad value keeps responses
                            // treated as encrypted.
                            try { this.IsResponseEncrypted = Convert.ToBoolean(initparams[key]); }
                            catch { }                            
			                break;
		            case "authpn" :                  
			                this.Authpn = initparams[key];
			                break;
		            case "authpt" :                  
			                this.Authpt = initparams[key];
			                break;
                    case "sendlog":
                                this.SendLogMethodName = initparams[key];
                                break;
                    case "jsactions":
                                this.JSActionsMethodName = initparams[key];
                                break;
                    case "recoverpin":
                                this.RecoverPIN = initparams[key];
                                break;
                    case "log":
                                this.Log = initparams[key];
                                break;
                    case "informplayerready":
                                this.InformPlayerReady = initparams[key];
                                break;
		            case "forcenormalscreenoncompleted" :
			                this.ForceNormalScreenOnCompleted = Convert.ToBoolean ( initparams[key] ); 
			                break;
		            case "urldataprovider" :
			                this.urlDataProvider = initparams[key]; 
			                break;
                    case "analyticshelper":
                                this.AnalyticsHelper = initparams[key];
                                break;
		            case "bufferingtime" :
			                this.bufferingtime = Convert.ToDouble ( initparams[key] ); 
			                break;
		            case "enablegpuacceleration" :
			                this.EnableGPUAcceleration = Convert.ToBoolean ( initparams[key] ); 
			                break;
                    case "configtype":
                        this.playerInternalConfigType = initparams[key];
                        break;
                    case "maxframerate":
                                // Written straight into the running host's settings rather than
                                // stored on this object, so it takes effect as soon as the key is
                                // read.
                                Application.Current.Host.Settings.MaxFrameRate = Convert.ToInt32(initparams[key]);
                                break;
                    case "enableframeratecounter":
                                Application.Current.Host.Settings.EnableFrameRateCounter = Convert.ToBoolean(initparams[key]);
                                break;
		            case "pauseshowinterval" :
			                this.PauseShowInterval = Convert.ToDouble ( initparams[key] ); 
			                break;
		            case "controlbarvisibilityintervalfullscreen" :
			                this.ControlbarVisibilityIntervalFullScreen = Convert.ToDouble(initparams[key]);
			                break;
		            // Sets both interval properties from one value. If
		            // controlbarvisibilityintervalfullscreen is also given, enumeration order
		            // decides which full-screen value remains.
		            case "controlbarvisibilityinterval" :
			                this.ControlbarVisibilityIntervalFullScreen = Convert.ToDouble(initparams[key]);
                            this.ControlbarVisibilityIntervalNormalScreen = Convert.ToDouble(initparams[key]);
			                break;
		            // The same pairing applies to visibility, and it overlaps the separate
		            // full-screen and normal-screen keys below in the same way.
		            case "controlbarvisibility" :
			                this.ControlbarVisibilityFullScreen = Convert.ToBoolean(initparams[key]);
                            this.ControlbarVisibilityNormalScreen = Convert.ToBoolean(initparams[key]);
			                break;
                    case "controlbarvisibilityfullscreen":
			                this.ControlbarVisibilityFullScreen = Convert.ToBoolean(initparams[key]);
			                break;
		            case "controlbarvisibilitynormalscreen" :
			                this.ControlbarVisibilityNormalScreen = Convert.ToBoolean(initparams[key]);
			                break;
		            case "translatorhelper" :
			                this.TranslatorHelper = initparams[key]; 
			                break;
                    case "exitbuttonenabled":
			                this.ExitButtonEnabled = Convert.ToBoolean(initparams[key]);
			                break;
		            case "timepositionmode" :
			                this.TimePositionMode = initparams[key]; 
			                break;
		            case "smoothstreamingqualitybufferdiscard":
			                this.SmoothStreamingQualityBufferDiscard = Convert.ToBoolean(initparams[key]); 
			                break;

		            case "autostart" :
			                this.autoStart = Convert.ToBoolean (initparams[key]);
			                break;
		
		            case "allowfullscreen" :
			                this.allowFullScreen = Convert.ToBoolean (initparams[key]); 
			                break;
		            case "defaultaction" :
			                this.defaultAction = initparams[key];
			                break;
		
		            case "linktarget" :
			                this.linkTarget = initparams[key];
			                break;
		            case "licenseserveruri" :
			                this.LicenseServerUri = initparams[key];
			                break;
		            case "akamaianalyticsenabled" :
			                this.akamaiAnalyticsEnabled = Convert.ToBoolean(initparams[key]); 
			                break;
		            case "akamaianalyticsplugin" :
			                this.akamaiAnalyticsPlugin = initparams[key]; 
			                break;
		            case "akamaianalyticsconfig" :
			                this.akamaiAnalyticsConfig = initparams[key]; 
			                break;
                    // groupid and preview are stored as raw text, and preview is only interpreted
                    // when isPreview is read.
                    case "groupid" :                  
			                this.groupId = initparams[key];
			                break;
                    case "preview" :                  
			                this.preview = initparams[key];
			                break;
		
	            }
            }
        }
    }
}
