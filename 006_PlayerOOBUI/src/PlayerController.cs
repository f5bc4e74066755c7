using System;
using Microsoft.Web.Media.SmoothStreaming;

namespace PlayerOOB.UI
{
    /// <summary>
    /// Plays, pauses and seeks the media element; positions are in seconds.
    /// </summary>
    public class PlayerController
    {
        private readonly SmoothStreamingMediaElement mediaPlayer;

        public PlayerController(SmoothStreamingMediaElement mediaPlayer)
        {
            this.mediaPlayer = mediaPlayer;
        }

        /// <summary>
        /// The element's state as its SmoothStreamingMediaElementState number.
        /// </summary>
        public int playerState
        {
            get { return (int)mediaPlayer.CurrentState; }
        }

        /// <summary>
        /// Seconds from the start; setting it seeks.
        /// </summary>
        public double Position
        {
            get { return mediaPlayer.Position.TotalSeconds; }
            set { mediaPlayer.Position = TimeSpan.FromSeconds(value); }
        }

        public bool IsLive
        {
            get { return mediaPlayer.IsLive; }
        }

        public void play()
        {
            mediaPlayer.Play();
        }

        public void pause()
        {
            mediaPlayer.Pause();
        }
    }
}
