using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Events;
using RENDALOR.Runtime;
using RENDALOR.Simulation;
using RENDALOR.Units.Time;

namespace RENDALOR.Timing
{
	/// <summary>Provides an interval-driven real-time estimator to measure timing in a spin-loop.</summary>
	public class Clock : Trigger, IDisposable
	{
		private long _step;
		private int _ticks;
		private long _start;
		private long _lastTick;
		private CancellationToken _cancellationToken;
		private bool _run;
		private Task _timerThread;
		/// <summary> Initializes a new instance of the <see cref="Clock" /> class with the default step. </summary>
		public Clock()
			: this(DefaultSettings.Get<SimulationSettings>(false)?.TimeStep/*If the simulation settings are available, the step is adopted from these*/ ?? (s)(ms)30d) { }

		/// <summary> Part of the prototype pattern, not intended to be accessed by user </summary>
		protected Clock(Clock clonee) : this(clonee.Step) { }

		/// <summary> Initializes a new instance of the <see cref="Clock" /> class with the selected walk interval. </summary>
		/// <param name="step">The walk interval.</param>
		public Clock(s step) : this((long)((Microseconds)step).Value) { }
		/// <summary>
		/// The step is held in microseconds; Step converts to and from seconds.
		/// </summary>
		private Clock(long step) { Interval = step; }
		internal enum WaitMethod
		{
			Sleep,
			WaitHandle,
			Spin,
		}
		internal WaitMethod Method { get; set; } = WaitMethod.Spin;

		#region Timing properties

		/// <summary>
		/// Returns simulation time, i.e. the duration since the clock was started.
		/// </summary>
		/// <value>
		/// The time passed since the clock was started.
		/// </value>
		public s Time => (s)(Microseconds)(_lastTick - _start);

		private CancellationTokenSource _cancellationSource = new CancellationTokenSource();
		/// <summary>
		/// Interlocked keeps the 64-bit step from tearing between the caller and the timer task.
		/// </summary>
		private long Interval { get => Interlocked.Read(ref _step); set => Interlocked.Exchange(ref _step, value); }
		/// <summary>
		/// Gets or sets the interval at which the clock steps.
		/// </summary>
		/// <value>
		/// The time stepsize set at which the clock runs, or, if it is not running, the time stepsize that will be assigned to the next run.
		/// </value>
		public s Step
		{
			get => (s)(Microseconds)Interval;
			set => Interval = (long)((Microseconds)value).Value;
		}

		/// <summary>
		/// Gets or sets the running state of the provided clock.
		/// </summary>
		/// <value>
		///   <c>true</c> if the clock is running; otherwise, <c>false</c>.
		///   <para>Setting this property to <c>true</c> is the same as <c>Start()</c>.</para>
		///   <para>Setting this property to <c>false</c> is the same as <c>Stop()</c>.</para>
		/// </value>
		public bool IsRunning
		{
			get => _timerThread != null &&
				   (_timerThread.Status == TaskStatus.Running ||
					_timerThread.Status == TaskStatus.WaitingToRun);
			set
			{
				// ReSharper disable once MergeConditionalExpression
				if (value == true) Start();
				else Stop();
			}
		}
		#endregion

		#region Timer functions

		/// <summary>
		/// Starts the current clock.
		/// </summary>
		public void Start()
		{
			// The start time is taken before the IsRunning check, so calling Start on a running
			// clock moves the start and changes Time mid-run.
			_start = Session.Current.Timer.ElapsedMicroseconds;
			_lastTick = _start;
			_run = true;
			//Prepare for (re-)start of the clock 
			if (IsRunning && !_cancellationToken.IsCancellationRequested) return; //Nothing happens (this should never be encountered)
			//A stopped run that is still finishing is awaited before the clock starts again
			if (IsRunning)
			{
				try { _timerThread.Wait(); }
				catch (AggregateException) { }
			}
			//A clock whose step is <= 0 can't tick
			if (Interval <= 0) return;
			_cancellationSource = new CancellationTokenSource();
			_cancellationToken = _cancellationSource.Token;//Set the cancellation token (used to cancel the clock)

			// --- Start the actual clock ---
			_timerThread = Task.Factory.StartNew(TimerEntry, _cancellationToken, TaskCreationOptions.LongRunning, TaskScheduler.Default);

			//Local methods of Start()
			void TimerEntry()
			{
				// The field is passed by reference so Run reads the current step with an atomic
				// read.
				Run(ref _step);                                                                 //Start the (long-running) task thread
				// The source is disposed only after Run returns, so Stop must not cancel it after
				// this point.
				_cancellationSource.Dispose();																								//Dispose the cancellationSource after the timer-task has cancelled
			}
		}

