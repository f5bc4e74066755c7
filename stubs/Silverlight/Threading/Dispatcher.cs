// Stand-in for Silverlight 5's UI thread (System.Windows.Threading): one thread with a work queue and a
// SynchronizationContext, so WebClient completions, timer ticks and BeginInvoke run on it as in Silverlight.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// Dispatcher.Main starts one background thread on first use, and that thread runs queued work
    /// in order with a DispatcherSynchronizationContext installed. BeginInvoke, Post and
    /// DispatcherTimer ticks all go through that same queue. Unlike Silverlight's Dispatcher, it
    /// also offers a blocking Invoke.
    /// </summary>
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
            // On the UI thread f runs inline, and an exception it throws escapes unwrapped. From
            // any other thread the caller blocks until the queue reaches f, and an exception comes
            // back wrapped in an AggregateException.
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
                    try
                    {
                        if (UnhandledException == null) Console.Error.WriteLine(ex);
                        else UnhandledException(ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                    }
                    catch (Exception inner)
                    {
                        Console.Error.WriteLine(inner);
                    }
                }
            }
        }
    }

    public class DispatcherOperation
    {
    }

    /// <summary>Ticks on the dispatcher's thread every Interval while started (Start restarts the interval).</summary>
    public class DispatcherTimer
    {
        private static readonly HashSet<DispatcherTimer> running = new HashSet<DispatcherTimer>();

        private readonly Dispatcher dispatcher = Dispatcher.CurrentOrMain;
        private Timer timer;
        private int generation;
        private TimeSpan interval;

        public TimeSpan Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                if (IsEnabled) Start();
            }
        }

        public bool IsEnabled { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            IsEnabled = true;
            lock (running) running.Add(this);
            int started = generation;
            TimeSpan period = interval > TimeSpan.FromMilliseconds(16) ? interval : TimeSpan.FromMilliseconds(16);
            timer = new Timer(_ => dispatcher.BeginInvoke(() => Fire(started)), null, period, period);
        }

        public void Stop()
        {
            IsEnabled = false;
            generation++;
            timer?.Dispose();
            timer = null;
            lock (running) running.Remove(this);
        }

        private void Fire(int started)
        {
            if (IsEnabled && started == generation) Tick?.Invoke(this, EventArgs.Empty);
        }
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
