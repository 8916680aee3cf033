/*
 * Executed-action view-model that also keeps its action as IKnownDurationAction for subclasses;
 * the base receives it cast to Action.
 */
using RENDALOR.Procedures.Actions;


namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    public class VM_KnownDurationAction : VM_ExecutedAction
    {
        public VM_KnownDurationAction(int index, int level, IKnownDurationAction action)
          : base(index, level, (Action) action)
        {
            KnownDurationAction = action;
        }


        protected IKnownDurationAction KnownDurationAction { get; }
    } // VM_KnownDurationAction
} // RENDALOR.UI.WPF.ViewModels.Simulation
