/*
 * An IMessage holding an observable list of MessageDownload items. The list is created in the
 * constructor, and Add appends to it.
 */
using System.Collections.ObjectModel;

namespace PlayerOOB.Helper
{
    public class MessageContainer : IMessage
    {
        #region Public properties

        public ObservableCollection<MessageDownload> Download { get; set; }

        #endregion Public properties

        public MessageContainer()
        {
            Download = new ObservableCollection<MessageDownload>();
        }

        public void Add(MessageDownload o)
        {
            Download.Add(o);
        }
    }
}
