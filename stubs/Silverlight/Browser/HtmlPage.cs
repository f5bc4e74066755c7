// Stand-in for Silverlight 5's HTML bridge (System.Windows.Browser). Out of browser the bridge is off,
// as in Silverlight.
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
        /// <summary>True when the application runs in a page (set by the host).</summary>
        public static bool IsEnabled { get; set; }
    }
}
