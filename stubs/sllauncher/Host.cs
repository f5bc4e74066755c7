// Stand-in for Silverlight's out-of-browser host (sllauncher.exe) running an application: it creates
// PlayerOOB.Base.App on the stand-in's UI thread, raises Startup (out of browser, or in the browser with
// init params) and acts on the element tree as a user or the page script would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SlLauncher
{
    public sealed class Host
    {
        private Host(Application app)
        {
            App = app;
        }

        public Application App { get; }

        /// <summary>
        /// Starts the application out of browser, or in the browser with these init params;
        /// updateAvailable is what the application's update check will report.
        /// </summary>
        public static Host Start(bool inBrowser, IDictionary<string, string> initParams, bool updateAvailable = false)
        {
            // A Windows user profile always has its Documents folder, where the log and the downloads go.
            System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            return new Host(Dispatcher.Main.Invoke(() =>
            {
                HtmlPage.IsEnabled = inBrowser;
                var app = new PlayerOOB.Base.App();
                app.IsRunningOutOfBrowser = !inBrowser;
                app.UpdateAvailable = updateAvailable;
                app.Host.Source = new Uri(PlayerOOB.Config.CurrentConfig.OriginUriXap);
                foreach (var p in initParams ?? new Dictionary<string, string>()) app.Host.InitParams[p.Key] = p.Value;
                Dispatcher.Main.BeginInvoke(app.RaiseStartup);
                return (Application)app;
            }));
        }

        /// <summary>
        /// The element at a path of names, each looked up below the one before ("ctrlLogin/btnLogin");
        /// "#N" is the Nth item container of a list.
        /// </summary>
        public FrameworkElement Find(string path)
        {
            return OnUI(() =>
            {
                FrameworkElement current = App.RootVisual as FrameworkElement;
                foreach (string name in path.Split('/'))
                {
                    if (current == null) return null;
                    current = name.StartsWith("#")
                        ? Children(current).OfType<ListBoxItem>().ElementAtOrDefault(int.Parse(name.Substring(1)))
                        : Descendants(current).FirstOrDefault(e => e.Name == name);
                }
                return current;
            });
        }

        public void Click(string path) => Act(path, e => ((ButtonBase)e).PerformClick());

        public void Type(string path, string text) => Act(path, e =>
        {
            ((Control)e).Focus();
            if (e is PasswordBox password) password.Password = text;
            else ((TextBox)e).Text = text;
        });

        public void Key(string path, Key key) => Act(path, e => e.PerformKeyDown(key));

        public void Focus(string path) => Act(path, e => ((Control)e).Focus());

        public void Select(string path, int index) => Act(path, e => ((Selector)e).SelectedIndex = index);

        /// <summary>Calls a member of the object the page registered, as the page script would.</summary>
        public object Call(string scriptKey, string member, params object[] args)
        {
            return OnUI(() =>
            {
                object target = HtmlPage.ScriptableObjects[scriptKey];
                MethodInfo method = target.GetType().GetMethods()
                    .First(m => m.Name == member && m.GetParameters().Length == args.Length);
                return method.Invoke(target, args);
            });
        }

        /// <summary>The element tree below the path (the root visual when null), one element a line.</summary>
        public string Tree(string path = null)
        {
            return OnUI(() =>
            {
                var text = new StringBuilder();
                Print(path == null ? (FrameworkElement)App.RootVisual : Find(path), 0, text);
                return text.ToString();
            });
        }

        /// <summary>Closes the application (raises Exit).</summary>
        public void Quit() => OnUI(() => { App.RaiseExit(); return true; });

        /// <summary>Runs on the UI thread after the work already queued there.</summary>
        public T OnUI<T>(Func<T> f) => Dispatcher.Main.Invoke(f);

        /// <summary>
        /// Acts as an input event does: queued on the UI thread, so an exception goes to
        /// Application.UnhandledException; returns when it has run.
        /// </summary>
        private void Act(string path, Action<FrameworkElement> action)
        {
            FrameworkElement element = Find(path) ?? throw new ArgumentException("no element " + path);
            Dispatcher.Main.BeginInvoke(() => action(element));
            OnUI(() => true);
        }

        private static IEnumerable<FrameworkElement> Children(FrameworkElement element) =>
            Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(element))
                .Select(i => VisualTreeHelper.GetChild(element, i)).OfType<FrameworkElement>();

        private static IEnumerable<FrameworkElement> Descendants(FrameworkElement element) =>
            Children(element).SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static void Print(FrameworkElement element, int depth, StringBuilder text)
        {
            if (element == null) return;
            var line = new StringBuilder(new string(' ', depth * 2)).Append(element.GetType().Name);
            if (!string.IsNullOrEmpty(element.Name)) line.Append(' ').Append(element.Name);
            if (element.Visibility != Visibility.Visible) line.Append(" [collapsed]");
            if (element is Control control && !control.IsEnabled) line.Append(" [disabled]");
            string value = Value(element);
            if (!string.IsNullOrEmpty(value)) line.Append(" \"").Append(value).Append('"');
            var states = ((IEnumerable)VisualStateManager.GetVisualStateGroups(element)).OfType<VisualStateGroup>()
                .Where(g => g.CurrentState != null).Select(g => g.Name + "=" + g.CurrentState.Name).ToList();
            if (states.Count > 0) line.Append(" {").Append(string.Join(", ", states)).Append('}');
            text.AppendLine(line.ToString());
            if (element.Visibility != Visibility.Visible) return;
            foreach (FrameworkElement child in Children(element)) Print(child, depth + 1, text);
        }

        private static string Value(FrameworkElement element)
        {
            switch (element)
            {
                case TextBlock t: return t.Text;
                case TextBox t: return t.Text;
                case PasswordBox p: return new string('*', p.Password.Length);
                case ContentControl c when c.Content is string s: return s;
                case ContentControl c when c.DataContext != null && c.DataContext == c.Content: return c.Content.ToString();
                default: return null;
            }
        }
    }
}
