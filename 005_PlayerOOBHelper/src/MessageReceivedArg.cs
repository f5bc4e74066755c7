using System;

namespace PlayerOOB.Helper
{
    /// <summary>
    /// Event data for a received message; the message cannot be replaced after construction.
    /// </summary>
    public class MessageReceivedArg : EventArgs
    {
        /// <summary>
        /// Property Message, guarda o objeto da mensagem que foi recebida.
        /// </summary>
        private IMessage _Message;

        /// <summary>
        /// Retorna a mensagem para o consumidor.
        /// </summary>
        public IMessage Message
        {
            get { return _Message; }
        }

        /// <summary>
        /// Construtor, toma como parametro a mensagem que foi recebida.
        /// </summary>
        /// <param name="message"></param>
        public MessageReceivedArg(IMessage message)
        {
            _Message = message;
        }

    }
}
