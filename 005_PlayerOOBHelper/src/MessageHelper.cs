/*
 * Sends and receives IMessage objects between apps through Silverlight local messaging.
 * SendMessage serializes a message to XML and sends it asynchronously to a named global receiver.
 * RegisterReceiver listens under a name, picks the concrete type from the XML text, deserializes
 * the message and raises MessageReceived. Outcomes are reported through events: SendCompleted or
 * MessageNotSended for each send, and AlreadyRunning when registering fails.
 */
using System;
using System.Windows.Messaging;
using System.Xml.Serialization;

namespace PlayerOOB.Helper
{
    public class MessageHelper : IMessageHelper
    {
        public event EventHandler<MessageReceivedArg> MessageReceived;
        public event EventHandler<EventArgs> SendCompleted;
        public event EventHandler<EventArgs> MessageNotSended;
        public event EventHandler<EventArgs> AlreadyRunning;

        #region Constants

        /// <summary>
        /// Receiver names that the sending and receiving sides must agree on.
        /// </summary>
        public static String RECEIVER_BASE_WEB_NAME = "ReceiverBaseWeb";
        public static String RECEIVER_BASE_OOB_NAME = "ReceiverBaseOOB";
        public static String RECEIVER_UI_NAME = "ReceiverDownloader";
        public static String RECEIVER_PLAYER_NAME = "ReceiverPlayer";

        #endregion Constants

        /// <summary>
        /// Kept so Dispose can release it.
        /// </summary>
        private LocalMessageReceiver _receiver;

        #region Constructors.

        public MessageHelper(bool compatibilityMode)
        {
            
        }

        #endregion Constructors.

        public void RegisterReceiver(string localMessageReceiverName)
        {
            try
            {
                // Global scope means the name is not qualified by this app's domain. With
                // AllowAnyDomainMessaging true, senders from any domain are accepted.
                _receiver = new LocalMessageReceiver(localMessageReceiverName, ReceiverNameScope.Global,
                    MessageSettings.AllowAnyDomainMessaging ? LocalMessageReceiver.AnyDomain : null);
                _receiver.MessageReceived += (sender, e) =>
                {
                    // The type is chosen from the raw XML, then the result is cast to IMessage
                    // before MessageReceived is raised.
                    IMessage message = (IMessage)SerializeHelper.XmlDeserializeFromString(e.Message, getSerializedType(e.Message));
                    if (MessageReceived != null)
                        MessageReceived(this, new MessageReceivedArg(message));
                };
                _receiver.Listen();
            }
            catch (Exception ex)
            {
                // Any exception from creating or starting the receiver is logged and reported as
                // AlreadyRunning, not only a name clash.
                LogHelper.SaveLog("MessageHelper:RegisterReceiver: Error ", ex);
                if (AlreadyRunning != null)
                    AlreadyRunning(this, new EventArgs());
            }
        }
        
        private Type getSerializedType(string objSerialized)
        {
            // Tests run in order and the first match wins. The trailing space matches a tag
            // followed by attributes, such as the root element with its xmlns declarations. Text
            // that matches none of the tests falls back to MessageHandOOB.
            if (objSerialized.Contains("<MessageHandOOB "))
            {
                return typeof(MessageHandOOB);
            }
            if (objSerialized.Contains("<MessageHandWeb "))
            {
                return typeof(MessageHandWeb);
            }
            if (objSerialized.Contains("<MessageDownload "))
            {
                return typeof(MessageDownload);
            }
            if (objSerialized.Contains("<MessageError "))
            {
                return typeof(MessageError);
            }
            if (objSerialized.Contains("<MessageErrorData "))
            {
                return typeof(MessageErrorData);
            }
            if (objSerialized.Contains("<MessageUpgrade "))
            {
                return typeof(MessageUpgrade);
            }
            
            //default
            return typeof(MessageHandOOB);
        }
        
        private Type _getSerializedType(string objSerialized)
        {
            // Takes the root name between the line break after the XML declaration and the first
            // xmlns: ...?>\r\n<MessageDownload xmlns:xsi=... yields MessageDownload.
            int tagStart = objSerialized.IndexOf(">\r\n<")+4;
            int tagEnd = objSerialized.IndexOf(" xmlns");

            String name = objSerialized.Substring(tagStart, tagEnd - tagStart);
            LogHelper.SaveLog("MessageHelper:getSerializedType: " + name + " objSerialized = " + objSerialized);

            if ("MessageHandOOB".Equals(name))
            {
                return typeof(MessageHandOOB);
            }
            if ("MessageHandWeb".Equals(name))
            {
                return typeof(MessageHandWeb);
            }
            if ("MessageDownload".Equals(name))
            {
                return typeof(MessageDownload);
            }
            if ("MessageError".Equals(name))
            {
                return typeof(MessageError);
            }
            if ("MessageErrorData".Equals(name))
            {
                return typeof(MessageErrorData);
            }
            if ("MessageUpgrade".Equals(name))
            {
                return typeof(MessageUpgrade);
            }
            
            //default
            return typeof(MessageHandOOB);
        }

        private void SendMessage(string localMessageReceiverName, string message)
        {
           LogHelper.SaveLog("MessageHelper:SendMessage: " + message);
           // A new sender is made for each call and not kept, so Dispose has nothing to release
           // for sends.
           LocalMessageSender sender = new LocalMessageSender(localMessageReceiverName, LocalMessageSender.Global);
           sender.SendCompleted += (o, e) =>
           {
               // Runs once the async send finishes. Any error raises MessageNotSended, and success
               // raises SendCompleted.
               if (e.Error != null)
               {
                   if (MessageNotSended != null)
                       MessageNotSended(this, new EventArgs());
               }
               else if (SendCompleted != null)
                   SendCompleted(this, new EventArgs());
           };
           sender.SendAsync(message);
        }

        #region IMessageHelper Members

        /// <summary>
        /// Serializes by runtime type, so the XML root is the concrete class name that
        /// getSerializedType looks for on the receiving side.
        /// </summary>
        public void SendMessage(string localMessageReceiverName, IMessage message)
        {
            //Serializes message object.

            String serializedOb = SerializeHelper.XmlSerializeToString(message);


            //Send Message
            SendMessage( localMessageReceiverName, serializedOb);
        }

        #endregion

        #region IMessageHelper Members

        public void Dispose()
        {
            if (_receiver != null)
                _receiver.Dispose();
        }

        #endregion
    }
}
