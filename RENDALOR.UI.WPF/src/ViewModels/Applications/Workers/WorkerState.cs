namespace RENDALOR.UI.WPF.ViewModels.Applications.Workers
{
    /// <summary>
    /// The progress of a worker or of one of its steps.
    /// </summary>
    public enum WorkerState
    {
        Waiting,
        InProgress,
        Complete,
        Failed
    }
}
