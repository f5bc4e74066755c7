/*
 * Turns the hosting page's init-parameter dictionary into typed settings for the in-browser page.
 * These settings cover the player mode, user and content identifiers, data-provider details, auth
 * values and the messaging option. The parameterless constructor sets defaults from the
 * out-of-browser state. The dictionary constructor chains to it and then overwrites a setting for
 * each key it recognises. Most values are exposed read-only, while group, content, dub/sub option
 * and quality can also be set afterwards.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PlayerOOB.Helper;

namespace PlayerOOB.Base
{
    public class Initparams
    {
        /// <summary>
        /// Each key is lower-cased before it is compared with these constants, and all of them are
        /// lower case, so parameter names match whatever their case.
        /// </summary>
        private const string _initparam_mode = "mode";
        private const string _initparam_user_id = "user_id";
        private const string _initparam_user_hash = "user_hash";
        private const string _initparam_group_id = "group_id";
        private const string _initparam_content_id = "content_id";
        private const string _initparam_dubsub_option = "preferred_dubsub_option";
        private const string _initparam_quality = "quality";
        private const string _initparam_data_provider = "data_provider";
        private const string _initparam_user_lang = "user_lang";
        private const string _initparam_user_region = "user_region";
        private const string _initparam_api_version = "api_version";
        private const string _initparam_refresh_time = "refresh_time";
        private const string _initparam_install_enabled = "installenabled";
        private const string _initparam_urldataprovider = "urldataprovider";

        /// <summary>
        /// A field stays null when its key is absent. Only the mode, the install flag and the
        /// encryption flag get defaults, in the parameterless constructor.
        /// </summary>
        public PlayerOOBMode _oobMode;
        public string _user_id;
        public string _user_hash;
        public string _group_id;
        public string _content_id;
        public string _preferred_dubsub_option;
        public string _quality;
        public string _data_provider;
        public string _user_lang;
        public string _user_region;
        public string _api_version;
        public string _refresh_time;

        /// <summary>
        /// Defaults to true. When it is false, MainPage.sendMessage sends downloads at once instead
        /// of asking for an install first.
        /// </summary>
        public bool IsInstallEnabled { get; set; }

        public PlayerOOBMode OOBMode
        {
            get
            {
                return _oobMode;
            }
        }

        public string User_Id
        {
            get
            {
                return _user_id;
            }
        }
        public string User_Hash
        {
            get
            {
                return _user_hash;
            }
        }
        public string Group_id
        {
            get
            {
                return _group_id;
            }
            set
            {
                _group_id = value;
            }
        }
        public string Content_id
        {
            get
            {
                return _content_id;
            }
            set
            {
                _content_id = value;
            }
        }
        public string Preferred_dubsub_option
        {
            get
            {
                return _preferred_dubsub_option;
            }
            set
            {
                _preferred_dubsub_option = value;
            }
        }
        public string Quality
        {
            get
            {
                return _quality;
            }
            set
            {
                _quality = value;
            }
        }
        public string Data_provider
        {
            get
            {
                return _data_provider;
            }
        }
        public string User_lang
        {
            get
            {
                return _user_lang;
            }
        }
        public string User_region
        {
            get
            {
                return _user_region;
            }
        }
        public string Api_version
        {
            get
            {
                return _api_version;
            }
        }
        public string Refresh_time
        {
            get
            {
                return _refresh_time;
            }
        }

        public string Authpn { get; set; }

        public string Authpt { get; set; }

        public bool IsResponseEncrypted { get; set; }


        /// <summary>
        /// Read afresh from GuidHelper.Guid on every access; any exception while reading gives an
        /// empty string instead of propagating.
        /// </summary>
        public string DeviceId
        {
            get
            {
                try
                {
                    //get the id
                    return GuidHelper.Guid.ToString();
                }
                catch(Exception)
                {
                    return "";
                }

            }
        }

        /// <summary>
        /// Hidden, Downloader and DownloaderWithoutInstall come only from the "mode" key, while
        /// Installer and OOB come only from the constructor default.
        /// </summary>
        public enum PlayerOOBMode
        {
            Hidden, Installer, Downloader, DownloaderWithoutInstall, OOB
        }

        public Initparams()
        {
            //Obligatory by default
            this.IsResponseEncrypted = true;

            // The mode starts as OOB out of browser and as Installer in the browser; a "mode" key
            // can still replace either.
            if (Application.Current.IsRunningOutOfBrowser)
            {
                _oobMode = PlayerOOBMode.OOB;
            }
            else
            {
                _oobMode = PlayerOOBMode.Installer;
            }
            this.IsInstallEnabled = true;
        }

         
        /// <summary>
        /// Runs the defaults first. A null dictionary keeps them, and keys the switch does not list
        /// are ignored.
        /// </summary>
        public Initparams(IDictionary<string, string> initparams) : this()
        {
            if (initparams != null)
            {
                foreach (string key in initparams.Keys)
                {
                    switch (key.ToLower())
                    {
                        case _initparam_install_enabled:
                            // Convert.ToBoolean accepts "true" or "false" in any case; other text
                            // throws FormatException, which is not caught here and so escapes the
                            // constructor.
                            IsInstallEnabled = Convert.ToBoolean(initparams[key]);
                            break;
                        case _initparam_mode:
                            // Values are compared case-sensitively, so "Downloader" or any
                            // unlisted value leaves the mode unchanged.
                            if (initparams[key].Equals("downloader"))
                            {
                                _oobMode = PlayerOOBMode.Downloader;
                            }
                            else if (initparams[key].Equals("hidden"))
                            {
                                _oobMode = PlayerOOBMode.Hidden;
                            }
                            else if (initparams[key].Equals("downloaderwithoutinstall"))
                            {
                                _oobMode = PlayerOOBMode.DownloaderWithoutInstall;
                            }
                            break;
                        case _initparam_user_id:
                            this._user_id = initparams[key];
                            break;
                        case _initparam_user_hash:
                            this._user_hash = initparams[key];
                            break;
                        case _initparam_group_id:
                            this._group_id = initparams[key];
                            break;
                        case _initparam_content_id:
                            this._content_id = initparams[key];
                            break;
                        case _initparam_dubsub_option:
                            this._preferred_dubsub_option = initparams[key];
                            break;
                        case _initparam_quality:
                            this._quality = initparams[key];
                            break;
                        case _initparam_data_provider:
                            this._data_provider = initparams[key];
                            break;
                        // Both "urldataprovider" and "data_provider" write the same field, so when
                        // both are present the one enumerated last wins, and dictionary
                        // enumeration order is not specified.
                        case _initparam_urldataprovider:
                            this._data_provider = initparams[key];
                            break;
                        case _initparam_user_lang:
                            this._user_lang = initparams[key];
                            break;
                        case _initparam_user_region:
                            this._user_region = initparams[key];
                            break;
                        case _initparam_api_version:
                            this._api_version = initparams[key];
                            break;
                        case _initparam_refresh_time:
                            this._refresh_time = initparams[key];
                            break;
                        case "responseencrypted":
                            // Unlike the other boolean keys, a value that fails to parse is
                            // swallowed here, leaving IsResponseEncrypted at its earlier value,
                            // which is true by default.
                            try
                            {
                                IsResponseEncrypted = Convert.ToBoolean(initparams[key]);
                            }
                            catch 
                            {
                            }
                            break;
                        case "authpn":
                            Authpn = initparams[key];
                            break;
                        case "authpt":
                            Authpt = initparams[key];
                            break;
                        case "messaging_compatibility":
                            // Only this key sets MessagingCompatibilityMode; without it the field
                            // stays null, and MainPage passes that null to
                            // MessageHelperFactory.CreateMessageHelper.
                            MessagingCompatibilityMode = Convert.ToBoolean(initparams[key]);
                            break;
                        case "domain":
                            // Kept raw here; MainPage passes it through
                            // DomainHelper.GetDomainIdentityOK before sending it.
                            _domainidentity = initparams[key];
                            break;
                    }
                }
            }
        }

        // - Messenger "mode"
        public bool? MessagingCompatibilityMode;


        public String _domainidentity;

        public string DomainIdentity{
            get
            {
                return _domainidentity;
            }
        }

    }
}
