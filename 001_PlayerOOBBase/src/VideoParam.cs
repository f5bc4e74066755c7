/*
 * Holds one requested download, made up of group, content, dub/sub option and quality, which
 * MainPage validates and turns into MessageDownload entries.
 */
namespace PlayerOOB.Base
{
    public class VideoParam
    {

        public string Group_id { get; set; }
        public string Content_id { get; set; }
        public string Dubsub { get; set; }
        public string VideoQuality { get; set; }
            


        public VideoParam()
        {

        }

        public VideoParam(string group_id, string content_id, string preferred_dubsub_option, string quality):this()
        {
            Group_id = group_id;
            Content_id = content_id;
            // Dubsub stores the preferred_dubsub_option argument under a shorter name.
            Dubsub = preferred_dubsub_option;
            VideoQuality = quality;
        }
    }
}
