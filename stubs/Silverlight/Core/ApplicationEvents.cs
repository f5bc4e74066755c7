// Stand-in for Silverlight 5's application event arguments, install state and the host's content area
// (System.Windows, System.Windows.Interop).
using System.Collections.Generic;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public delegate void CheckAndDownloadUpdateCompletedEventHandler(object sender, CheckAndDownloadUpdateCompletedEventArgs e);

    public enum InstallState
    {
        NotInstalled,
        Installing,
        Installed,
        InstallFailed
    }

    public sealed class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs(IDictionary<string, string> initParams)
        {
            InitParams = initParams;
        }

        public IDictionary<string, string> InitParams { get; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public sealed class CheckAndDownloadUpdateCompletedEventArgs : EventArgs
    {
        internal CheckAndDownloadUpdateCompletedEventArgs(bool updateAvailable, Exception error)
        {
            UpdateAvailable = updateAvailable;
            Error = error;
        }

        public bool UpdateAvailable { get; }
        public Exception Error { get; }
    }
}

namespace System.Windows.Interop
{
    /// <summary>The plug-in's content area: full screen on or off.</summary>
    public sealed class Content
    {
        private bool isFullScreen;

        public bool IsFullScreen
        {
            get { return isFullScreen; }
            // Any set takes effect at once and raises FullScreenChanged, whereas Silverlight in
            // the browser enters full screen only from a user-initiated action such as a click or
            // key press.
            set
            {
                if (value == isFullScreen) return;
                isFullScreen = value;
                FullScreenChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler FullScreenChanged;
    }
}
