/*
 * Groups one language's cues with a flag for the default track. The parameterless constructor
 * starts with an empty list; the other keeps whatever list is passed, null included.
 */
using System.Collections.Generic;

namespace PlayerOOB.Data.Parser.Entities
{
    /// <summary>
    /// The subtitle items of one language.
    /// </summary>
    public class Subtitle
    {
        public string Language { get; set; }
        public List<SubtitleItem> SubtitleItems { get; set; }
        public bool IsDefault { get; set; }

        public Subtitle()
        {
            SubtitleItems = new List<SubtitleItem>();
        }

        public Subtitle(string language, List<SubtitleItem> subtitleItems, bool isDefault)
        {
            Language = language;
            SubtitleItems = subtitleItems;
            IsDefault = isDefault;
        }
    }
}
