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
    }
}
