using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Workers
{
    /// <summary>
    /// A class to run Multi-Stage Workers know as <see cref="VM_WorkerStep"/>.
    /// </summary>
    public class VM_MultiStepWorkerScreen:VM_ScreenBase
    {
        ObservableCollection<VM_WorkerStep> steps = new ObservableCollection<VM_WorkerStep>();
        /// <summary>
        /// Gets the steps.
        /// </summary>
        /// <value>The steps.</value>
        public ObservableCollection<VM_WorkerStep> Steps { get => steps;
            protected set {
                if(!Equals(steps, value))
                {
                    steps = value;
                    OnPropertyChanged(nameof(Steps));
                }
            }
        }

        WorkerState state;
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public WorkerState State { get => state;
            set {
                if(state != value)
                {
                    state = value;
                    OnPropertyChanged(nameof(State));
                }
            }
        }

        string message;
        /// <summary>
        /// Gets a localized message to be presented for the current status of this wizard page.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get => message;
            set {
                if(!string.Equals(message, value))
                {
                    message = value;
                    OnPropertyChanged(nameof(Message));
                }
            }
        }

        Alert alert;
        /// <summary>
        /// Gets or sets the alert.
        /// </summary>
        /// <value>The alert.</value>
        public Alert Alert { get => alert;
            set {
                if(!Equals(alert, value))
                {
                    alert = value;
                    OnPropertyChanged(nameof(Alert));
                }
            }
        }



        /// <summary>
        /// Executes all the steps.
        /// </summary>
        /// <param name="cancel">If true, step execution is halted.</param>
        /// <param name="canContinuePredicate">A predicate that tests if the workers can continue execution.</param>
        /// <returns>Task.</returns>
        public virtual async Task<bool> ExecuteAllSteps(CancellationToken cancel, Func<VM_WorkerStep, bool> canContinuePredicate)
        {
            State = WorkerState.InProgress;
            try
            {
                var canContinue = true;
                // Steps run strictly one after another. Changing the collection while this loop
                // runs makes the enumeration throw.
                foreach (var step in Steps)
                {
                    // Cancellation is checked before each step, so a running step finishes before
                    // the exception leaves this method.
                    cancel.ThrowIfCancellationRequested();
                    var res = step.IsAsync ? await step.ExecuteAsync(cancel): step.Execute();
                    // A failed step or rejected predicate stops the loop; later steps
                    // do not run. The predicate is skipped when the step itself returned false. For
                    // results true, false, true, the first two run and the method returns false.
                    canContinue &= res && canContinuePredicate(step);
                    if (!canContinue)
                        break;
                }
                // With no steps this returns true.
                return canContinue;

            }
            finally
            {
                // Runs on success, cancellation or exception, so State never stays InProgress.
                State = WorkerState.Complete;
            }
        }

    }
}
