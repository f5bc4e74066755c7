/*
 * Describes one season of a series for display and for browser script: its titles, number, episode
 * counts and Episodes collection. It can be built empty or copied field by field from another
 * Season, a series-season record or a DataCommon via LoadFromObjectService. Whether it is the
 * current season is worked out on each read from the player's global current response and is not
 * stored.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Browser;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    [ScriptableType]
    public class Season
    {        
        private static string prefixStringNumber = null;
        
        public XElement xml;
        public DynamicData dynamicData;

        public string SerieTitle { get; set; }
        public string SerieOriginalTitle { get; set; }

        [ScriptableMember]
        public int SeasonId { get; set; }
        public string SeasonOriginalTitle { get; set; }
        public string SeasonTitle { get; set; }
        public string SeasonNumberString { 
            get
            {
                // A null string concatenates as empty, and nothing in this class assigns the
                // prefix, so SeasonNumber 3 gives " 03"; the format "00" pads to two digits but
                // never truncates, so 123 gives " 123".
                return prefixStringNumber + " " + SeasonNumber.ToString("00"); 
            } 
        }
        public int SeasonNumber { get; set; }
        public int SeasonEpisodeCount { get; set; }        
        public int SerieEpisodeCount { get; set; }
        public int FirstEpisodeGroupId { get; set; }
        public int Position { get; set; }
        public ObservableCollection<Episode> Episodes = new ObservableCollection<Episode>();
        public bool IsSelected { 
            get
            {
                return this.IsCurrent;
            }
        }

        public bool IsCurrent 
        {
            get
            {
                // Reads the static current response on every call; if PlayerMedia.Current, its
                // Response or CurrentSeason is null, this throws NullReferenceException.
                if (PlayerMedia.Current.Response.CurrentSeason.SeasonId == this.SeasonId)
                {
                    return true;
                }
                return false;
            }
        }

        public Season() { }

        public Season(Season source)
        {
            LoadFromObjectService.Load(source, this);
        }

        public Season(ExtendedDataMediaSerieSeason source)
        {
            LoadFromObjectService.Load(source, this);
        }

        public Season(DataCommon source)
        {
            LoadFromObjectService.Load(source, this);
        }

        public event RoutedEventHandler DataLoaded;
    }
}
