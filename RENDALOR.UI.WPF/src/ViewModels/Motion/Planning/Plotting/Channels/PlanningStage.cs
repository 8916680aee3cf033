namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels
{
    /// <summary>
    /// Which data a plot channel shows: simulated by the planner or monitored on the controller.
    /// </summary>
    public enum PlanningStage
    {
        Simulated,
        Monitored
    }
}
