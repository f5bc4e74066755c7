/*
 * Base message carrying a user id and hash. The parameterless constructor sets both to empty
 * strings rather than leaving them null.
 */
namespace PlayerOOB.Helper
{
    public class Message : IMessage
    {

        #region Public properties

        public string User_Id { get; set; }
        public string User_Hash { get; set; }

        #endregion Public properties

        #region Constructors.

        public Message()
        {
            User_Id = "";
            User_Hash = "";
        }

        public Message(string user_id, string user_hash)
        {
            User_Id = user_id;
            User_Hash = user_hash;
        }

        #endregion Constructors.

    }
}
