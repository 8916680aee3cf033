using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Helpers
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Lets a task run on without awaiting it. A fault is written to the trace, not thrown.
        /// </summary>
        public static async void FireAndForget(Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
            }
        }

        /// <summary>
        /// Waits for an asynchronous call from synchronous code. The call runs on the thread pool,
        /// so a caller's synchronization context cannot deadlock it.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> function) => Task.Run(function).GetAwaiter().GetResult();

        public static void RunSync(Func<Task> function) => Task.Run(function).GetAwaiter().GetResult();

        /// <summary>
        /// A task that completes when the token is cancelled.
        /// </summary>
        public static Task WhenCanceled(this CancellationToken cancel)
        {
            var completion = new TaskCompletionSource<bool>();
            cancel.Register(() => completion.TrySetResult(true));
            return completion.Task;
        }

        /// <summary>
        /// Runs the action on the context and waits for it; without a context, or on the context's own thread, it
        /// runs at once.
        /// </summary>
        public static void Invoke(SynchronizationContext context, Action action)
        {
            if (context == null || context == SynchronizationContext.Current)
                action();
            else
                context.Send(_ => action(), null);
        }

        /// <summary>
        /// Queues the action on the context and returns at once; without a context it runs on the thread pool.
        /// </summary>
        public static void BeginInvoke(SynchronizationContext context, Action action)
        {
            if (context == null)
                Task.Run(action);
            else
                context.Post(_ => action(), null);
        }

        /// <summary>
        /// An action run once after a delay, on the context it was deferred from; deferring it again before it
        /// runs restarts the delay.
        /// </summary>
        public sealed class DeferredAction : IDisposable
        {
            private readonly Func<Task> _action;
            private CancellationTokenSource _pending;

            private DeferredAction(Func<Task> action)
            {
                _action = action;
            }

            public static DeferredAction Create(Action action) => new DeferredAction(() => { action(); return Task.CompletedTask; });

            public static DeferredAction Create(Func<Task> action) => new DeferredAction(action);

            public void Defer(TimeSpan delay)
            {
                var pending = new CancellationTokenSource();
                Interlocked.Exchange(ref _pending, pending)?.Cancel();
                var context = SynchronizationContext.Current;
                Task.Delay(delay, pending.Token).ContinueWith(t =>
                {
                    if (t.IsCanceled) return;
                    if (context != null) context.Post(_ => FireAndForget(_action()), null);
                    else FireAndForget(_action());
                }, TaskScheduler.Default);
            }

            public void Dispose() => Interlocked.Exchange(ref _pending, null)?.Cancel();
        }
    }
}
