using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using PlayerOOB.Helper;
using PlayerOOB.UI.Entity;

namespace PlayerOOB.UI
{
    /// <summary>
    /// Downloads a video for offline play: the Smooth Streaming manifest at Video.GetVideoUri() and
    /// every fragment of one video and one audio track (the video's bitrates when the manifest has
    /// them, else the highest). They are kept in GetVideoPath(user, video), under
    /// Documents\CentroDeDescarga, as they are addressed beside the manifest: "Manifest" and the
    /// manifest's Url templates filled in, e.g. "QualityLevels(800000)/Fragments(video=20000000)".
    /// Fragments already on disk are skipped, so a stopped download resumes where it was. Events are
    /// raised through the SynchronizationContext of the thread that started the download (the UI
    /// thread).
    /// </summary>
    public class PlayerOOBDownloader
    {
        private const string ManifestFile = "Manifest";

        private readonly Dictionary<string, Job> jobs = new Dictionary<string, Job>();

        public event EventHandler LogUpdate;
        public event EventHandler<PIFFDownloadProgressEventArgs> DownloadProgress;
        public event EventHandler<PIFFDownloadProgressEventArgs> DownloadComplete;
        public event EventHandler<PIFFDownloadProgressEventArgs> DownloadError;
        public event EventHandler<PIFFDownloadAssetDataUpdatedEventArgs> DownloadAssetDataUpdated;

        public static string GetUserRootPath(string userId)
        {
            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(documents, "CentroDeDescarga", userId);
        }

        public static string GetVideoPath(string userId, string videoId)
        {
            return Path.Combine(GetUserRootPath(userId), videoId);
        }

        /// <summary>
        /// Starts (or continues) the download unless it is already running.
        /// </summary>
        public void Download(string userId, Video video)
        {
            lock (jobs)
            {
                Job previous;
                if (jobs.TryGetValue(video.Identifier, out previous) && !previous.Cancel.IsCancellationRequested) return;
                var job = new Job
                {
                    Id = video.Identifier,
                    Path = GetVideoPath(userId, video.Identifier),
                    VideoBitrate = video.VideoBitrate,
                    AudioBitrate = video.AudioBitrate,
                    Context = SynchronizationContext.Current
                };
                Log("Download " + job.Id);
                // A stopped run of the same video ends before this one starts, so they never write
                // the same file.
                Task before = previous != null ? previous.Task : Task.CompletedTask;
                jobs[job.Id] = job;
                job.Task = Task.Run(async () =>
                {
                    await before;
                    await Run(job, video);
                });
            }
        }

        /// <summary>
        /// Stops the download; what is on disk stays for ResumeDownload.
        /// </summary>
        public void StopDownload(string userId, Video video)
        {
            lock (jobs)
            {
                Job job;
                if (jobs.TryGetValue(video.Identifier, out job) && !job.Cancel.IsCancellationRequested)
                {
                    Log("StopDownload " + job.Id);
                    job.Cancel.Cancel();
                }
            }
        }

        public void ResumeDownload(string userId, Video video)
        {
            Download(userId, video);
        }

        /// <summary>
        /// Stops the download and removes the video's files (once a running download has ended).
        /// </summary>
        public void Delete(string userId, Video video)
        {
            string path = GetVideoPath(userId, video.Identifier);
            Log("Delete " + path);
            Task running = Task.CompletedTask;
            lock (jobs)
            {
                Job job;
                if (jobs.TryGetValue(video.Identifier, out job))
                {
                    job.Cancel.Cancel();
                    running = job.Task;
                }
            }
            if (running.IsCompleted) DeleteFiles(path);
            else running.ContinueWith(t => DeleteFiles(path));
        }

        private void DeleteFiles(string path)
        {
            try
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
            }
            catch (Exception ex)
            {
                LogHelper.SaveLog("PlayerOOBDownloader: Delete " + path, ex);
            }
        }

