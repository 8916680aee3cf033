/*
 * A tracker result whose Value holds an Alert at the tracked time.
 */
using RENDALOR.Alerts;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions
{
    public class VM_TimedAlert
            : TimeTrackerHitResultBase<Alert>
    {
    }
}
