/*
 * Application exception that carries a short code along with a message. When it wraps another
 * exception, Message returns the wrapped exception's text. InnerCode derives a code from that
 * message and falls back to the stored code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Exception spécifique à l'application.
    /// </summary>
    public class PlayerException : Exception
    {
        private string code;
        private string message;

        public string Identifier { get; set; }
        public override string Message
        {
            get
            {
                // If an inner exception is present, its message takes priority over the one passed
                // to the base constructor.
                if (this.InnerException != null)
                {
                    return this.InnerException.Message;
                }
                else
                {
                    return base.Message;
                }
            }
        }
        public string Code
        {
            get
            {
                return this.code;
            }
        }
        public string InnerCode
        {
            get
            {
                string message = this.Message;
                if (!String.IsNullOrEmpty(message))
                {
                    int n;
                    // A purely numeric message such as "404" is returned unchanged as the code.
                    if (int.TryParse(message, out n))
                    {
                        return message;
                    }
                    else
                    {
                        // Otherwise the first space-separated word is upper-cased, so "timeout
                        // while loading" gives "TIMEOUT". A null or empty message falls through to
                        // the stored code.
                        string[] codes = message.Split(' ');
                        if (codes.Length != 0)
                        {
                            return codes[0].ToUpper();
                        }
                    }
                }
                return this.code;
            }
        }
        public string messageError
        {
            get
            {
                // Only the code-and-message constructor sets this; with the inner-exception
                // constructor it stays null.
                return this.message;
            }
        }

        public PlayerException(string code, string message) : base(message)
        {
            this.message = message; 
            this.code = code;
        }

        /// <summary>
        /// innerException must not be null, because its Message is read before the base constructor
        /// runs.
        /// </summary>
        public PlayerException(string code, Exception innerException) 
            : base(innerException.Message, innerException)
        {

            this.code = code;
        }
    }
}
