namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using RENDALOR.Procedures;
    using RENDALOR.Procedures.Actions;

    /// <summary>
    ///     View model for an item of a <see cref="VM_Action" /> or <see cref="ProxyRootAction" /> type executed by RENDALOR as
    ///     part of the <see cref="Procedure" />.
    ///     Represents the recursive structure of a <see cref="ActionSet" />.
    /// </summary>
    public abstract class VM_ExecutedActionSetBase : VM_ExecutedAction
    {
        /// <summary>
        ///     Creates a new instance of this class.
        /// </summary>
        /// <param name="index">Index of this <see cref="VM_ExecutedAction" />.</param>
        /// <param name="level">Nesting level of this <see cref="VM_ExecutedAction" />.</param>
        /// <param name="procedure">Procedure containing this <see cref="VM_ExecutedAction" />.</param>
        /// <param name="set">Action set this <see cref="VM_ExecutedAction" /> is for.</param>
        public VM_ExecutedActionSetBase(int index, int level, Procedure procedure, ActionSet set)
            : base(index, level, set)
        {
            Set = set;
            // Root status comes from comparing with the procedure root, not from the nesting
            // level.
            IsRoot = procedure.Root.Equals(Set);
            // The first child is numbered one after this item, and each later child adds the
            // number of children already added.
            index++;
            var actions = new ObservableCollection<VM_ExecutedAction>();
            // The children come from the simulation graph structure of this set. Each child is one
            // level deeper than this set.
            foreach (var action in procedure.SimulationGraph.Structure[set])
            {
                // This check comes before the ActionSet check, so an action that is both becomes a
                // known-duration item.
                if (action is IKnownDurationAction knownAction)
                {
                    VM_ExecutedAction item = new VM_KnownDurationAction(index + actions.Count, NestingLevel + 1, knownAction);
                    actions.Add(item);
                    continue;
                }

                if (action is ActionSet subSet)
                {
                    // The cast gives both branches of the conditional a common type.
                    var subActionSet = !subSet.Locked
                        ? new VM_ExecutedActionSet(index + actions.Count, NestingLevel + 1, procedure, subSet)
                        : new VM_ExecutedLockedActionSet(index + actions.Count, NestingLevel + 1, procedure, subSet)
                            as VM_ExecutedActionSetBase;
                    actions.Add(subActionSet);
                    // Unlocked sets appear expanded, so later siblings are pushed back by the
                    // number of items shown within the subset. Locked sets show as one item and do not push.
                    // For example, with parent index 0, a first child unlocked set with 3 actions
                    // gets 1, and the next sibling gets 1 + 1 + 3 = 5.
                    if (!subSet.Locked)
                    {
                        // add count of sub actions so item ids remain correct
                        index += CountShownDescendants(subActionSet);
                    }

                    continue;
                }

                VM_ExecutedAction normalItem = new VM_ExecutedAction(index + actions.Count, NestingLevel + 1, action);
                actions.Add(normalItem);
            }

            Actions = actions;
        }

        private ActionSet Set { get; }

        private static int CountShownDescendants(VM_ExecutedActionSetBase set)
            => set.Actions.Sum(a => 1 + (a is VM_ExecutedActionSetBase s && !s.Set.Locked ? CountShownDescendants(s) : 0));
        
        /// <summary>
        /// Gets a collection of <see cref="VM_ExecutedAction"/> items in the <see cref="ActionSet"/>.
        /// </summary>
        public ObservableCollection<VM_ExecutedAction> Actions { get; }

        /// <summary>
        /// Indicates that this item can be expanded in the UI.
        /// </summary>
        public override bool CanExpand => !Set.Locked && Actions.Count > 0;

        /// <summary>
        ///     Indicates the root action of the procedure.
        /// </summary>
        public bool IsRoot { get; }

        /// <summary>
        ///     Indicates if execution of any of the <see cref="Actions" /> is in progress.
        /// </summary>
        public override bool IsExecuting
            => Actions.Any(a => a.IsExecuting);

        /// <summary>
        /// Indicates whether execution of the <see cref="ActionSet"/> is complete.
        /// </summary>
        public override bool IsExecutionComplete
            => Set.IsExecutionComplete;
    }
}
