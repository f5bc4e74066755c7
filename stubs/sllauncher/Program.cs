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
            // Any other arguments run the application here, with the test commands read from
            // standard input; the real sllauncher.exe starts an installed application from the
            // application id it is given and reads no commands from standard input.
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

        /// <summary>
        /// Runs the application (no install switch given): out of browser, or with /browser and
        /// /initParams:"k=v,k=v" in the browser; /updateAvailable makes its update check find a new
        /// version. Then reads commands from standard input:
        /// click PATH | type PATH TEXT | key PATH KEY | focus PATH | select PATH INDEX | tree [PATH] |
        /// call MEMBER [ARG | ARG]... (the page's call of the "player" object; null passes null) | wait SECONDS | quit.
        /// </summary>
        private static int Run(string[] args)
        {
            bool inBrowser = Flag(args, "browser");
            var initParams = (Value(args, "initParams") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split('=', 2)).ToDictionary(p => p[0].Trim(), p => p.Length > 1 ? p[1].Trim() : "");
            Host host = Host.Start(inBrowser, initParams, Flag(args, "updateAvailable"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                try
                {
                    switch (words[0])
                    {
                        case "click": host.Click(words[1]); break;
                        case "type": host.Type(words[1], words.Length > 2 ? words[2] : ""); break;
                        case "key": host.Key(words[1], Enum.Parse<System.Windows.Input.Key>(words[2])); break;
                        case "focus": host.Focus(words[1]); break;
                        case "select": host.Select(words[1], int.Parse(words[2])); break;
                        case "tree": Console.Write(host.Tree(words.Length > 1 ? words[1] : null)); break;
                        case "call":
                            object[] callArgs = words.Length > 2 ? words[2].Split('|').Select(a => a.Trim() == "null" ? null : (object)a.Trim()).ToArray() : new object[0];
                            Console.WriteLine("= " + host.Call("player", words[1], callArgs));
                            break;
                        case "wait": System.Threading.Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture))); break;
                        case "quit": host.Quit(); return 0;
                        default: Console.WriteLine("sllauncher: unknown command " + words[0]); break;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("sllauncher: " + (ex.InnerException ?? ex).Message);
                }
            }
            host.Quit();
            return 0;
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
