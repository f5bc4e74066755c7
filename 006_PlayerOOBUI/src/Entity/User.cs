/*
 * Holds one account's session fields and its list of videos, and turns any change to that list
 * into a VideosChange event. The constructor creates the ObservableCollection and hooks its
 * CollectionChanged, so adding, removing or replacing items raises VideosChange, whether through
 * AddVideo and DeleteVideo or directly on Videos. Lookups filter a snapshot copy of Videos and
 * return the first match or null. AddVideo and DeleteVideo renumber every video's CurrentIndex to
 * its position after each change; edits made directly on Videos skip that renumbering.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using PlayerOOB.Data;
using PlayerOOB.Helper;

namespace PlayerOOB.UI.Entity
{
    public class User
    {
        #region Events
        /// <summary>
        /// Raised with this user as sender and empty EventArgs, so handlers learn only that the
        /// list changed, not what changed.
        /// </summary>
        public event EventHandler<EventArgs> VideosChange;
        #endregion

        #region Properties for User

        public String Identifier { get; set; }

        public String Hash { get; set; }

        public String Data_Provider { get; set; }

        public String Data_Refresh_Time { get; set; }

        public String Data_Provider_API_Version { get; set; }

        public String Lang { get; set; }

        public String Region { get; set; }

        public String Authpn { get; set; }

        public String Authpt { get; set; }

        public bool IsResponseEncrypted { get; set; }

        public String DomainIdentity { get; set; }

        public bool SessionKeepAlive { get; set; }

        public String FirstName { get; set; }

        public String LastName { get; set; }

        public String HKS { get; set; }

        public String Translations { get; set; }

        public String UserToken { get; set; }

        public String VersionApp { get; set; }

        #endregion

        #region Constructors
        public User()
        {
            // The handler is attached only to the collection created here; a collection assigned
            // later through the public setter raises no VideosChange.
            Videos = new ObservableCollection<Video>();
            Videos.CollectionChanged += Videos_CollectionChanged;
        }

        void Videos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Checks for subscribers first, so list changes with no listener do nothing.
            if (VideosChange != null)
                VideosChange(this, new EventArgs());
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the collection and its handler exist before
        /// Identifier and Hash are set.
        /// </summary>
        public User(string user_id, string user_hash)
            : this()
        {
            Identifier = user_id;
            Hash = user_hash;
        }
        #endregion


        #region CollectionVideos

        #region Properties
        // Coleccion de videos
        public ObservableCollection<Video> Videos { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Obtiene un video en base a su content id
        /// </summary>
        /// <param name="group_id">Identificador del grupo</param>
        /// <param name="content_id">Identificador del contenido</param>
        /// <returns> Devuelve el Video seleccionado</returns>
        public Video GetVideo(string group_id, string content_id)
        {
            // Both ids must match with ordinal string equality, so a null id matches only a null
            // field; when several videos match, the earliest in list order wins.
            IEnumerable<Video> videos = Videos.ToList().Where(x => x.Group_id == group_id && x.Content_id == content_id);
            if (videos != null && videos.Count() > 0)
                return videos.First();
            return null;
        }

        /// <summary>
        /// Obtiene el video en base a su identificador
        /// </summary>
        /// <param name="video_identifier">Identificador del video</param>
        /// <returns>Devuelve el Video seleccionado</returns>
        public Video GetVideo(string video_identifier)
        {
            // Matches on Identifier alone and returns the first match in list order, or null when
            // none matches.
            IEnumerable<Video> videos = Videos.ToList().Where(x => x.Identifier == video_identifier);
            if (videos != null && videos.Count() > 0)
                return videos.First();
            return null;
        }

        /// <summary>
        /// Buscar el video que está siendo reproducirse en la actualidad
        /// </summary>
        public void SetPlayingVideoOff()
        {
            // Only these six statuses are touched. Trace: Downloading becomes DownloadPaused,
            // RenewingLicense becomes RenewLicense, Ready becomes RenewLicense only when the video
            // has a licence that is no longer usable and an expiration date, RenewLicense stays as
            // is, and Playing or LoadingPlaying become Ready.
            IEnumerable<Video> videos = Videos.ToList().Where((x) => (x.VideoStatus == Video.Status.Ready || x.VideoStatus == Video.Status.Playing || x.VideoStatus == Video.Status.LoadingPlaying || x.VideoStatus == Video.Status.Downloading || x.VideoStatus == Video.Status.RenewLicense || x.VideoStatus == Video.Status.RenewingLicense));
            if (videos != null && videos.Count() > 0)
            {
                foreach (Video video in videos)
                {
                    if (video.VideoStatus == Video.Status.Downloading)
                    {
                        video.VideoStatus = Video.Status.DownloadPaused;
                    }
                    else if (video.VideoStatus == Video.Status.RenewingLicense)
                    {
                        video.VideoStatus = Video.Status.RenewLicense;
                    }
                    else if (video.VideoStatus == Video.Status.Ready)
                    {
                        if (video.hasLicense() && !video.hasUsableLicense() && video.ExpirationDate != null)
                        {
                            video.VideoStatus = Video.Status.RenewLicense;
                        }

                    }
                    else if (video.VideoStatus != Video.Status.RenewLicense)
                    {
                        video.VideoStatus = Video.Status.Ready;
                    }
                }
            }
        }

        /// <summary>
        /// Busca un video en base a su grupo y contenido
        /// </summary>
        /// <param name="group_id">Identificador del grupo</param>
        /// <param name="content_id">Identificador del contenido</param>
        /// <returns>True si Contiene el vídeo</returns>
        public bool ContainsVideo(String group_id, String content_id)
        {
            // Uses the same group and content predicate as GetVideo(group_id, content_id), so the
            // two agree on what counts as present.
            IEnumerable<Video> videos = Videos.ToList().Where(x => x.Group_id == group_id && x.Content_id == content_id);
            return videos == null ? false : videos.Count() > 0;
        }

        /// <summary>
        /// Elimina un video en base a su identificador
        /// </summary>
        /// <param name="video_identifier">Identificador del video a eliminar</param>
        /// <returns>True si se elimina correctamente el video de la lista de videos, False en otro caso</returns>
        public bool DeleteVideo(String video_identifier)
        {
            Video videoDelete = null;
            // When several videos share the identifier, only the first in list order is removed.
            IEnumerable<Video> videos = Videos.ToList().Where(x => x.Identifier == video_identifier);
            if (videos != null && videos.Count() > 0)
                videoDelete = videos.First();

            if (videoDelete != null)
            {
                // Delegates to the Video overload so that indices are renumbered after the
                // removal.
                return DeleteVideo(videoDelete);
            }
            else
            {
                return false;
            }
        }

        public bool DeleteVideo(Video video)
        {
            // Remove raises CollectionChanged, and with it VideosChange, before refreshIndex runs,
            // so VideosChange handlers still see the old CurrentIndex values; refreshIndex also
            // runs when nothing was removed.
            bool isDeleted = Videos.Remove(video);
            refreshIndex();
            return isDeleted;
        }


        public void AddVideo(Video video)
        {
            // As with removal, VideosChange fires before the new video and the others get their
            // CurrentIndex.
            Videos.Add(video);
            refreshIndex();

        }

        void refreshIndex()
        {
            // Example: after removing b from [a, b, c], c goes from index 2 to 1. IndexOf uses
            // equality, so two equal entries would both get the first one's index.
            foreach (Video v in Videos)
                v.CurrentIndex = Videos.IndexOf(v);
        }

        #endregion

        #endregion



    }
}
