/*
 * Adds no fields; its class name, as the XML root, is what getSerializedType matches.
 */
namespace PlayerOOB.Helper
{
    public class MessageUpgrade : Message
    {
        public MessageUpgrade()
            : base()
        {
        }
    }
}
