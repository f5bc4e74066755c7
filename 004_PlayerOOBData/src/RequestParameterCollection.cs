/*
 * Holds request parameters as key-to-object pairs in a dictionary. Add and Remove return the same
 * instance so that calls can be chained, and enumeration walks the stored pairs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PlayerOOB.Data
{
    public class RequestParameterCollection : IEnumerable<KeyValuePair<string, object>>
    {
        private IDictionary<string, object> values;

        public RequestParameterCollection()
            : base()
        {
            this.values = new Dictionary<string, object>();
        }

        public RequestParameterCollection(IEnumerable<KeyValuePair<string, object>> values)
        {
            // ToDictionary throws an ArgumentException if the input holds the same key twice.
            this.values = values.ToDictionary(x => x.Key, x => x.Value);
        }

        public static RequestParameterCollection Empty()
        {
            return new RequestParameterCollection();
        }

        public RequestParameterCollection Add(string key, object value)
        {
            // When a key is already present, the first value is kept and the new value is silently
            // ignored.
            if (!this.values.ContainsKey(key))
            {
                this.values.Add(key, value);
            }
            return this;
        }

        public RequestParameterCollection Remove(string key)
        {
            this.values.Remove(key);
            return this;
        }

        public RequestParameterCollection Remove(KeyValuePair<string, object> parameter)
        {
            // Removes the entry only when both the key and the value match the stored pair.
            this.values.Remove(parameter);
            return this;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return this.values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.values.GetEnumerator();
        }
    }
}
