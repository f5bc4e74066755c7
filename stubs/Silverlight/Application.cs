// Stand-in for Silverlight 5's Application (System.Windows): the running application, its host and the
// resources embedded in its assemblies.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        private UIElement rootVisual;
        private bool exited;

        static Application()
        {
            Dispatcher.UnhandledException += ex => Current?.RaiseUnhandledException(ex);
        }

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public Window MainWindow { get; } = new Window();

        /// <summary>Set by the host: true for the desktop (out-of-browser) run.</summary>
        public bool IsRunningOutOfBrowser { get; set; }

        /// <summary>Set by the host: the answer CheckAndDownloadUpdateAsync reports.</summary>
        public bool UpdateAvailable { get; set; }

        /// <summary>The page's root element; setting it brings the tree to life (templates, Loaded).</summary>
        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                rootVisual = value;
                (value as FrameworkElement)?.GoLive();
            }
        }

        /// <summary>From the install record of Host.Source (the host's /install writes it).</summary>
        public InstallState InstallState =>
            Host.Source != null && InstallRecord.IsInstalled(Host.Source.ToString()) ? InstallState.Installed : InstallState.NotInstalled;

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public event EventHandler InstallStateChanged;
        public event CheckAndDownloadUpdateCompletedEventHandler CheckAndDownloadUpdateCompleted;

        /// <summary>Installs the application from Host.Source, as the user's consent would; InstallStateChanged follows.</summary>
        public bool Install()
        {
            if (InstallState == InstallState.Installed) throw new InvalidOperationException("The application is already installed.");
            if (Host.Source == null) return false;
            InstallRecord.Install(Host.Source.ToString(), Host.Source.ToString(), "");
            Dispatcher.Main.BeginInvoke(() => InstallStateChanged?.Invoke(this, EventArgs.Empty));
            return true;
        }

        public void CheckAndDownloadUpdateAsync()
        {
            Dispatcher.Main.BeginInvoke(() => CheckAndDownloadUpdateCompleted?.Invoke(this, new CheckAndDownloadUpdateCompletedEventArgs(UpdateAvailable, null)));
        }

        /// <summary>Host hook: starts the application (raises Startup with Host.InitParams).</summary>
        public void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs(Host.InitParams));
        }

        /// <summary>Host hook: ends the application (raises Exit once); MainWindow.Close calls it too.</summary>
        public void RaiseExit()
        {
            if (exited) return;
            exited = true;
            Exit?.Invoke(this, EventArgs.Empty);
            // The application's end frees the names its receivers listen on.
            Messaging.LocalMessageReceiver.ReleaseAll();
        }

        private void RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception, false);
            UnhandledException?.Invoke(this, args);
            if (!args.Handled) Console.Error.WriteLine(exception);
        }

        /// <summary>Builds the component's tree from its embedded .xaml (what InitializeComponent calls).</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator);
        }

        /// <summary>Opens a file of a zip package (a .xap), or null when it has none.</summary>
        public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
        {
            var zip = new ZipArchive(zipPackageStreamResourceInfo.Stream, ZipArchiveMode.Read);
            ZipArchiveEntry entry = zip.GetEntry(uriResource.OriginalString.TrimStart('/'));
            if (entry == null) return null;
            var copy = new MemoryStream();
            using (Stream stream = entry.Open()) stream.CopyTo(copy);
            copy.Position = 0;
            return new StreamResourceInfo(copy, null);
        }

        /// <summary>
        /// Opens a resource named "Assembly;component/path" from the assembly's embedded resources
        /// (embedded under the path as logical name); null when there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string[] parts = uriResource.OriginalString.TrimStart('/').Split(new[] { ";component/" }, 2, StringSplitOptions.None);
            if (parts.Length != 2) return null;
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(parts[0]);
            }
            catch (IOException)
            {
                return null;
            }
            Stream stream = assembly.GetManifestResourceStream(parts[1]);
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }
    }

    public class SilverlightHost
    {
        public Interop.Content Content { get; } = new Interop.Content();
        public Settings Settings { get; } = new Settings();
        public Uri Source { get; set; }
        public IDictionary<string, string> InitParams { get; } = new Dictionary<string, string>();
    }

    public class Settings
    {
        public int MaxFrameRate { get; set; }
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
            ContentType = contentType;
        }

        public Stream Stream { get; }
        public string ContentType { get; }
    }
}
