/*
 * Looks up translated strings by key in a JSON object chosen by region. Each loader replaces
 * KeyValue, and Translate reads whatever was loaded last. SetForResponseRegion takes a metadata
 * string, SetForRegion reads the embedded default resource, ChangeForRegion asks the DataProvider
 * and lets its success handler do the parsing, and Set takes raw JSON. The expected document has a
 * "translations" member holding a JSON string; that string is parsed again and indexed by
 * "language" and then by the region.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.IO;
using System.Windows;
using PlayerOOB.Data;
using PlayerOOB.Helper;
using PlayerOOB.UI.Model.ModelInterface;
using PlayerOOB.UI.Model;
using PlayerOOB.UI.Service.ServiceInterface;
using GalaSoft.MvvmLight.Ioc;
using System.Text;
using PlayerOOB.UI.Utils;
using PlayerOOB.UI.Entity;
using PlayerOOB.UI.Resources;
using CommonServiceLocator;


namespace PlayerOOB.UI.Service
{
    public class APATranslate:ITranslateService
    {

        #region Atributes
        private const String cTranslations = "translations";
        private const String cLanguage = "language";

        /// <summary>
        /// Written by SetForResponseRegion and ChangeForRegion and read when the asynchronous APA
        /// reply arrives; SetForRegion does not update it.
        /// </summary>
        private string _region;

        private JsonValue _keyValue;
        private DataProvider _dataProvider;
        private IApaConfiguration apaConfiguration;
        private Dictionary<APIServicesType, ProviderType> dicAPI;
        private Dictionary<ProviderType, string> dicProviderTypeUrl;

        #endregion

        #region Properties
        public JsonValue KeyValue
        {
            get { return _keyValue; }
            set { _keyValue = value; }
        }
        #endregion

        #region Constructor
        public APATranslate()
        {
            // Maps route the apaget call to the configured Apa address for the DataProvider built
            // below.
            dicProviderTypeUrl = new Dictionary<ProviderType, string>();
            dicProviderTypeUrl.Add(ProviderType.Apa, Config.CurrentConfig.Apa);

            dicAPI = new Dictionary<APIServicesType, ProviderType>();
            dicAPI.Add(APIServicesType.apaget, ProviderType.Apa);

            _dataProvider = new DataProvider(dicProviderTypeUrl);
            _dataProvider.GetAPA_Ok += _dataProvider_GetAPA_Ok;
            _dataProvider.GetAPA_Error += _dataProvider_GetAPA_Error;

        }
        #endregion


        #region Events
        /// <summary>
        /// Failures are ignored, so KeyValue keeps whatever was loaded before.
        /// </summary>
        private void _dataProvider_GetAPA_Error(object sender, APARoutedEventArgs e)
        {
        }

        private void _dataProvider_GetAPA_Ok(object sender, APARoutedEventArgs e)
        {       
            if (e != null && !String.IsNullOrEmpty(e.data))
            {

                // Indexed with _region as it stands when the reply arrives, so a later
                // ChangeForRegion call changes which region is read from an earlier reply.
                KeyValue = JsonValue.Parse((string)JsonValue.Parse(e.data)[cTranslations])[cLanguage][_region];
            }
        }

        #endregion

        #region Methods
        public void SetForResponseRegion(string metadata, string region)
        {
            _region = region;
            // An empty or null metadata string leaves KeyValue unchanged, but _region has already
            // been updated.
            if (!String.IsNullOrEmpty(metadata))
            {
                
                KeyValue = JsonValue.Parse((string)JsonValue.Parse(metadata)[cTranslations])[cLanguage][region];
            }

        }
        public string Translate(string key)
        {
            // Returns an empty string when nothing is loaded or the key is absent, so callers
            // cannot tell a missing key from an empty translation.
            string translatedKey = "";
            if (_keyValue != null && _keyValue.ContainsKey(key))
            {
                translatedKey = (string)_keyValue[key];
            }
            return translatedKey;
        }

        public void SetForRegion(string region)
        {
            // Reads the bundled Translations._default bytes as UTF-8 and applies the same two-step
            // parse as the other loaders.
            using (StreamReader reader = new StreamReader(new MemoryStream(Translations._default), Encoding.UTF8))
            {
                string str_json_file_content = reader.ReadToEnd();
                KeyValue = JsonValue.Parse((string)JsonValue.Parse(str_json_file_content)[cTranslations])[cLanguage][region];   
            }
        }


        public void ChangeForRegion(string region)
        {
            _region = region;

            // Only starts the request; KeyValue changes later in _dataProvider_GetAPA_Ok.
            _dataProvider.getAPA(dicAPI[APIServicesType.apaget], region);

        }

        public JsonValue Get()
        {
            return _keyValue;
        }

        public void Set(string keysValues)
        {
            // Stores the whole parsed document without the translations, language and region
            // indexing, so Translate then looks up top-level keys.
            KeyValue = JsonValue.Parse(keysValues);
        }
        #endregion

    }
}
