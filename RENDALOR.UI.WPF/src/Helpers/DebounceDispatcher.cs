/*
 * Delays an action until an interval passes with no newer Debounce call on the same instance. Each
 * call stops and drops the pending timer, then starts a fresh one on the given dispatcher, or on
 * the calling thread's dispatcher if none is given. When the timer ticks, the action runs once
 * with param, followed by the optional callback.
 */
using System;
using System.Windows.Threading;

namespace RENDALOR.UI.WPF.Helpers;

/// <summary>
/// <para>
/// A dispatcher delegate to rate-limit requests.
/// </para>
/// </summary>
public class DebounceDispatcher
{
    #region Fields

    private DispatcherTimer timer;

    #endregion

    #region Instance Methods

    public void Debounce(TimeSpan interval,
                         Action<object> action,
                         object param = null,
                         Dispatcher dispatcher = null,
                         Action callback = null)
    {
        timer?.Stop();
        timer = null;

        dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
        timer = new DispatcherTimer(interval,
                                    DispatcherPriority.Normal,
                                    (s, e) =>
                                    {
                                        // This reads the shared field, not the timer that raised
                                        // the tick; a null field means there is no pending work
                                        // left to run.
                                        if (timer == null)
                                        {
                                            return;
                                        }

                                        // The field is cleared before the action runs, so a
                                        // Debounce call made from inside the action schedules a
                                        // fresh run and is not discarded.
                                        timer?.Stop();
                                        timer = null;
                                        action.Invoke(param);
                                        callback?.Invoke();
                                    }, dispatcher);
        timer.Start();
    }

    #endregion
}
