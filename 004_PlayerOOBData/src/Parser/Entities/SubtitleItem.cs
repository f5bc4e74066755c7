using System.Collections.Generic;

namespace PlayerOOB.Data.Parser.Entities
{
    /// <summary>
    /// One cue: its lines, shown from StartTime to EndTime (milliseconds).
    /// </summary>
    public class SubtitleItem
    {
        public int StartTime { get; set; }
        public int EndTime { get; set; }
        public List<string> Lines { get; set; }

        public SubtitleItem()
        {
            Lines = new List<string>();
        }
    }
}