        private async Task Run(Job job, Video video)
        {
            CancellationToken token = job.Cancel.Token;
            try
            {
                Uri manifestUri = video.GetVideoUri();
                Directory.CreateDirectory(job.Path);
                using (var client = new HttpClient(new HttpClientHandler { Proxy = WebRequest.DefaultWebProxy }))
                {
                    string manifestPath = Path.Combine(job.Path, ManifestFile);
                    if (!File.Exists(manifestPath)) await Save(client, manifestUri, manifestPath, token);
                    XElement manifest = XDocument.Load(manifestPath).Root;

                    var assetData = new PIFFAssetData { KID = ReadKid(manifest) };
                    List<string> fragments = Fragments(manifest, "video", job.VideoBitrate, b => assetData.VideoBitrate = b);
                    fragments.AddRange(Fragments(manifest, "audio", job.AudioBitrate, b => assetData.AudioBitrate = b));
                    Raise(job, () => DownloadAssetDataUpdated, new PIFFDownloadAssetDataUpdatedEventArgs(job.Id, assetData));

                    for (int i = 0; i < fragments.Count; i++)
                    {
                        string file = Path.Combine(job.Path, fragments[i].Replace('/', Path.DirectorySeparatorChar));
                        if (!File.Exists(file)) await Save(client, new Uri(manifestUri, fragments[i]), file, token);
                        Raise(job, () => DownloadProgress, new PIFFDownloadProgressEventArgs(job.Id, (i + 1) * 100.0 / fragments.Count));
                    }
                    LogHelper.SaveLog("PlayerOOBDownloader: DownloadComplete " + job.Id);
                    Raise(job, () => DownloadComplete, new PIFFDownloadProgressEventArgs(job.Id, 100));
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                LogHelper.SaveLog("PlayerOOBDownloader: DownloadError " + job.Id, ex);
                Raise(job, () => DownloadError, new PIFFDownloadProgressEventArgs(job.Id, 0));
            }
            finally
            {
                lock (jobs)
                {
                    Job current;
                    if (jobs.TryGetValue(job.Id, out current) && current == job) jobs.Remove(job.Id);
                }
            }
        }

        /// <summary>
        /// The fragment addresses, relative to the manifest, of the stream of this type at the wanted
        /// bitrate (or its highest); none when the manifest has no such stream.
        /// </summary>
        private static List<string> Fragments(XElement manifest, string type, string wantedBitrate, Action<string> chosenBitrate)
        {
            var result = new List<string>();
            XElement index = manifest.Elements("StreamIndex").FirstOrDefault(s => (string)s.Attribute("Type") == type);
            if (index == null) return result;
            List<string> bitrates = index.Elements("QualityLevel").Select(q => (string)q.Attribute("Bitrate")).ToList();
            string bitrate = bitrates.Contains(wantedBitrate) ? wantedBitrate : bitrates.OrderBy(b => long.Parse(b)).Last();
            chosenBitrate(bitrate);
            string template = ((string)index.Attribute("Url")).Replace("{bitrate}", bitrate);
            long start = 0;
            foreach (XElement chunk in index.Elements("c"))
            {
                if (chunk.Attribute("t") != null) start = (long)chunk.Attribute("t");
                result.Add(template.Replace("{start time}", start.ToString()));
                start += (long?)chunk.Attribute("d") ?? 0;
            }
            return result;
        }

        /// <summary>
        /// The KID of the PlayReady header: base64 data whose UTF-16 text holds &lt;KID&gt;…&lt;/KID&gt;.
        /// </summary>
        private static string ReadKid(XElement manifest)
        {
            XElement header = manifest.Descendants("ProtectionHeader").FirstOrDefault();
            if (header == null) return null;
            string text = Encoding.Unicode.GetString(Convert.FromBase64String(header.Value.Trim()));
            int s = text.IndexOf("<KID>");
            int e = text.IndexOf("</KID>");
            return s < 0 || e < s ? null : text.Substring(s + 5, e - s - 5);
        }

        /// <summary>
        /// Writes through a ".part" file, so a file on disk is always whole.
        /// </summary>
        private static async Task Save(HttpClient client, Uri uri, string file, CancellationToken token)
        {
            byte[] data = await client.GetByteArrayAsync(uri, token);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file + ".part", data);
            File.Move(file + ".part", file, true);
        }

        /// <summary>
        /// Raises the event on the starting thread's context, unless the download was stopped.
        /// </summary>
        private void Raise<T>(Job job, Func<EventHandler<T>> handler, T args) where T : EventArgs
        {
            SendOrPostCallback raise = state =>
            {
                EventHandler<T> h = handler();
                if (h != null && !job.Cancel.IsCancellationRequested) h(this, args);
            };
            if (job.Context != null) job.Context.Post(raise, null);
            else raise(null);
        }

        /// <summary>
        /// Logs a step of the calling (UI) thread and raises LogUpdate there.
        /// </summary>
        private void Log(string text)
        {
            LogHelper.SaveLog("PlayerOOBDownloader: " + text);
            if (LogUpdate != null) LogUpdate(this, EventArgs.Empty);
        }

        private class Job
        {
            public string Id;
            public string Path;
            public string VideoBitrate;
            public string AudioBitrate;
            public SynchronizationContext Context;
            public readonly CancellationTokenSource Cancel = new CancellationTokenSource();
            public Task Task;
        }
    }

    public class PIFFDownloadProgressEventArgs : EventArgs
    {
        public PIFFDownloadProgressEventArgs(string videoIdentifier, double totalPercentDownloaded)
        {
            Video_Identifier = videoIdentifier;
            TotalPercentDownloaded = totalPercentDownloaded;
        }

        public string Video_Identifier { get; private set; }
        public double TotalPercentDownloaded { get; private set; }
    }

    public class PIFFDownloadAssetDataUpdatedEventArgs : EventArgs
    {
        public PIFFDownloadAssetDataUpdatedEventArgs(string videoIdentifier, PIFFAssetData assetData)
        {
            Video_Identifier = videoIdentifier;
            AssetData = assetData;
        }

        public string Video_Identifier { get; private set; }
        public PIFFAssetData AssetData { get; private set; }
    }

    /// <summary>
    /// What the downloader read from the manifest: the chosen bitrates and the PlayReady KID.
    /// </summary>
    public class PIFFAssetData
    {
        public string VideoBitrate { get; set; }
        public string AudioBitrate { get; set; }
        public string KID { get; set; }
    }
}
