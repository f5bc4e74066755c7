/*
 * MessageError pairs a MessageErrorType with a MessageErrorData payload and derives a lowercase
 * code from the type. MessageErrorData is marked ScriptableType, which exposes it to browser
 * script through the HTML bridge.
 */
using System.Windows.Browser;
using System.Xml.Serialization;

namespace PlayerOOB.Helper
{
    [ScriptableType]
    public class MessageErrorData
    {
        public string message { get; set; }
        public string errorcode { get; set; }

        public MessageErrorData()
            : base()
        {

        }

        /// <summary>
        /// Note the argument order: code first, then message.
        /// </summary>
        public MessageErrorData(string code, string msg)
            : base()
        {
            errorcode = code;
            message = msg;
        }


    }

    public class MessageError : Message
    {
        /// <summary>
        /// A MessageError made with the parameterless constructor has ErrorType AlreadyDownloaded,
        /// because that is the first member and so the default value.
        /// </summary>
        public enum MessageErrorType
        {
            AlreadyDownloaded,
            NoSpace,
            NoRun,
            ApiErrorData,
            InstallError,
            InstallHandshakeError
        }

        #region Public properties

        public MessageErrorType ErrorType { get; set; }
        public MessageErrorData Data { get; set; }
        #endregion Public properties

        public MessageError() : base()
        {

        }

        public MessageError(MessageErrorType errorType, MessageErrorData errorData) : base()
        {
            ErrorType = errorType;
            Data = errorData;
        }

        /// <summary>
        /// This property is get-only, so XmlSerializer leaves it out of the XML, and it is
        /// recomputed from ErrorType after deserializing. The empty string is returned only for
        /// values outside the enum, such as (MessageErrorType)99.
        /// </summary>
        public string ErrorCode
        {
            get
            {
                switch (ErrorType)
                {
                    case MessageErrorType.AlreadyDownloaded:
                        return "alreadydownloaded";
                    case MessageErrorType.NoSpace:
                        return "nospace";
                    case MessageErrorType.NoRun:
                        return "norun";

                    case MessageErrorType.ApiErrorData:
                        return "apierrordata";
                    case MessageErrorType.InstallError:
                        return "installerror";
                    case MessageErrorType.InstallHandshakeError:
                        return "installhandshakeerror";
                    default:
                        return "";
                }
            }
        }
    }
}
