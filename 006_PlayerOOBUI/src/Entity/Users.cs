/*
 * Keeps the list of people and the selected one, and a cached collection of the selected person's
 * videos that is rebuilt whenever it no longer matches that person. Adding or removing a video
 * updates the owning user, found by the video's User_Id, and raises VideosChange. Removed videos'
 * folders are queued in filesToClean and deleted from disk only when CleanDeletedFiles runs. That
 * same call then drops any cached video whose folder has gone missing.
 */
namespace PlayerOOB.UI.Entity
{
    using PlayerOOB.Helper;
    using PlayerOOB.UI;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    public class Users
    {
        private User _CurrentUser;
        /// <summary>
        /// Kept apart from _CurrentUser so an ID with no matching user can still be held and saved.
        /// </summary>
        private string _CurrentUserID;
        [XmlIgnore]
        private ObservableCollection<Video> _Videos;

        public event EventHandler<EventArgs> VideosChange;

        public ObservableCollection<User> UsersCollection { get; set; }

        public List<string> filesToClean { get; set; }

        public User CurrentUser
        {
            get
            {
                return this._CurrentUser;
            }
            set
            {
                this._CurrentUser = value;
                // The video cache is checked against this ID.
                if (value != null) this._CurrentUserID = value.Identifier;
                // Raised even when value is null, so listeners rebuild against an empty selection.
                this.SendVideosChange();
            }
        }

        public string CurrentUserID
        {
            get
            {
                return this._CurrentUserID;
            }
            set
            {
                // A null or empty ID is ignored and leaves the selection unchanged.
                if ((value != null) && (value.Length > 0))
                {
                    this._CurrentUserID = value;
                    IEnumerable<User> enumerable = this.UsersCollection.Where<User>(x => x.Identifier == this._CurrentUserID);
                    if ((enumerable != null) && (enumerable.Count<User>() > 0))
                    {
                        this._CurrentUser = enumerable.First<User>();
                    }
                    else
                    {
                        // An unknown ID clears the user but keeps the ID, which is still saved
                        // below; no VideosChange is raised from this setter.
                        this._CurrentUser = null;
                    }
                    IsolatedStorageHelper.SaveCurrentUserId(this._CurrentUserID);
                }
            }
        }

        [XmlIgnore]
        public ObservableCollection<Video> Videos
        {
            get
            {
                if (this._Videos == null)
                {
                    this._Videos = new ObservableCollection<Video>();
                }
                // The cache is judged by its first video only: it counts as the current person's
                // if that video's User_Id equals CurrentUserID.
                Video video = this._Videos.FirstOrDefault<Video>();
                bool cachedForCurrentUser = (video != null) && (this._CurrentUser != null) && (video.User_Id == this.CurrentUserID);
                // Cleared when it holds another person's videos, or the right person's with a
                // stale count. Example: the user has 3 videos and the cache holds 2 of them, so it
                // is emptied and refilled below with all 3.
                if (((this._Videos.Count > 0) && !cachedForCurrentUser) || (cachedForCurrentUser && (this._Videos.Count != this._CurrentUser.Videos.Count)))
                {
                    this._Videos.Clear();
                }
                // Same owner and same count is treated as up to date without comparing the items.
                if (cachedForCurrentUser && (this._Videos.Count == this._CurrentUser.Videos.Count))
                {
                    return this._Videos;
                }
                if ((this._CurrentUser != null) && (this._CurrentUser.Videos.Count > 0))
                {
                    foreach (Video userVideo in this._CurrentUser.Videos)
                    {
                        // Contains keeps a video listed twice in the user's collection from
                        // appearing twice here.
                        if (!this._Videos.Contains(userVideo))
                        {
                            this._Videos.Add(userVideo);
                        }
                    }
                }
                return this._Videos;
            }
        }

        public Users()
        {
            this.UsersCollection = new ObservableCollection<User>();
            this.filesToClean = new List<string>();
        }

        public User GetUser(Video video)
        {
            // ToList takes a snapshot, so the query does not run over the live collection; the
            // first match wins if identifiers repeat.
            IEnumerable<User> enumerable = from x in this.UsersCollection.ToList<User>()
                where x.Identifier == video.User_Id
                                           select x;
            if ((enumerable != null) && (enumerable.Count<User>() > 0))
            {
                return enumerable.First<User>();
            }
            return null;
        }

        public User GetUser(string user_identifier)
        {
            IEnumerable<User> enumerable = from x in this.UsersCollection.ToList<User>()
                where x.Identifier == user_identifier
                                           select x;
            if ((enumerable != null) && (enumerable.Count<User>() > 0))
            {
                return enumerable.First<User>();
            }
            return null;
        }

        public void AddUser(User user)
        {
            // Users whose Identifier is already present are ignored, and a newly added user
            // becomes the selected one.
            if ((user != null) && (this.GetUser(user.Identifier) == null))
            {
                this.UsersCollection.Add(user);
                if (this.UsersCollection.Count > 0)
                {
                    this.CurrentUserID = user.Identifier;
                }
            }
        }

        public void RemoveUser(User user)
        {
            this.UsersCollection.Remove(user);
        }

        public void AddVideo(Video video)
        {
            User user = this.GetUser(video);
            // The user's list is copied before Contains; with no owning user the video is not
            // stored, but the event still fires.
            if ((user != null) && !user.Videos.ToList<Video>().Contains(video))
            {
                user.AddVideo(video);
            }
            if (this.filesToClean != null)
            {
                string item = PlayerOOBDownloader.GetVideoPath(video.User_Id, video.Identifier);
                // Takes a re-added video's folder off the delete queue so CleanDeletedFiles will
                // not erase it.
                this.filesToClean.Remove(item);
            }
            this.SendVideosChange();
        }

        public void RemoveVideo(Video video)
        {
            User user = this.GetUser(video);
            if (this.filesToClean != null)
            {
                // Only folders that exist on disk are queued for deletion.
                if (Directory.Exists(video.GetVideoPath()))
                {
                    this.filesToClean.Add(video.GetVideoPath());
                }
            }
            if (user != null)
            {
                user.DeleteVideo(video.Identifier);
            }
            // Also removed from the cache so the count check in Videos stays consistent.
            this.Videos.Remove(video);
            this.SendVideosChange();
        }

        private void SendVideosChange()
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot cause a null call.
            EventHandler<EventArgs> videosChange = this.VideosChange;
            if (videosChange != null)
            {
                videosChange(this, new EventArgs());
            }
        }

