namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    using RENDALOR.Procedures;
    using RENDALOR.Procedures.Actions;

    /// <summary>
    /// View model for an item of a <see cref="VM_Action" /> or <see cref="ProxyRootAction" /> type executed by RENDALOR as
    /// part of the <see cref="Procedure" />.
    /// Represents a <see cref="ActionSet" /> that has <see cref="ActionSet.Locked"/> = true.
    /// </summary>
    public class VM_ExecutedLockedActionSet : VM_ExecutedActionSetBase
    {
        /// <summary>
        ///     Creates a new instance of this class.
        /// </summary>
        /// <param name="index">Index of this <see cref="VM_ExecutedAction" />.</param>
        /// <param name="level">Nesting level of this <see cref="VM_ExecutedAction" />.</param>
        /// <param name="procedure">Procedure containing this <see cref="VM_ExecutedAction" />.</param>
        /// <param name="set">Action set this <see cref="VM_ExecutedAction" /> is for.</param>
        public VM_ExecutedLockedActionSet(int index, int level, Procedure procedure, ActionSet set)
            : base(index, level, procedure, set)
        {
        }
    }
}
