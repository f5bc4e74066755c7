// Stand-in for Silverlight 5's Application (System.Windows): the running application, its host and the
// resources embedded in its assemblies.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Resources;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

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
