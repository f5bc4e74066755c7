/*
 * Plain data holders for a media item's extended details, with ExtendedDataMedia at the root
 * linking the reference, profile, rating, origin, series, season, episode and language records.
 * ExtendedDataMediaLanguageOption carries XmlSerializer attributes that map its members to
 * snake_case elements inside an "option" element. ExtendedDataMediaEpisode also builds display
 * titles from its number and titles, reading the static prefix owned by the Episode class so both
 * use the same prefix.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows.Browser;
using System.Diagnostics.Contracts;

namespace PlayerOOB.Data
{
	public class ExtendedDataMediaReference
	{
		public string Program { get; set; }
		public string Version { get; set; }
		public string House { get; set; }
	}

	public class ExtendedDataMediaProfileHd
	{
		public bool IsEnabled { get; set; }
	}

	public class ExtendedDataMediaProfile
	{
		public string AudioType { get; set; }
		public string VideoType { get; set; }
		public string ScreenFormat { get; set; }
		public ExtendedDataMediaProfileHd Hd { get; set; }
	}

	public class ExtendedDataMediaRatingParental
	{
		public bool IsEnabled { get; set; }
	}

	public class ExtendedDataMediaRating
	{
		public int Id { get; set; }
		public string Code { get; set; }
		public string Desc { get; set; }
		public ExtendedDataMediaRatingParental Parental { get; set; }
	}

	public class ExtendedDataMediaCountryOfOrigin
	{
		public string Code { get; set; }
		public string Desc { get; set; }
	}

	public class ExtendedDataMediaLanguageItem
	{
		public string Id { get; set; }
		public string Desc { get; set; }
	}

    /// <summary>
    /// XmlSerializer reads and writes this type as an option element, with each member mapped to
    /// the element named in its attribute, for example GroupId from group_id.
    /// </summary>
    [XmlType("option")]
    public class ExtendedDataMediaLanguageOption
    {
        [XmlElement("group_id")]
        public int GroupId { get; set; }

        [XmlElement("content_id")]
        public int ContentId { get; set; }

        /// <summary>
        /// Parsed as an XML boolean, so the element must hold true, false, 1 or 0.
        /// </summary>
        [XmlElement("current_content")]
        public bool IsCurrentContent { get; set; }

        [XmlElement("option_id")]
        public string OptionId { get; set; }

        [XmlElement("option_name")]
        public string OptionName { get; set; }

        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("desc")]
        public string Desc { get; set; }

        [XmlElement("label_short")]
        public string LabelShort { get; set; }

        [XmlElement("label_large")]
        public string LabelLarge { get; set; }

        /// <summary>
        /// Public fields are serialized like the properties above; Encodes becomes one encodes
        /// element per string, with no wrapper.
        /// </summary>
        [XmlElement("audio")]
        public string Audio;
        [XmlElement("subtitle")]
        public string Subtitle;
        [XmlElement("encodes")]
        public List<string> Encodes;

        /// <summary>
        /// Excluded from serialization, so it keeps its default false after deserializing.
        /// </summary>
        [XmlIgnore]
        public bool isMA;


    }

	/// <summary>
	/// Original, Dubbing and Subbed each describe a single language, while Options holds
	/// ExtendedDataMediaLanguageOption entries.
	/// </summary>
	public class ExtendedDataMediaLaguage
	{
		public ExtendedDataMediaLanguageItem Original;
		public ExtendedDataMediaLanguageItem Dubbing;
		public ExtendedDataMediaLanguageItem Subbed;
		public ObservableCollection<ExtendedDataMediaLanguageOption> Options;		
	}

	public class ExtendedDataMediaSerie
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
		public string Desc { get; set; }
		public int SeasonsCount { get; set; }
		public int EpisodesCount { get; set; }
		public ImageProperty ImageLarge { get; set; }
        public ImageProperty ImageMedium { get; set; }
        public ImageProperty ImageSmall { get; set; }
		public ImageProperty ImageBackground { get; set; }
	}

	public class ExtendedDataMediaSerieSeason
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
		public string Desc { get; set; }
		public int Number { get; set; }
		public int EpisodesCount { get; set; }		
		public ImageProperty ImageLarge { get; set; }
        public ImageProperty ImageMedium { get; set; }
        public ImageProperty ImageSmall { get; set; }
		public ImageProperty ImageBackground { get; set; }
	}

    public class ExtendedDataMediaEpisode
    {
        /// <summary>
        /// Season and Number are kept as text; the title getters use the integer Sequence.
        /// </summary>
        public string Season { get; set; }
        public string Number { get; set; }
        public string OriginalTitle { get; set; }
        public string Title { get; set; }

        public int Sequence { get; set; }

        /// <summary>
        /// Built as the two-digit Sequence, a space, then Title or else OriginalTitle, all after
        /// the shared prefix and a space; with a null prefix, Sequence 7 and only OriginalTitle
        /// "Piloto" set, the result is " 07 Piloto".
        /// </summary>
        public string EpisodeTitle
        {
            get
            {
                // Concatenation never returns null, so this postcondition holds even when the
                // prefix is null.
                Contract.Ensures(Contract.Result<string>() != null);
                string episodeTitle = "";
                try
                {
                    episodeTitle = episodeTitle + this.Sequence.ToString("00") + " ";

                    //title
                    if (!String.IsNullOrEmpty(this.Title))
                        episodeTitle += this.Title;
                    //o titulo original
                    else if (!String.IsNullOrEmpty(this.OriginalTitle))
                        episodeTitle += this.OriginalTitle;
                    else
                        //evitar el null
                        episodeTitle = episodeTitle ?? "";

                }
                catch
                {

                }
                return Episode.PrefixStringNumber + " " + episodeTitle;
            }
        }

        /// <summary>
        /// Returns the prefix, a space and the two-digit Sequence, with no trailing space; Sequence
        /// 7 with a null prefix gives " 07".
        /// </summary>
        public string EpisodeTitleNumber
        {
            get
            {
                string episodeTitle = Episode.PrefixStringNumber;
                try
                {
                    episodeTitle = episodeTitle + " " + this.Sequence.ToString("00");

                }
                catch
                {

                }
                return episodeTitle;
            }
        }

        /// <summary>
        /// Title wins when non-empty, otherwise OriginalTitle, otherwise the empty string; no
        /// number or prefix is added.
        /// </summary>
        public string EpisodeTitleTitle
        {
            get
            {
                string episodeTitle = "";
                try
                {
                    
                    //title
                    if (!String.IsNullOrEmpty(this.Title))
                        episodeTitle += this.Title;
                    //o titulo original
                    else if (!String.IsNullOrEmpty(this.OriginalTitle))
                        episodeTitle += this.OriginalTitle;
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

    }

	/// <summary>
	/// Root of the media details; every nested record is null until whoever loads it sets it.
	/// </summary>
	public class ExtendedDataMedia
	{
        /// <summary>
        /// Backing field for RollingCreditsTime; stays 0 until the setter is called.
        /// </summary>
        private double _rollingCreditsTime;

		public bool IsEnabled { get; set; }
		public string OriginalTitle { get; set; }
		public string DescriptionExtended { get; set; }
		public string PublishYear { get; set; }
		public ExtendedDataMediaReference Reference { get; set; }
		public ExtendedDataMediaProfile Profile { get; set; }
		public int BoxOffice { get; set; }
		public ExtendedDataMediaRating Rating { get; set; }
		public ExtendedDataMediaCountryOfOrigin CountryOfOrigin { get; set; }
		public ExtendedDataMediaSerie Serie { get; set; }
		public ExtendedDataMediaSerieSeason SerieSeason { get; set; }
        /// <summary>
        /// This is the same ExtendedDataMediaEpisode that Episode.EpisodeTitle reaches through
        /// ExtendedCommon.Media.Episode.
        /// </summary>
        public ExtendedDataMediaEpisode Episode { get; set; }
		public ExtendedDataMediaLaguage Language { get; set; }
        public bool IsLive { get; set; }
        public string Livetype { get; set; }
        public string Liveref { get; set; }
        public bool HD { get; set; }

        public Double RollingCreditsTime
        {
            get { return this._rollingCreditsTime; }
            set
            {
                this._rollingCreditsTime = value;
            }
        }
	}
}
