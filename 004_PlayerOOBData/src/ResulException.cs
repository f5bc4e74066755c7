using System;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Exception carrying a server error code next to its message; subclasses in this namespace
    /// wrap the status codes of each response type.
    /// </summary>
    public class ResulException : Exception
    {
        string code;
        /// <summary>
        /// Error identifier
        /// </summary>
        public string Identifier { get; set; }
        /// <summary>
        /// Message exception
        /// </summary>
        public override string Message
        {
            // When wrapping another exception, the inner message is reported instead of the one
            // passed to the base constructor.
            get
            {
                if (InnerException != null)
                {
                    return InnerException.Message;
                }

                return base.Message;
            }
        }
        /// <summary>
        /// Error code
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }
        }
        /// <summary>
        /// Get string inner code if not correct, if correct get code
        /// </summary>
        public string InnerCode
        {
            get
            {
                // Reads Message, so for a wrapped exception the inner exception's text is parsed
                // here.
                string msg = Message;

                if (!string.IsNullOrEmpty(msg))
                {
                    int n;

                    // A message that is wholly an integer, such as "404", is returned unchanged as
                    // the code.
                    if (int.TryParse(msg, out n))
                    {
                        // Return if you are a number
                        return msg;
                    }
                    else
                    {
                        // Verify
                        string[] values = msg.Split(' ');

                        // Split always yields at least one element, so this test does not fail; an
                        // empty first word comes back as "".
                        if (values.Length != 0)
                        {
                            // get first position -> errCode
                            return values[0].ToUpper();
                        }
                    }
                }

                // Reached only for a null or empty message; falls back to the code given at
                // construction.
                return code;
            }
        }
        /// <summary>
        /// Initialize instance of object
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        public ResulException(string code, string message) : base(message) { this.code = code; }
        /// <summary>
        /// Initilize instance of object
        /// </summary>
        /// <param name="code"></param>
        /// <param name="innerException"></param>
        public ResulException(string code, Exception innerException) : base(innerException.Message, innerException) { this.code = code; }
    }
}
