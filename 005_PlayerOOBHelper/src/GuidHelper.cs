/*
 * Gives each user of the application a persistent GUID. The first read creates one and stores it
 * in isolated storage, and later reads parse the stored copy.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace PlayerOOB.Helper
{
    public static class GuidHelper
    {
        public static string GuidFileName = "guid.info";
        /// <summary>
        /// This is the braced form, {xxxxxxxx-xxxx-...}. Changing it after the file exists makes
        /// ParseExact fail on the stored value.
        /// </summary>
        public static string Format = "B";

        public static Guid Guid
        {
            get
            {
                Guid result;
                
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (store.FileExists(GuidFileName))
                    {
                        using (var sr = new StreamReader(store.OpenFile(GuidFileName, System.IO.FileMode.Open)))
                        {
                            // A file whose first line is empty or not in Format throws here rather
                            // than being regenerated.
                            result = Guid.ParseExact(sr.ReadLine(), Format);
                        }
                    }
                    else
                    {
                        using (var sw = new StreamWriter(store.CreateFile(GuidFileName)))
                        {
                            result = Guid.NewGuid();
                            sw.WriteLine(result.ToString(Format));
                        }
                    }
                }
                return result;
            }
        }
    }
}
