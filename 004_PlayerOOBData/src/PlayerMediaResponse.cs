/*
 * Holds what the player knows about one media item: playback URLs, purchase and licence details,
 * series context, language options, ratings and tracking entries. The XElement constructor hands
 * the whole element to LoadFromXmlService.Load to fill the properties, while the parameterless
 * constructor leaves each one at its default, with the lists, dictionary and nested objects null.
 */
using System.Windows;
using PlayerOOB.Helper;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.Generic;

namespace PlayerOOB.Data
{
    public class PlayerMediaResponse
    {
        // Attributes
        public string video_url { get; set; }
        /// <summary>
        /// Both durations are kept as text, while the initial playback position below is already a
        /// double.
        /// </summary>
        public string durationstring { get; set; }
        public string durationsecond { get; set; }
        public double initialplaybacksecond { get; set; }
        public string success { get; set; }
        public string group_id { get; set; }
        public string content_id { get; set; }
        public string purchase_id { get; set; }
        public PurchaseType purchase_type { get; set; }
        public string purchase_hours { get; set; }
        public string offer_id { get; set; }
        public string device_id { get; set; }
        public string material_id { get; set; }
        public string preview_url { get; set; }
        public string adpreroll_url { get; set; }
        public string server_url { get; set; }
        public string challenge { get; set; }
        public string user_id { get; set; }
        public string play_url { get; set; }       
        public string renew_url { get; set; }
        /// <summary>
        /// This flag is stored apart from next_group_id and next_group, and nothing in this class
        /// keeps the three in step.
        /// </summary>
        public bool isNextGroupAvailable { get; set; }
        public string next_group_id { get; set; }
        public string next_group { get; set; }
        public Group group { get; set; }
        public Season CurrentSeason { get; set; }
        public Serie CurrentSerie { get; set; }
        public bool IsSerie { get; set; }
        public List<PlayerMediaLangOption> langoptions { get; set; }
        public PlayerMediaParentalRating parental_rating { get; set; }
        public PlayerMediaConcurrence concurrence { get; set; }
        public PlayerMediaQuality quality { get; set; }
        public FirstTime FirstTime { get; set; }
        public string download_id { get; set; }
        /// <summary>
        /// Maps each Track value to one string, so a Track can appear only once.
        /// </summary>
        public Dictionary<Track, string> TrackingList { get; set; }
                               
        public PlayerMediaResponse(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }

        public PlayerMediaResponse() { }
    }
}
