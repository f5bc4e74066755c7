using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net;
using System.Reflection;
using PlayerOOB.StoreApi;
using SlLauncher;
using Xunit;

namespace PlayerOOB.Tests
{
    /// <summary>
    /// Tests that talk to the store stand-in or run the application share the process-wide proxy
    /// setting and the one Silverlight application, so they run one at a time.
    /// </summary>
    [CollectionDefinition("Store", DisableParallelization = true)]
    public class StoreCollection
    {
    }

    internal static class Store
    {
        private static StoreServer current;

        /// <summary>A new store stand-in in this process, with the client's proxy pointed at it.</summary>
        public static StoreServer Fresh()
        {
            current?.Dispose();
            current = StoreServer.Start(0);
            WebRequest.DefaultWebProxy = new WebProxy(current.ProxyAddress);
            return current;
        }
    }

    internal static class Desktop
    {
        /// <summary>
        /// Starts the application as sllauncher does, as a new process would (no users or list-item
        /// listeners kept from an earlier run); keepStore keeps what an earlier run saved and downloaded.
        /// </summary>
        public static Host Start(bool keepStore = false, bool inBrowser = false, IDictionary<string, string> initParams = null, bool updateAvailable = false)
        {
            // An earlier app's last answers and background saves settle first.
            System.Windows.Threading.Dispatcher.Main.Invoke(() => { });
            System.Threading.Thread.Sleep(300);
            if (!keepStore)
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                            store.Remove();
                        break;
                    }
                    catch (IsolatedStorageException) when (i < 10)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
                string downloads = System.IO.Path.Combine(TestHome.Path, "Documents", "CentroDeDescarga");
                if (System.IO.Directory.Exists(downloads)) System.IO.Directory.Delete(downloads, true);
            }
            typeof(PlayerOOB.UI.Service.DataService).GetField("_users", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(PlayerOOB.UI.Service.VideoItemEventsService).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return Host.Start(inBrowser, initParams, updateAvailable);
        }

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public static void Until(this Host host, Func<bool> condition, string what, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!host.OnUI(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what + "\n" + host.Tree());
                System.Threading.Thread.Sleep(50);
            }
        }
    }
}
