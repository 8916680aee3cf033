/*
 * Base for panels that show a filtered view of an executed procedure's actions. A
 * CollectionViewSource wraps the procedure's Actions, and the view's filter calls the subclass's
 * FilterAction. Refresh re-applies that filter and re-announces HasItems. Selecting an action
 * moves the current item of the procedure's past or future actions view. Errors in both steps are
 * passed to GUI.Notify with the dashboard's UI sync context.
 */
using System;
using System.ComponentModel;
using System.Windows.Data;
using RENDALOR.UI.ViewModels;
using GUI = RENDALOR.UI.WPF.Runtime.UIClient;


namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
    public abstract class VM_ExecutedProcedureUtilityBase : VM_Base
    {
        private CollectionViewSource _actionsViewSource;
        private VM_ExecutedAction _selectedAction;


        protected VM_ExecutedProcedureUtilityBase(VM_ExecutedProcedure procedure)
        {
            Procedure          = procedure;
            _actionsViewSource = new CollectionViewSource() { Source = Procedure.Actions };
            // Items that are not VM_ExecutedAction reach FilterAction as null.
            ActionsView.Filter = o => FilterAction(o as VM_ExecutedAction);
        }


        public VM_ExecutedProcedure Procedure       { get; }
        public ICollectionView      ActionsView     => _actionsViewSource?.View;
        /// <summary>
        /// Counts only items that pass the filter; with no view, null &gt; 0 gives false.
        /// </summary>
        public bool                 HasItems        => ((CollectionView) ActionsView)?.Count > 0 ;
        public VM_ExecutedAction    SelectedAction
        {
            get { return _selectedAction; }
            set
            {
                // Re-setting the same action raises no notification and moves nothing.
                if (!Equals(_selectedAction, value))
                {
                    _selectedAction = value;
                    OnPropertyChanged(nameof(SelectedAction));
                    OnSelectedActionChanged();
                }
            }
        }

        protected abstract bool FilterAction(VM_ExecutedAction action);
        
        protected virtual void Refresh()
        {
            try
            {
                ActionsView.Refresh();
                // HasItems is computed, so its change must be raised by hand after the view
                // refreshes.
                OnPropertyChanged(nameof(HasItems));
            }
            catch (Exception e)
            {
                GUI.Notify(e, null, null, true, Procedure.SimulationDashboard.UISyncContext);
            }
        }
        protected virtual void OnSelectedActionChanged()
        {
            if (SelectedAction == null)
                return;

            try
            {
                // With no current action, every action counts as at or after position 0.
                var currentIndex = Procedure.CurrentAction?.Index ?? 0;

                // Future view positions are relative to the current action: current 3 and selected
                // 5 give position 1.
                if (currentIndex <= SelectedAction.Index)
                { Procedure.FutureActionsView.MoveCurrentToPosition(SelectedAction.Index - currentIndex - 1); }

                // Past view positions follow the action index: selected 2 gives position 1.
                if (currentIndex >  SelectedAction.Index)
                { Procedure.PastActionsView.MoveCurrentToPosition(SelectedAction.Index - 1); }
            }
            catch (Exception e)
            {
                GUI.Notify(e, null, null, true, Procedure.SimulationDashboard.UISyncContext);
            }
        }
    } // VM_ExecutedProcedureUtilityBase
} // RENDALOR.UI.WPF.ViewModels.Simulation
