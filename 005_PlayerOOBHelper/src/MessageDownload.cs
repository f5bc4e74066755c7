/*
 * A Message that also names a group, a content item, a dub/sub preference and a quality, all kept
 * as strings.
 */
namespace PlayerOOB.Helper
{
    public class MessageDownload : Message
    {
        #region Public properties

        public string Group_Id { get; set; }
        public string Content_Id { get; set; }
        public string Preferred_dubsub_option { get; set; }
        public string Quality { get; set; }

        #endregion Public properties

        #region Constructors.

        /// <summary>
        /// Both shorter constructors set the four download fields to empty strings rather than
        /// leaving them null.
        /// </summary>
        public MessageDownload()
            : base()
        {
            Group_Id = "";
            Content_Id = "";
            Preferred_dubsub_option = "";
            Quality = "";
        }

        /// <summary>
        /// The user id and hash go to the Message constructor, and the download fields start empty.
        /// </summary>
        public MessageDownload(string user_id, string user_hash)
            : base(user_id, user_hash)
        {
            Group_Id = "";
            Content_Id = "";
            Preferred_dubsub_option = "";
            Quality = "";
        }

        /// <summary>
        /// Arguments are stored as given, so a null passed here stays null.
        /// </summary>
        public MessageDownload(string user_id, string user_hash, string group_id, string content_id,
            string preferred_dubsub_option, string quality)
            : base(user_id, user_hash)
        {
            Group_Id = group_id;
            Content_Id = content_id;
            Preferred_dubsub_option = preferred_dubsub_option;
            Quality = quality;
        }

        #endregion Constructors.
    }
}
