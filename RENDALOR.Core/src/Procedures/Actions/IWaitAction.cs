namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Action that pauses its procedure; it always ends a sequence of blended actions.
    /// </summary>
    public interface IWaitAction : IBlockingAction
    {
    }
}
