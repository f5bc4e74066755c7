using Microsoft.Web.Media.SmoothStreaming;

namespace PlayerOOB.UI
{
    /// <summary>
    /// Player states as numbers of SmoothStreamingMediaElementState, so PlayerController.playerState
    /// compares with either enum. A finished video leaves the element Stopped.
    /// </summary>
    public enum PlayerState
    {
        Finished = (int)SmoothStreamingMediaElementState.Stopped,
        Paused = (int)SmoothStreamingMediaElementState.Paused,
        Playing = (int)SmoothStreamingMediaElementState.Playing,
        Buffering = (int)SmoothStreamingMediaElementState.Buffering
    }
}
