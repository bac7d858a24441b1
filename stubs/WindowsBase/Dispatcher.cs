// Stand-in for WPF's dispatcher (WindowsBase), not Microsoft's code: one queue of work per thread,
// only the members the product calls. Run() works the calling thread's queue, with a
// synchronization context that sends and posts to it; Invoke from another thread queues the work
// there and waits for it, from the owning thread it runs at once; BeginInvoke and InvokeAsync
// queue it. A DispatcherTimer ticks on its dispatcher's thread.
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher current;

        private readonly Thread thread = Thread.CurrentThread;
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public static Dispatcher CurrentDispatcher => current ?? (current = new Dispatcher());

        public static void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(CurrentDispatcher));
            foreach (Action action in CurrentDispatcher.queue.GetConsumingEnumerable())
            {
                action();
            }
        }

        /// <summary>
        /// Ends Run once the queued work is done.
        /// </summary>
        public void InvokeShutdown()
        {
            this.queue.CompleteAdding();
        }

        public object Invoke(DispatcherPriority priority, Delegate method)
        {
            object result = null;
            this.Invoke((Action)(() => { result = method.DynamicInvoke(); }));
            return result;
        }

        public TResult Invoke<TResult>(Func<TResult> callback)
        {
            TResult result = default(TResult);
            this.Invoke((Action)(() => { result = callback(); }));
            return result;
        }

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            return this.Queue(() => method.DynamicInvoke(args));
        }

        public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args)
        {
            return this.Queue(() => method.DynamicInvoke(args));
        }

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            return this.Queue(() => method.DynamicInvoke());
        }

        public DispatcherOperation InvokeAsync(Action callback)
        {
            return this.Queue(callback);
        }

        internal DispatcherOperation Queue(Action callback)
        {
            DispatcherOperation operation = new DispatcherOperation();
            this.queue.Add(() =>
            {
                try { callback(); }
                finally { operation.Complete(); }
            });
            return operation;
        }

        public void Invoke(Action callback)
        {
            if (Thread.CurrentThread == this.thread)
            {
                callback();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                this.queue.Add(() =>
                {
                    try { callback(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }
    }

    public sealed class DispatcherOperation
    {
        private readonly ManualResetEventSlim done = new ManualResetEventSlim();

        internal void Complete()
        {
            this.done.Set();
        }

        public DispatcherOperationStatus Wait()
        {
            this.done.Wait();
            return DispatcherOperationStatus.Completed;
        }
    }

    public enum DispatcherOperationStatus
    {
        Pending,
        Aborted,
        Completed,
        Executing
    }

    public enum DispatcherPriority
    {
        Invalid = -1,
        Inactive = 0,
        SystemIdle = 1,
        ApplicationIdle = 2,
        ContextIdle = 3,
        Background = 4,
        Input = 5,
        Loaded = 6,
        Render = 7,
        DataBind = 8,
        Normal = 9,
        Send = 10
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            this.dispatcher.Invoke(() => d(state));
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            this.dispatcher.Queue(() => d(state));
        }
    }

    /// <summary>
    /// Ticks every Interval on the thread of the dispatcher it was made on, while started.
    /// </summary>
    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher;
        private Timer timer;

        public DispatcherTimer()
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        public DispatcherTimer(TimeSpan interval, DispatcherPriority priority, EventHandler callback, Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            this.Interval = interval;
            this.Tick += callback;
            this.Start();
        }

        public event EventHandler Tick;

        public TimeSpan Interval { get; set; }

        public bool IsEnabled
        {
            get => this.timer != null;
            set
            {
                if (value)
                    this.Start();
                else
                    this.Stop();
            }
        }

        public void Start()
        {
            if (this.timer == null)
            {
                this.timer = new Timer(state => this.dispatcher.Queue(() => { if (this.timer != null) this.Tick?.Invoke(this, EventArgs.Empty); }), null, this.Interval, this.Interval);
            }
        }

        public void Stop()
        {
            this.timer?.Dispose();
            this.timer = null;
        }
    }

    public abstract class DispatcherObject
    {
        protected DispatcherObject()
        {
            this.Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher { get; }
    }
}
