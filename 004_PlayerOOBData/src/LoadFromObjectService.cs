/*
 * Copies selected properties from a source object onto an existing target, so the target keeps its
 * identity while those properties take the source's values. The overload is chosen by the static
 * types of the arguments: two DataCommon values use the DataCommon overload, while a DataCommon
 * source with a Season target uses the overload that reads the nested season and serie data.
 * Properties not named in an overload are left unchanged on the target.
 */
using System;
using System.ComponentModel;
using PlayerOOB.Helper;

namespace PlayerOOB.Data
{
    public class LoadFromObjectService
    {
        /// <summary>
        /// Only the purchased, consumed and related-purchases flags are copied.
        /// </summary>
        public static void Load(WasPurchased source, WasPurchased target)
        {
            target.Purchased = source.Purchased;
            target.Consumed = source.Consumed;
            target.ExistsRelatedPurchases = source.ExistsRelatedPurchases;
        }

        /// <summary>
        /// Copies the flag plus the keyword, genre, role, format, media and device-rights values.
        /// </summary>
        public static void Load(ExtendedDataCommon source, ExtendedDataCommon target)
        {
            target.IsEnabled = source.IsEnabled;
            target.Keywords = source.Keywords;
            target.Genres = source.Genres;
            target.Roles = source.Roles;
            target.Format = source.Format;
            target.Media = source.Media;
            target.RightsDevice = source.RightsDevice;
        }

        public static void Load(OneOffer source, OneOffer target)
        {
            target.AdditionalOffers = source.AdditionalOffers;
            target.BuyLink = source.BuyLink;
            target.Id = source.Id;
            target.Options = source.Options;
            target.Position = source.Position;
            target.Prices = source.Prices;
            target.Product = source.Product;
            target.Promotion = source.Promotion;
            target.Type = source.Type;
        }

        /// <summary>
        /// ExtendedCommon is not among the copied properties, so the target keeps its own extended
        /// data.
        /// </summary>
        public static void Load(DataCommon source, DataCommon target)
        {
            target.Position = source.Position;
            target.Id = source.Id;
            target.Title = source.Title;
            target.Description = source.Description;
            target.CopyrightId = source.CopyrightId;
            target.CopyrightImage = source.CopyrightImage;
            target.CopyrightImageAlt = source.CopyrightImageAlt;
            target.ImageLarge = source.ImageLarge;
            target.ImageLargeAlt = source.ImageLargeAlt;
            target.ImageMedium = source.ImageMedium;
            target.ImageMediumAlt = source.ImageMediumAlt;
            target.ImageSmall = source.ImageSmall;
            target.ImageSmallAlt = source.ImageSmallAlt;
            target.Duration = source.Duration;
            target.Date = source.Date;
            target.ViewsCount = source.ViewsCount;
            target.VotesCount = source.VotesCount;
            target.VotesRanking = source.VotesRanking;
            target.CommonType = source.CommonType;
        }

        /// <summary>
        /// Copies the viewed, last, max and duration values.
        /// </summary>
        public static void Load(VisTime source, VisTime target)
        {
            target.Viewed = source.Viewed;
            target.Last = source.Last;
            target.Max = source.Max ;
            target.Duration = source.Duration;
        }

        /// <summary>
        /// The source Name is written to both SeasonOriginalTitle and SeasonTitle. The serie
        /// fields, FirstEpisodeGroupId and Position are not set.
        /// </summary>
        public static void Load(ExtendedDataMediaSerieSeason source, Season target)
        {
            target.SeasonId = source.Id;
            target.SeasonNumber = source.Number;
            target.SeasonOriginalTitle = source.Name;
            target.SeasonTitle = source.Name;
            target.SeasonEpisodeCount = source.EpisodesCount;
        }
   
        /// <summary>
        /// Requires ExtendedCommon, its Media, and both Media.SerieSeason and Media.Serie to be
        /// non-null; any null along these chains throws a NullReferenceException partway through,
        /// leaving the target partly updated. Season and serie names again fill both the original
        /// and the plain title.
        /// </summary>
        public static void Load(DataCommon source, Season target)
        {
            target.SeasonId = source.ExtendedCommon.Media.SerieSeason.Id;
            target.SeasonNumber = source.ExtendedCommon.Media.SerieSeason.Number;
            target.SeasonOriginalTitle = source.ExtendedCommon.Media.SerieSeason.Name;
            target.SeasonTitle = source.ExtendedCommon.Media.SerieSeason.Name;
            target.SeasonEpisodeCount = source.ExtendedCommon.Media.SerieSeason.EpisodesCount;
            target.SerieEpisodeCount = source.ExtendedCommon.Media.Serie.EpisodesCount;
            target.SerieOriginalTitle = source.ExtendedCommon.Media.Serie.Title;
            target.SerieTitle = source.ExtendedCommon.Media.Serie.Title;
        }

        /// <summary>
        /// Copies all ten season and serie fields, including FirstEpisodeGroupId and Position,
        /// which the other Season overloads leave untouched.
        /// </summary>
        public static void Load(Season source, Season target)
        {
            target.FirstEpisodeGroupId = source.FirstEpisodeGroupId;
            target.Position = source.Position;
            target.SeasonEpisodeCount = source.SeasonEpisodeCount;
            target.SeasonId = source.SeasonId;
            target.SeasonNumber = source.SeasonNumber; 
            target.SeasonOriginalTitle = source.SeasonOriginalTitle;
            target.SeasonTitle = source.SeasonTitle;
            target.SerieEpisodeCount = source.SerieEpisodeCount;
            target.SerieOriginalTitle = source.SerieOriginalTitle;
            target.SerieTitle = source.SerieTitle;
        }

        public static void Load(Serie source, Serie target)
        {
            // Unlike the other overloads, this assigns a newly constructed Group built from the
            // source's Group rather than the source's value itself.
            target.Group = new Group(source.Group);
        }

    }
}
