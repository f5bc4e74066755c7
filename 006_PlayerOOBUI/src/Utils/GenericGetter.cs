/*
 * Wraps a string-keyed dictionary and returns its values cast to a requested type; derived classes
 * can replace the dictionary or merge others into it.
 */
using System.Collections.Generic;
namespace PlayerOOB.UI.Utils
{
    public class GenericGetter
    {
        private IDictionary<string, object> data;

        /// <summary>
        /// Keeps the caller's dictionary by reference, so later changes to it show through here.
        /// </summary>
        public GenericGetter(Dictionary<string, object> data)
        {
            this.data = data;
        }

        public GenericGetter()
        {
            this.data = new Dictionary<string, object>();
        }

        /// <summary>
        /// Throws if the key is missing or if the stored value does not cast to T.
        /// </summary>
        public T GetValue<T>(string key)
        {
            return (T)this.data[key];
        }

        /// <summary>
        /// A missing key gives default(T) and false; a present value of the wrong type still throws
        /// on the cast.
        /// </summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            object obj;
            bool result = this.data.TryGetValue(key, out obj);
            if (result)
            {
                value = (T)obj;
            }
            else
            {
                value = default(T);
            }
            return result;
        }

        /// <summary>
        /// Existing keys win: merging {a:1, b:2} into {a:9} gives {a:9, b:2}. A null own dictionary
        /// simply adopts the argument.
        /// </summary>
        protected void Append(IDictionary<string, object> data)
        {
            if (this.data == null)
            {
                this.data = data;
            }
            else
            {
                foreach (var item in data)
                {
                    if (!this.data.ContainsKey(item.Key))
                    {
                        this.data.Add(item);
                    }
                }
            }
        }

        protected void Set(IDictionary<string, object> data)
        {
            this.data = data;
        }
    }
}
