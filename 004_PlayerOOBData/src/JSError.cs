using System.Windows.Browser;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Clase para comunicar errores al js
    /// </summary>
    [ScriptableType]
    public class JSError
    {

        /// <summary>
        /// el codigo de error y el mensaje en idioma del reproductor.
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        public JSError(string errorCode, string errorMessage)
        {
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Serializa el objeto a json.
        /// Util porque ya hay funcionales para parsear en JS
        /// </summary>
        /// <returns></returns>
        public string JSON()
        {
            // Values are inserted without escaping, so a quote or backslash in either one produces
            // invalid JSON; keys are unquoted.
            return "{errorCode:\"" + this.errorCode + "\", errorMessage:\"" + this.errorMessage + "\"}";
        }

        [ScriptableMember]
        public string errorCode { get; set; }
        [ScriptableMember]
        public string errorMessage { get; set; }
                 

        
    }
}
