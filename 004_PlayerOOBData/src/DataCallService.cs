using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using PlayerOOB.Helper;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Représente un service utilisé par le service DataCallService pour mapper dynamiquement ses réponses.
    /// </summary>
    public class DataCallService
    {
       
        /// <summary>
        /// Plain holder of a service's address, name and parameter text; the constructors store the
        /// values as given, with no checks for null or empty.
        /// </summary>
        public string Url { get; set; }
        public string Name { get; set; }
        public string Parameters { get; set; }

        #region Constructeurs

        public DataCallService()
        {
  
        }

        public DataCallService(string url, string name, string parameters):this()
        {
            this.Url = url;
            this.Name = name;
            this.Parameters = parameters;
        }

        #endregion
    }
}
