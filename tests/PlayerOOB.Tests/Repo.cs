/*
 * Finds the checkout root by climbing from the test binaries' folder until it reaches a directory
 * that holds PlayerOOB.sln.
 */
using System;
using System.IO;

namespace PlayerOOB.Tests
{
    internal static class Repo
    {
        /// <summary>The checkout's root: the folder that holds PlayerOOB.sln.</summary>
        public static string Root
        {
            get
            {
                string dir = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "PlayerOOB.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }
    }
}
