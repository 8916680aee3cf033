/*
 * Wraps an action set for the simulation view and always reports itself as not executing.
 */
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;

namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    public class VM_ExecutedActionSet : VM_ExecutedActionSetBase
    {
        public VM_ExecutedActionSet(int index, int level, Procedure procedure, ActionSet set) : base(index, level, procedure, set) { }

        public override bool IsExecuting => false;
    }
}
