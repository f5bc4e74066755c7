/*
 * Episode is a Group exposed to browser script through ScriptableType, and it builds display
 * strings for an episode from its extended media data. The title getters read
 * ExtendedCommon.Media.Episode, pad its integer Sequence to two digits, and then add Title or else
 * OriginalTitle, putting the shared static PrefixStringNumber in front. Any exception along that
 * chain, such as a null link, is swallowed, and the getter returns the text built up to that
 * point. Selection state comes from Group.IsCurrent.
 */
using System;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;

namespace PlayerOOB.Data
{
    [ScriptableType]
    public class Episode : Group, ItemOption
    {
        /// <summary>
        /// Shared by every Episode and by ExtendedDataMediaEpisode through PrefixStringNumber; a
        /// null value concatenates as empty text.
        /// </summary>
        private static string prefixStringNumber = null;

        public static string PrefixStringNumber
        {
            get
            {
                return prefixStringNumber;
            }
        }

        
        /// <summary>
        /// Separate string property; the title getters use the media episode's integer Sequence,
        /// not this one.
        /// </summary>
        [ScriptableMember]
        public string Sequence { get; set; }
        [ScriptableMember]
        public int EpisodeId {
            get {
                return this.Id;
            }
        }

        [ScriptableMember]
        public string EpisodeTitle
        {
            get
            {
                Contract.Ensures(Contract.Result<string>() != null);
                string episodeTitle = "";
                try
                {
                    // Format "00" pads to two digits: Sequence 3 gives "03 ", 12 gives "12 ", and
                    // 123 stays "123 ".
                    episodeTitle = episodeTitle + this.ExtendedCommon.Media.Episode.Sequence.ToString("00") + " ";

                    //title
                    if (!String.IsNullOrEmpty(this.ExtendedCommon.Media.Episode.Title))
                        episodeTitle += this.ExtendedCommon.Media.Episode.Title;
                    //o titulo original
                    else if (!String.IsNullOrEmpty(this.ExtendedCommon.Media.Episode.OriginalTitle))
                        episodeTitle += this.ExtendedCommon.Media.Episode.OriginalTitle;
                    else
                        //evitar el null
                        episodeTitle = episodeTitle ?? "";

                }
                catch
                {

                }
                // With a null prefix, Sequence 3 and Title "Pilot", this returns " 03 Pilot"; if
                // reading the number fails, the result is just the prefix and a space.
                return prefixStringNumber + " " + episodeTitle;
            }
        }

        [ScriptableMember]
        public string EpisodeTitleNumber
        {
            get
            {
                Contract.Ensures(Contract.Result<string>() != null);

                string episodeTitle = prefixStringNumber;
                try
                {
                    // Unlike the media episode's EpisodeTitleNumber, this result keeps a trailing
                    // space.
                    episodeTitle = episodeTitle + " " + this.ExtendedCommon.Media.Episode.Sequence.ToString("00") + " ";

                }
                catch
                {

                }
                return episodeTitle;
            }
        }

        [ScriptableMember]
        public string EpisodeTitleTitle
        {
            get
            {
                string episodeTitle = "";
                try
                {
  
                    //title
                    if (!String.IsNullOrEmpty(this.ExtendedCommon.Media.Episode.Title))
                        episodeTitle += this.ExtendedCommon.Media.Episode.Title;
                    //o titulo original
                    else if (!String.IsNullOrEmpty(this.ExtendedCommon.Media.Episode.OriginalTitle))
                        episodeTitle += this.ExtendedCommon.Media.Episode.OriginalTitle;
                    else
                        //evitar el null
                        episodeTitle = episodeTitle ?? "";

                }
                catch
                {

                }
                return episodeTitle;
            }
        }

        [Pure]
        public bool IsSelected
        {
            // Delegates to Group.IsCurrent, so it throws when the player's group_id cannot be
            // parsed.
            get { return IsCurrent; }
        }

        public Episode()
        {
            // Every constructor sets CommonType to Group, so an Episode reports the same type as a
            // plain Group.
            this.CommonType = DataCommonType.Group;
        }

        public Episode(ProviderType providerType, XElement source)
            : base(providerType, source)
        {
            this.CommonType = DataCommonType.Group;
        }

        public Episode(Episode common)
            : base(common)
        {
            this.CommonType = DataCommonType.Group;
        }
    }
}
