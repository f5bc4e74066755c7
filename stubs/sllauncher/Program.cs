// Stand-in for Silverlight's out-of-browser host, sllauncher.exe. Its install switches keep the install
// record: /install:"<xap>" /origin:"<uri>" /shortcut:"<where>" /overwrite and /uninstall /origin:"<uri>".
using System;
using System.Linq;
using System.Windows;

namespace SlLauncher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (Value(args, "install") != null)
                return Install(args);
            if (Flag(args, "uninstall"))
                return Uninstall(args);
            return Run(args);
        }

        private static int Install(string[] args)
        {
            string xap = Value(args, "install"), origin = Value(args, "origin"), shortcut = Value(args, "shortcut");
            if (origin == null)
                return Fail("/install needs /origin");
            if (InstallRecord.IsInstalled(origin) && !Flag(args, "overwrite"))
                return Fail("already installed: " + origin);
            InstallRecord.Install(xap, origin, shortcut);
            Console.WriteLine("sllauncher: installed {0} from {1} (shortcut: {2})", origin, xap, shortcut);
            return 0;
        }

        private static int Uninstall(string[] args)
        {
            string origin = Value(args, "origin");
            if (origin == null)
                return Fail("/uninstall needs /origin");
            if (!InstallRecord.Uninstall(origin))
                return Fail("not installed: " + origin);
            Console.WriteLine("sllauncher: uninstalled {0}", origin);
            return 0;
        }

        /// <summary>Runs the application (no install switch given).</summary>
        private static int Run(string[] args)
        {
            return Fail("running an application is not available yet");
        }

        private static int Fail(string message)
        {
            Console.WriteLine("sllauncher: " + message);
            return 1;
        }

        private static bool Flag(string[] args, string name) =>
            args.Any(a => string.Equals(a, "/" + name, StringComparison.OrdinalIgnoreCase));

        private static string Value(string[] args, string name)
        {
            string prefix = "/" + name + ":";
            string arg = args.FirstOrDefault(a => a.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));
            return arg?.Substring(prefix.Length).Trim('"');
        }
    }
}
