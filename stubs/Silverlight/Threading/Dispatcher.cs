// Stand-in for Silverlight 5's UI thread (System.Windows.Threading): one thread with a work queue and a
// SynchronizationContext, so WebClient completions, timer ticks and BeginInvoke run on it as in Silverlight.
using System.Collections.Concurrent;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static readonly Lazy<Dispatcher> main = new Lazy<Dispatcher>(() => new Dispatcher());
        [ThreadStatic] private static Dispatcher current;

        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        private Dispatcher()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        /// <summary>The UI thread, started on first use.</summary>
        public static Dispatcher Main => main.Value;

        internal static Dispatcher CurrentOrMain => current ?? Main;

        /// <summary>Raised on the UI thread for an exception that escapes queued work.</summary>
        public static event Action<Exception> UnhandledException;

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            queue.Add(a);
            return new DispatcherOperation();
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            return BeginInvoke(() => d.DynamicInvoke(args));
        }

        /// <summary>Runs the function on the UI thread and waits for its result (for hosts and tests).</summary>
        public T Invoke<T>(Func<T> f)
        {
            if (CheckAccess()) return f();
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { result = f(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw new AggregateException(error);
            return result;
        }

        public void Invoke(Action a)
        {
            Invoke(() => { a(); return true; });
        }

        private void Run()
        {
            current = this;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            foreach (Action work in queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    if (UnhandledException == null) Console.Error.WriteLine(ex);
                    else UnhandledException(ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                }
            }
        }
    }

    public class DispatcherOperation
    {
    }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            dispatcher.Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
