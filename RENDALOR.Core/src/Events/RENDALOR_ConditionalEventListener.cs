/*
 * Attaches a handler to a trigger so that it runs only while a logic condition holds.
 */
using RENDALOR.Logic;

namespace RENDALOR.Events
{
    internal class RENDALOR_ConditionalEventListener : Listener
    {
        internal RENDALOR_ConditionalEventListener() { }
        internal Evaluable Evaluator { get; set; }

        internal static bool Subscribe(Trigger e, Trigger.Handler method, Evaluable evaluable)
        {
            try
            {
                // The evaluable is captured here and checked on each firing, so later changes to
                // Evaluator leave existing subscriptions unchanged; when the check fails, the
                // handler is skipped and false is returned.
                e.Triggered += (@event, args) =>
                {
                    if (evaluable.Evaluate()) return method(@event, args);
                    return false;
                };
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool Subscribe(Trigger.Handler method)
        {
            return Subscribe(base.Event, method, Evaluator);
        }
    }
}
