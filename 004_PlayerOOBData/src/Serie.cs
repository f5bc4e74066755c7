/*
 * Presents a series as a view over a Group: each scalar and image property reads and writes
 * Group.ExtendedCommon.Media.Serie directly, so Serie keeps no copy and changes show up on the
 * group. Its own state is the Seasons collection, filled by LoadSeasonsAndEpisodes from XML, after
 * which DataLoaded is raised so listeners can react to the loaded seasons.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Browser;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public class Serie
    {
        public ObservableCollection<Season> Seasons = new ObservableCollection<Season>();
        public DynamicData dynamicData;
        public Group Group;

        /// <summary>
        /// Every property below needs Group and each link down to Serie to be non-null; on an
        /// instance made by the parameterless constructor, each access throws
        /// NullReferenceException.
        /// </summary>
        public int Id { 
            get { return Group.ExtendedCommon.Media.Serie.Id; } 
            set { Group.ExtendedCommon.Media.Serie.Id = value; } 
        }

        public string Name {
            get { return Group.ExtendedCommon.Media.Serie.Name; }
            set { Group.ExtendedCommon.Media.Serie.Name = value; }
        }

        public string Title { 
            get { return Group.ExtendedCommon.Media.Serie.Title; }
            set { Group.ExtendedCommon.Media.Serie.Title = value; } 
        }

        public string Desc {
            get { return Group.ExtendedCommon.Media.Serie.Desc; }
            set { Group.ExtendedCommon.Media.Serie.Desc = value; } 
        }

        public int SeasonsCount {
            get { return Group.ExtendedCommon.Media.Serie.SeasonsCount; }
            set { Group.ExtendedCommon.Media.Serie.SeasonsCount = value; } 
        }

        public int EpisodesCount {
            get { return Group.ExtendedCommon.Media.Serie.EpisodesCount; }
            set { Group.ExtendedCommon.Media.Serie.EpisodesCount = value; } 
        }

        public ImageProperty ImageLarge {
            get { return Group.ExtendedCommon.Media.Serie.ImageLarge; }
            set
            {
                Group.ExtendedCommon.Media.Serie.ImageLarge = value;
            }
        }

        public ImageProperty ImageMedium {
            get { return Group.ExtendedCommon.Media.Serie.ImageMedium; }
            set
            {
                Group.ExtendedCommon.Media.Serie.ImageMedium = value;
            }
        }

        public ImageProperty ImageSmall {
            get { return Group.ExtendedCommon.Media.Serie.ImageSmall; }
            set
            {
                Group.ExtendedCommon.Media.Serie.ImageSmall = value;
            }
        }
                
        public Serie() { }

        public Serie(Serie source)
        {
            LoadFromObjectService.Load(source, this);
        }

        public Serie(Group group)
        {
            this.Group = group;
        }

        public void LoadSeasonsAndEpisodes(ProviderType providerType, XElement source)
        {            
            LoadFromXmlService.Load_SeasonsAndEpisodes(providerType, source, this);
            // Raised only after Load_SeasonsAndEpisodes returns, so handlers see Seasons as that
            // call left it; the null check skips the raise when nobody has subscribed.
            if (DataLoaded != null)
            {
                // The sender is this Serie, and the RoutedEventArgs carries no data.
                DataLoaded(this, new RoutedEventArgs());
            }
        }

        public event RoutedEventHandler DataLoaded;
    }
}
