/*
 * Adds no fields; its class name, as the XML root, is what marks its kind.
 */
namespace PlayerOOB.Helper
{
    public class MessageHandOOB : Message
    {
        public MessageHandOOB()
            : base()
        {
        }
    }
}
