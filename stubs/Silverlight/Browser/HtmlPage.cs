// Stand-in for Silverlight 5's HTML bridge (System.Windows.Browser). Out of browser the bridge is off,
// as in Silverlight. In the browser, the page's window prints the calls made on it, and the scriptable
// objects registered are kept for the host's page console.
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace System.Windows.Browser
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ScriptableTypeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class ScriptableMemberAttribute : Attribute
    {
    }

    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();

        /// <summary>True when the application runs in a page (set by the host).</summary>
        public static bool IsEnabled { get; set; }

        /// <summary>The objects the page script can reach, by their registered name (for the host).</summary>
        public static IDictionary<string, object> ScriptableObjects { get; } = new Dictionary<string, object>();

        public static HtmlWindow Window
        {
            get
            {
                CheckEnabled();
                return window;
            }
        }

        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            CheckEnabled();
            ScriptableObjects[scriptKey] = instance;
        }

        private static void CheckEnabled()
        {
            if (!IsEnabled) throw new InvalidOperationException("The HTML bridge is not enabled.");
        }
    }

    public class ScriptObject
    {
        /// <summary>Prints the call of the page's function; the page returns nothing here.</summary>
        public virtual object Invoke(string name, params object[] args)
        {
            Console.WriteLine("page: {0}({1})", name, string.Join(", ", (args ?? new object[0]).Select(a => a ?? "null")));
            return null;
        }
    }

    public sealed class HtmlWindow : ScriptObject
    {
        internal HtmlWindow()
        {
        }

        public object Eval(string code)
        {
            Console.WriteLine("page: eval {0}", code);
            return null;
        }

        public void Navigate(Uri navigateToUri)
        {
            Navigate(navigateToUri, "_self");
        }

        public void Navigate(Uri navigateToUri, string target)
        {
            Console.WriteLine("page: navigate {0} {1}", navigateToUri, target);
        }
    }

    public static class HttpUtility
    {
        public static string HtmlDecode(string html)
        {
            return WebUtility.HtmlDecode(html);
        }
    }
}
