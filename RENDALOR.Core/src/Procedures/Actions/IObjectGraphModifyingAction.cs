namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Action whose execution connects or disconnects objects in the object graph; it always ends
    /// a sequence of blended actions and is solved on its own.
    /// </summary>
    public interface IObjectGraphModifyingAction : IAction
    {
    }
}
