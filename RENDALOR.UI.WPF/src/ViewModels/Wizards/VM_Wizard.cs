/*
 * Runs an ordered list of steps and keeps one of them selected. Selecting a step cancels the
 * previous one, executes the new one and subscribes to its Completed event, which advances
 * SelectedIndex to the next step. Start selects the first step. Reset resets every step and by
 * default starts again. Dispose drops the subscription on the current step.
 */
using RENDALOR.UI.ViewModels;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.UI.WPF.ViewModels.Wizards
{
    [DataContract]
    public class VM_Wizard : VM_Base, IDisposable
    {
        [DataMember]
        public ObservableCollection<VM_WizardStep> Steps { get; } = new ObservableCollection<VM_WizardStep>();

        private int _selectedIndex = -1;

        public VM_Wizard()
        {

        }

        /// <summary>
        /// An empty Steps list also yields true.
        /// </summary>
        public bool IsComplete => Steps?.All(s => s.IsComplete) == true;

        public virtual int SelectedIndex
        {
            get { return _selectedIndex; }
            // Out-of-range values are ignored; with 3 steps, finishing the last one tries index 3,
            // so index 2 and the last step stay selected.
            set { if (value > -1 && Steps.Count > value) { _selectedIndex = value; OnPropertyChanged(); SelectedStep = Steps[_selectedIndex]; } }
        }

        private VM_WizardStep _selectedStep;
        public VM_WizardStep SelectedStep
        {
            get { return _selectedStep; }
            set
            {
                if (!Equals(_selectedStep, value))
                {
                    // un-initialize the current step
                    _selectedStep?.ToggleExecution(false);
                    if (_selectedStep != null) _selectedStep.Completed -= OnCompletedStep;

                    _selectedStep = value;
                    // Keeps the index in step when a step is assigned directly; a step not in
                    // Steps gives -1.
                    _selectedIndex = Steps.IndexOf(value);
                    OnPropertyChanged();

                    // subscribe to completion and initialize the selected step
                    _selectedStep.Completed += OnCompletedStep;
                    _selectedStep.ToggleExecution(true);
                }
            }
        }

        public virtual void Start()
        {
            SelectedIndex = 0;
        }

        public virtual void Reset(bool restart = true)
        {
            if (Steps != null)
                foreach (var step in Steps)
                    step.Reset();

            if (restart)
                Start();
        }

        private void OnCompletedStep(object sender, EventArgs e)
        {
            SelectedIndex++;
            // IsComplete has no setter, so its change is announced here after each step finishes.
            OnPropertyChanged(nameof(IsComplete));
        }

        public void Dispose()
        {
            if (_selectedStep != null) _selectedStep.Completed -= OnCompletedStep;
        }
    }
}
