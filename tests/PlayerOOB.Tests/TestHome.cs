using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// Gives the test run its own home folder, so the log (Documents) and the isolated store stay
    /// out of the user's.
    /// </summary>
    internal static class TestHome
    {
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "playeroob-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Init()
        {
            // Documents is where the log and the downloads go, as in a user's profile.
            Directory.CreateDirectory(System.IO.Path.Combine(Path, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Path);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            // The local messaging's sockets live in the temp folder: a short one of its own keeps
            // the run's applications apart from any other run's.
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateTempSubdirectory("pt").FullName);
        }
    }
}