		/// <summary>
		/// Requests the clock to stop.
		/// </summary>
		/// <returns>
		/// <c>true</c> if a running clock was asked to stop; otherwise, <c>false</c>.
		/// </returns>
		public bool Stop()
		{
			if (IsRunning)
			{
				// _run is cleared together with the cancel, so a second Stop returns false.
				if (!_cancellationToken.IsCancellationRequested && _run)
				{
					_cancellationSource.Cancel();
					_run = false;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Stops the clock and waits until its running the timer thread has finished. 
		/// Waits until the current timer tick has finished before it breaks off.
		/// </summary>
		/// <param name="timeout">The timeout in which the clock needs to be stopped.</param>
		public void StopAndWait(int timeout = -1)
		{
			if (Stop()) AwaitCompletion(timeout);
		}

		/// <summary>
		/// Only waits for the timerThread to complete, doesn't actively stop the clock from running, meaning that you should know what you're doing.
		/// </summary>
		/// <returns> Returns it the timerThread was stopped correctly </returns>
		public bool AwaitCompletion(int timeout = -1)
		{
			if (!IsRunning) return true;
			// ReSharper disable once InconsistentNaming
			int _timeout = timeout > 0 ? timeout /*assign user input*/ : Timeout.Infinite;/*Wait indefinitely*/
			return _timerThread.Wait(_timeout);
		}

		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
		{
			_ticks = 0;
			// The start time is left alone, so Time after Reset alone is measured from zero minus
			// the start.
			_lastTick = 0;
		}

		/// <summary>
		/// Restarts (and resets) this instance.
		/// </summary>
		public void Restart()
		{
			Reset();
			Start();
		}
		/// <summary>Runs the specified time variable containing the interval step used to run the clock.</summary>
		/// <param name="timerIntervalInMicroSec">Reference to the interval.</param>
		private void Run(ref long timerIntervalInMicroSec)
		{
			// The step is read once per run, so changing Step while running takes effect only on
			// the next Start. Example: a 30 ms step is 30000 µs, giving interval 30 ms for the
			// non-spin waits.
			long step = Interlocked.Read(ref timerIntervalInMicroSec);
			int interval = Convert.ToInt32(step / 1000L);
			bool firstTick = true;

			while (_run && !_cancellationToken.IsCancellationRequested)
			{
				var current = _lastTick;
				// The target is measured from the last reported tick, not from the start, so
				// lateness is never caught up and drift adds up over ticks.
				long nextTick = current + step;
				long previousTick = _lastTick;
				// For WaitHandle the wait is a tenth of the step in milliseconds, so a 30 ms step
				// waits 3 ms per pass. Steps under 10 ms give 0, which makes the wait a poll.
				int spinInterval = Method == WaitMethod.Spin ? 0 : Convert.ToInt32(Math.Floor(interval / 10d));
				var sw = new SpinWait();//Spinning is done to active-wait for the desired timer interval to elapse (which may be as small as microseconds).
				// The first tick fires at once, without waiting, so a started clock reports tick 1
				// at its start time.
				if (!firstTick)
				{
					while (current < nextTick)
					{
						if (Method == WaitMethod.Spin)
						{
							sw.SpinOnce();
							// The spin count is reset before SpinWait moves on to yielding and
							// sleeping, which keeps the wait a busy spin with microsecond
							// resolution.
							if (sw.Count > 10)
							{
								sw.Reset();
							}
						}
						else if (Method == WaitMethod.WaitHandle)
						{
							// Waiting on the token's handle lets Stop end the wait early instead
							// of finishing the full slice.
							_cancellationToken.WaitHandle.WaitOne(spinInterval);
						}
						else if (Method == WaitMethod.Sleep)
						{
							System.Threading.Thread.Sleep(0);
						}
						current = Session.Current.Timer.ElapsedMicroseconds;
					}
				}

				_lastTick = current;
				_ticks++;
				var arguments =
					new RENDALOR_ClockEventArguments(
						_ticks,
						this.Time,
						(s)(Microseconds)current,
						(s)(Microseconds)(current - (previousTick + step)),
						(s)(Microseconds)(current - previousTick),
						(s)(Microseconds)step
					);
				OnTriggered(this, arguments);
				firstTick = false;
			}

			// A cancelled run returns normally, so the task ends as completed and the throw below
			// is never reached from here.
			if (_cancellationToken.IsCancellationRequested) return;
			_cancellationToken.ThrowIfCancellationRequested();
		}

		public Clock Clone()
		{
			return new Clock(this);
		}
		#endregion

		#region Dispose
		protected bool IsBeingDisposed;

		/// <inheritdoc />
		public void Dispose()
		{
			if (IsBeingDisposed) return;
			IsBeingDisposed = true;
			Dispose(true);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposeManagedResources"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposeManagedResources)
		{
			if (!disposeManagedResources) return;
			Stop();
		}
		#endregion
	}

	internal class RENDALOR_ClockEventArguments : Arguments
	{
		internal RENDALOR_ClockEventArguments(int ticks, s clockTime, s sessionTime, s shift,
			s duration, s theoreticalDuration)
		{
			Ticks = ticks;
			ClockTime = clockTime;
			SessionTime = sessionTime;
			Shift = shift;
			Duration = duration;
			TheoreticalDuration = theoreticalDuration;
		}

		internal int Ticks { get; }

		internal s ClockTime { get; }
		internal s SessionTime { get; }
		internal s Shift { get; }
		internal s Duration { get; }
		internal s TheoreticalDuration { get; }
	}

	internal class RENDALOR_Stopwatch : Stopwatch, IDisposable
	{
		private readonly double _microSecPerTick = 1000000d / Frequency;
		private bool _disposedValue;
		internal RENDALOR_Stopwatch()
		{
			// Microsecond timing depends on the high-resolution counter, so construction fails
			// without it.
			if (!IsHighResolution)
				throw new Exception(
					"On this system the high-resolution performance counter is not available");
		}

		/// <summary>
		/// Stopwatch ticks are converted by the counter frequency. Example: at 10 MHz one tick is
		/// 0.1 µs, so 25 ticks give 2 µs.
		/// </summary>
		internal long ElapsedMicroseconds => (long)(ElapsedTicks * _microSecPerTick);

		protected virtual void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				Stop();

				_disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
	}
}
