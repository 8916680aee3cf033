// Stand-in for WPF's dispatcher: one per thread. Work sent from another thread runs through the synchronization
// context that was current where the dispatcher was made (a Windows Forms loop, say), else on the caller's thread;
// work queued with BeginInvoke runs there later, or on the thread pool.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static readonly Dictionary<Thread, Dispatcher> _dispatchers = new Dictionary<Thread, Dispatcher>();
        private readonly SynchronizationContext _context;

        private Dispatcher(Thread thread)
        {
            Thread = thread;
            _context = thread == Thread.CurrentThread ? SynchronizationContext.Current : null;
        }

        public Thread Thread { get; }

        public static Dispatcher CurrentDispatcher
        {
            get
            {
                lock (_dispatchers)
                {
                    if (!_dispatchers.TryGetValue(Thread.CurrentThread, out var dispatcher))
                        _dispatchers[Thread.CurrentThread] = dispatcher = new Dispatcher(Thread.CurrentThread);
                    return dispatcher;
                }
            }
        }

        public static Dispatcher FromThread(Thread thread)
        {
            lock (_dispatchers)
                return _dispatchers.TryGetValue(thread, out var dispatcher) ? dispatcher : null;
        }

        public bool CheckAccess() => Thread == Thread.CurrentThread;
        public void VerifyAccess() { }

        private object Send(Delegate method, object[] args)
        {
            if (CheckAccess() || _context == null) return method.DynamicInvoke(args);
            object result = null;
            Exception error = null;
            _context.Send(_ => { try { result = method.DynamicInvoke(args); } catch (Exception e) { error = e; } }, null);
            if (error != null) throw error;
            return result;
        }

        public void Invoke(Action callback) => Send(callback, null);
        public void Invoke(Action callback, DispatcherPriority priority) => Send(callback, null);
        public TResult Invoke<TResult>(Func<TResult> callback) => (TResult)Send(callback, null);
        public TResult Invoke<TResult>(Func<TResult> callback, DispatcherPriority priority) => (TResult)Send(callback, null);
        public object Invoke(Delegate method, params object[] args) => Send(method, args);
        public object Invoke(Delegate method, TimeSpan timeout, params object[] args) => Send(method, args);
        public object Invoke(Delegate method, TimeSpan timeout, DispatcherPriority priority, params object[] args) => Send(method, args);
        public object Invoke(Delegate method, DispatcherPriority priority, params object[] args) => Send(method, args);
        public object Invoke(DispatcherPriority priority, Delegate method) => Send(method, null);

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args) => Post(method, args);
        public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args) => Post(method, args);
        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method) => Post(method, null);

        private DispatcherOperation Post(Delegate method, object[] args)
        {
            var done = new TaskCompletionSource<object>();
            void Run(object _) { try { done.SetResult(method.DynamicInvoke(args)); } catch (Exception e) { done.SetException(e); } }
            if (_context != null) _context.Post(Run, null);
            else ThreadPool.QueueUserWorkItem(Run);
            return new DispatcherOperation(done.Task);
        }

        public void BeginInvokeShutdown(DispatcherPriority priority) { }
        public void InvokeShutdown() { }
        public static void Run() { }
    }

    public sealed class DispatcherOperation
    {
        internal DispatcherOperation(Task<object> task) { Task = task; }
        public Task Task { get; }
        public object Result => ((Task<object>)Task).Result;
        public DispatcherOperationStatus Wait() { Task.Wait(); return DispatcherOperationStatus.Completed; }
    }

    public enum DispatcherOperationStatus { Pending, Aborted, Completed, Executing }

    public abstract class DispatcherObject
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        public Dispatcher Dispatcher => _dispatcher;
        public bool CheckAccess() => _dispatcher.CheckAccess();
        public void VerifyAccess() { }
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher _dispatcher;
        public DispatcherSynchronizationContext() : this(Dispatcher.CurrentDispatcher) { }
        public DispatcherSynchronizationContext(Dispatcher dispatcher) { _dispatcher = dispatcher; }
        public override void Send(SendOrPostCallback d, object state) => _dispatcher.Invoke(d, state);
        public override void Post(SendOrPostCallback d, object state) => _dispatcher.BeginInvoke(d, state);
        public override SynchronizationContext CreateCopy() => new DispatcherSynchronizationContext(_dispatcher);
    }

    public class DispatcherTimer
    {
        private Timer _timer;
        public DispatcherTimer() { }
        public DispatcherTimer(DispatcherPriority priority) { }
        public DispatcherTimer(TimeSpan interval, DispatcherPriority priority, EventHandler callback, Dispatcher dispatcher)
        {
            Interval = interval;
            Tick += callback;
        }
        public TimeSpan Interval { get; set; }
        public bool IsEnabled => _timer != null;
        public event EventHandler Tick;
        public void Start() => _timer = _timer ?? new Timer(_ => Tick?.Invoke(this, EventArgs.Empty), null, Interval, Interval);
        public void Stop() { _timer?.Dispose(); _timer = null; }
    }
}
