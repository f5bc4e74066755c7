/*
 * Contract for exchanging IMessage objects between apps by receiver name. Results and failures are
 * reported through events rather than return values.
 */
using System;

namespace PlayerOOB.Helper
{
    public interface IMessageHelper
    {
        event EventHandler<MessageReceivedArg> MessageReceived;
        event EventHandler<EventArgs> SendCompleted;
        event System.EventHandler<EventArgs> MessageNotSended;
        event System.EventHandler<EventArgs> AlreadyRunning;

        void RegisterReceiver(string localMessageReceiverName);
        void SendMessage(string localMessageReceiverName, IMessage message);
        void Dispose();
    }
}
