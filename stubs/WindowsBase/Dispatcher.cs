// Stand-in for WPF's dispatcher (WindowsBase), not Microsoft's code: one queue of work per thread,
// only the members the product calls. Run() works the calling thread's queue; Invoke(Action) from
// another thread queues the action there and waits for it, from the owning thread it runs at once.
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

        internal static Dispatcher CurrentDispatcher => current ?? (current = new Dispatcher());

        public static void Run()
        {
            foreach (Action action in CurrentDispatcher.queue.GetConsumingEnumerable())
            {
                action();
            }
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

    public abstract class DispatcherObject
    {
        protected DispatcherObject()
        {
            this.Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher { get; }
    }
}
