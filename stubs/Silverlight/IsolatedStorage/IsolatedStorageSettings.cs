// Stand-in for Silverlight 5's IsolatedStorageSettings (System.IO.IsolatedStorage): key/value settings
// kept in a file of the application's isolated store.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings applicationSettings;
        private static System.Windows.Application owner;
        private readonly Dictionary<string, object> values;

        private IsolatedStorageSettings(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                // Each run of an application reads the settings anew.
                if (applicationSettings == null || owner != System.Windows.Application.Current)
                {
                    applicationSettings = new IsolatedStorageSettings(Load());
                    owner = System.Windows.Application.Current;
                }
                return applicationSettings;
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set { values[key] = value; }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public bool Remove(string key)
        {
            return values.Remove(key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            object o;
            if (values.TryGetValue(key, out o) && o is T)
            {
                value = (T)o;
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Settings reach the file only through this call. Silverlight's class also saves them when
        /// the application exits, which nothing here does.
        /// </summary>
        public void Save()
        {
            var serializer = Serializer();
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = store.CreateFile(FileName))
            {
                serializer.WriteObject(stream, new List<KeyValuePair<string, object>>(values));
            }
        }

        private static Dictionary<string, object> Load()
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!store.FileExists(FileName)) return new Dictionary<string, object>();
                    using (var stream = store.OpenFile(FileName, FileMode.Open))
                    {
                        var pairs = (List<KeyValuePair<string, object>>)Serializer().ReadObject(stream);
                        return pairs.ToDictionary(p => p.Key, p => p.Value);
                    }
                }
            }
            catch (SerializationException)
            {
                return new Dictionary<string, object>();
            }
        }

        private static DataContractSerializer Serializer()
        {
            return new DataContractSerializer(typeof(List<KeyValuePair<string, object>>),
                new DataContractSerializerSettings { DataContractResolver = new AnyTypeResolver() });
        }

        /// <summary>Writes each value's type by its assembly-qualified name, so any type reads back.</summary>
        private class AnyTypeResolver : DataContractResolver
        {
            public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver,
                out System.Xml.XmlDictionaryString typeName, out System.Xml.XmlDictionaryString typeNamespace)
            {
                if (knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace)) return true;
                var dictionary = new System.Xml.XmlDictionary();
                typeName = dictionary.Add(type.FullName);
                typeNamespace = dictionary.Add(type.Assembly.FullName);
                return true;
            }

            public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
            {
                return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null)
                    ?? Type.GetType(typeName + ", " + typeNamespace);
            }
        }
    }
}
