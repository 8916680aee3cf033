namespace RENDALOR.Procedures.Actions
{
    /// <summary>
    /// Action whose execution changes the assembly of a mechanism; it always ends a sequence of
    /// blended actions and is solved on its own.
    /// </summary>
    public interface IMechanismModifyingAction : IAction
    {
    }
}