        public void SetPlayingVideoOff()
        {
            foreach (User user in this.UsersCollection)
            {
                user.SetPlayingVideoOff();
            }
        }

        public Video GetVideo(string video_identifier)
        {
            Video video = null;
            // Users are searched in collection order and the first user holding the ID wins; null
            // when none does.
            foreach (User user in this.UsersCollection)
            {
                video = user.GetVideo(video_identifier);
                if (video != null)
                {
                    break;
                }
            }
            return video;
        }

        public bool ContainsVideo(string group_id, string content_id, string quality)
        {
            // Matches on group, content and quality, as the video's key does; only the selected
            // person's videos are searched.
            IEnumerable<Video> enumerable = from x in this.Videos.ToList<Video>()
                where x.Group_id == group_id && x.Content_id == content_id && x.VideoQuality == quality
                                            select x;
            return ((enumerable != null) && (enumerable.Count<Video>() > 0));
        }

        public void CleanDeletedFiles()
        {
            if (this.filesToClean != null)
            {
                // Runs before the missing-folder scan below, so videos whose folders were just
                // deleted are then dropped from the cache.
                foreach (string folder in this.filesToClean)
                {
                    this.DeleteStorage(folder);
                }
                this.filesToClean.Clear();
            }
            if (this.Videos != null)
            {
                // Missing videos are gathered first because RemoveVideo changes Videos, and
                // changing it while the foreach runs would throw.
                List<Video> list = new List<Video>();
                foreach (Video video in this.Videos)
                {
                    if (!Directory.Exists(video.GetVideoPath()))
                    {
                        list.Add(video);
                    }
                }
                foreach (Video missingVideo in list)
                {
                    this.RemoveVideo(missingVideo);
                }
            }
        }

        private void DeleteStorage(string RootPath)
        {
            LogHelper.SaveLog("Users: DeleteStorage RootPath " + RootPath);
            if (Directory.Exists(RootPath))
            {
                try
                {
                    // Any with a delegate that returns false is used as a loop: it visits every
                    // entry and never stops early.
                    Directory.EnumerateFiles(RootPath).Any<string>(delegate(string fnm) {
                        string file = Path.Combine(RootPath, fnm);
                        if (File.Exists(file))
                        {
                            LogHelper.SaveLog("Users: DeleteStorage AllFiles File" + file);
                            File.Delete(file);
                        }
                        return false;
                    });
                    // Subfolders are emptied recursively before the final Delete, because
                    // Directory.Delete without the recursive flag fails on a folder that is not
                    // empty.
                    Directory.EnumerateDirectories(RootPath).Any<string>(delegate(string dnm) {
                        LogHelper.SaveLog("Users: DeleteStorage AllSubFolders Folder " + Path.Combine(RootPath, dnm));
                        this.DeleteStorage(Path.Combine(RootPath, dnm));
                        return false;
                    });
                    LogHelper.SaveLog("Users: DeleteStorage RootPath " + RootPath);
                    Directory.Delete(RootPath);
                }
                catch (Exception exception)
                {
                    // Errors are logged and swallowed. A failure deep in the tree is caught in
                    // that inner call, so the parent goes on, and its own Delete may then fail and
                    // be logged too.
                    LogHelper.SaveLog("Users: DeleteStorage", exception);
                }
            }
        }
    }
}
