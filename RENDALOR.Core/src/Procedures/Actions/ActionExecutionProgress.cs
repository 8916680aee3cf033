using RENDALOR.Tasks;
using RENDALOR.Units.Time;

namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Progress of the execution of an action of known duration: the window is the duration in
    /// seconds and the value the time executed so far.
    /// </summary>
    public class ActionExecutionProgress : NormalizedProgress
    {
        public ActionExecutionProgress(Identifier identity, double duration, double executedTime = 0d)
            : base(identity, duration, executedTime)
        {
        }

        /// <summary>
        /// Reports the time executed since the start of the action.
        /// </summary>
        public void ReportExecutionProgress(Seconds executionTime)
        {
            // The base class adds increments, so only the difference to the current value is
            // reported.
            Report(executionTime.Value - Value);
        }
    }
}
