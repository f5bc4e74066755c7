// Stand-in for Silverlight's record of installed out-of-browser applications: the host (sllauncher)
// writes it on /install and /uninstall, and Application.InstallState reads it. One line per app:
// origin, XAP path and shortcut, tab-separated, in a plain file under the user's local app data.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Windows
{
    public static class InstallRecord
    {
        public static string FilePath => Path.Combine(Environment.GetFolderPath(
            Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Microsoft Silverlight", "installed.txt");

        /// <summary>Returns the recorded fields (origin, xap, shortcut) for the origin, or null when it is not installed.</summary>
        public static string[] Get(string origin) => Lines().Select(l => l.Split('\t')).FirstOrDefault(f => f[0] == origin);

        public static bool IsInstalled(string origin) => Get(origin) != null;

        public static void Install(string xap, string origin, string shortcut)
        {
            Save(Others(origin).Append(string.Join("\t", origin, xap, shortcut ?? "")));
        }

        public static bool Uninstall(string origin)
        {
            bool was = IsInstalled(origin);
            Save(Others(origin));
            return was;
        }

        private static string[] Lines() => File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0];

        private static string[] Others(string origin) => Lines().Where(l => l.Split('\t')[0] != origin).ToArray();

        private static void Save(IEnumerable<string> lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }
    }
}
