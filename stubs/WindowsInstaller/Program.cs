// Stand-in for the Windows Installer's part in running the PlayerOOB custom action: it gives the action
// INSTALLDIR as the setup's CustomActionData "/INSTALLDIR=[TARGETDIR]\" does (TARGETDIR ends with a
// separator, then one more backslash), and calls what the installer's base class would.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace WindowsInstaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
            {
                Console.WriteLine("usage: mono WindowsInstaller.exe install|uninstall <target dir>");
                return 2;
            }

            string targetDir = args[1].TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var installer = new PlayerOOB.CustomInstaller.CustomInstaller { Context = new InstallContext() };
            // Set as .NET Framework's InstallContext parses "/INSTALLDIR=..."; Mono's parser keeps the
            // slash in the name and lowercases the value.
            installer.Context.Parameters["INSTALLDIR"] = targetDir + "\\";
            var state = new Hashtable();
            if (args[0] == "install")
            {
                // Mono's Installer.Install is empty; .NET Framework's ends by calling OnAfterInstall.
                installer.Install(state);
                typeof(Installer).GetMethod("OnAfterInstall", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(installer, new object[] { state });
            }
            else
            {
                installer.Uninstall(state);
            }
            Console.WriteLine("{0} done for INSTALLDIR={1}", args[0], installer.Context.Parameters["INSTALLDIR"]);
            return 0;
        }
    }
}
