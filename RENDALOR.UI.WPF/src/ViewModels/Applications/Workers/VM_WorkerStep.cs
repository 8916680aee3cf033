using RENDALOR.UI.ViewModels;
using Prism.Commands;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using RENDALOR.Helpers;

namespace RENDALOR.UI.WPF.ViewModels.Applications.Workers
{
  /// <summary>
  /// Defines a single task within a <see cref="VM_BaseWorker"/>.
  /// </summary>
  public class VM_WorkerStep : VM_Base
  {
    private bool _IsAsync;
    /// <summary>
    /// Steps are critical by default. Only a caller setting this to false changes that.
    /// </summary>
    private bool _IsCritical = true;
    /// <summary>
    /// A new step reports busy until a caller sets this to false. Execute and ExecuteAsync never
    /// change it.
    /// </summary>
    private bool _IsBusy = true;
    private string _ConfirmationButtonTitle = "next";
    private bool _RequiresUserConfirmation;
    private bool _CanConfirm = false;
    private bool _IsConfirmed = false;
    private WorkerState _State;
    private string _Progress;
    private string _ResultMessage;
    private Exception _Exception;
    private Func<Task> _Action;
    private Action _OnCancel;

    /// <summary>
    /// Create a new step of the specified name.
    /// </summary>
    public VM_WorkerStep(string name, string description)
    {
      Name = name;
      Description = description;

      // The command has no CanExecute predicate, so it stays enabled even while CanConfirm is
      // false.
      ConfirmCommand = new DelegateCommand(Confirm);
    }

    /// <summary>
    /// The name of this step
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// The description of this step.
    /// </summary>
    public string Description { get; }

    /// <summary>
    /// Should the <see cref="Action"/> be executed asynchronously.
    /// </summary>
    public bool IsAsync
    {
      get => _IsAsync;
      set
      {
        if (_IsAsync != value)
        {
          _IsAsync = value;
          OnPropertyChanged(nameof(IsAsync));
        }
      }
    }

    /// <summary>
    /// Is the step critical.
    /// </summary>
    public bool IsCritical
    {
      get => _IsCritical;
      set
      {
        if (_IsCritical != value)
        {
          _IsCritical = value;
          OnPropertyChanged(nameof(IsCritical));
        }
      }
    }

    /// <summary>
    /// Is the step busy.
    /// </summary>
    public bool IsBusy
    {
      get => _IsBusy;
      set
      {
        if (_IsBusy != value)
        {
          _IsBusy = value;
          OnPropertyChanged(nameof(IsBusy));
        }
      }
    }

    /// <summary>
    /// Does the step need confirming.
    /// </summary>
    public bool RequiresUserConfirmation
    {
      get => _RequiresUserConfirmation;
      set
      {
        if (_RequiresUserConfirmation != value)
        {
          _RequiresUserConfirmation = value;
          OnPropertyChanged(nameof(RequiresUserConfirmation));
          // ShowConfirmationButton is derived from this value and IsConfirmed, so its change must
          // be raised here as well.
          OnPropertyChanged(nameof(ShowConfirmationButton));
        }
      }
    }

    /// <summary>
    /// The title of button we use to confirm.
    /// </summary>
    public string ConfirmationButtonTitle
    {
      get => _ConfirmationButtonTitle;
      set
      {
        // An ordinal compare treats two nulls as equal and a null as different from any string, so
        // setting the same text again raises no change notification.
        if (0 != string.Compare(_ConfirmationButtonTitle, value, StringComparison.Ordinal))
        {
          _ConfirmationButtonTitle = value;
          OnPropertyChanged(nameof(ConfirmationButtonTitle));
        }
      }
    }

    /// <summary>
    /// The command to execute to confirm.
    /// </summary>
    public ICommand ConfirmCommand { get; }

    /// <summary>
    /// Can the step be confirmed.
    /// </summary>
    public bool CanConfirm
    {
      get => _CanConfirm;
      set
      {
        if (_CanConfirm == value)
          return;

        _CanConfirm = value;
        OnPropertyChanged(nameof(CanConfirm));
      }
    }

    /// <summary>
    /// Is the step confirmed.
    /// </summary>
    public bool IsConfirmed
    {
      get => _IsConfirmed;
      set
      {
        if (_IsConfirmed != value)
        {
          _IsConfirmed = value;

          // The confirmation button depends on this value changing, hence the second call
          OnPropertyChanged(nameof(ShowConfirmationButton));
          OnPropertyChanged(nameof(IsConfirmed));
        }
      }
    }

    /// <summary>
    /// Should the confirmation button be visible.
    /// </summary>
    public bool ShowConfirmationButton => RequiresUserConfirmation && !IsConfirmed;

    /// <summary>
    /// The state of the step.
    /// </summary>
    public WorkerState State
    {
      get => _State;
      set
      {
        if (_State != value)
        {
          _State = value;
          OnPropertyChanged(nameof(State));
        }
      }
    }

    /// <summary>
    /// Anything the step wishes to inform the user of.
    /// </summary>
    public string Progress
    {
      get => _Progress;
      set
      {
        if (0 != string.Compare(_Progress, value, StringComparison.Ordinal))
        {
          _Progress = value;
          OnPropertyChanged(nameof(Progress));
        }
      }
    }

    /// <summary>
    /// The result of this step upon completion.
    /// </summary>
    public string ResultMessage
    {
      get => _ResultMessage;
      set
      {
        if (0 != string.Compare(_ResultMessage, value, StringComparison.Ordinal))
        {
          _ResultMessage = value;
          OnPropertyChanged(nameof(ResultMessage));
        }
      }
    }

    /// <summary>
    /// Any exception that is thrown by this step.
    /// </summary>
    public Exception Exception
    {
      get => _Exception;
      set
      {
        // Delegates compare equal when they share the same target and method list, so assigning an
        // equivalent delegate raises no change notification.
        if (!object.Equals(_Exception, value))
        {
          _Exception = value;
          OnPropertyChanged(nameof(Exception));
        }
      }
    }

    /// <summary>
    /// The action to perform for this step.
    /// </summary>
    public Func<Task> Action
    {
      get => _Action;
      set
      {
        if (!object.Equals(_Action, value))
        {
          _Action = value;
          OnPropertyChanged(nameof(Action));
        }
      }
    }

    /// <summary>
    /// The action to perform if this step has been cancelled.
    /// </summary>
    public Action OnCancel
    {
      get => _OnCancel;
      set
      {
        if (!object.Equals(_OnCancel, value))
        {
          _OnCancel = value;
          OnPropertyChanged(nameof(OnCancel));
        }
      }
    }

    /// <summary>
    /// Reset the step for the first time, or before it is executed again.
    /// </summary>
    protected void Reset()
    {
      // Reset does not clear State, Progress, ResultMessage or Exception, so values from a
      // previous run stay until they are overwritten.
      IsConfirmed = false;
      CanConfirm = false;
    }

    /// <summary>
    /// Set the step as confirmed, allowing it to continue.
    /// </summary>
    public void Confirm()
    {
      IsConfirmed = true;
    }

    /// <summary>
    /// Safely invoke the <see cref="Action"/> catching all exceptions.  In the event of an exception being thrown
    /// <see cref="State"/> will be set to <see cref="WorkerState.Failed"/>, <see cref="Exception"/> will be set to the value of the exception
    /// and <see cref="ResultMessage"/> will be set to the exceptions <see cref="Exception.Message"/> value.
    /// 
    /// If any <see cref="AggregateException"/> is encountered then the <see cref="AggregateException.InnerException"/> will be populated
    /// rather than the <see cref="AggregateException"/> instance.
    /// 
    /// If the user is required to confirm <see cref="RequiresUserConfirmation"/> then they may do so via the <see cref="Confirm"/> method. Once this has been confirmed
    /// <see cref="State"/> will be set as <see cref="WorkerState.Complete"/>.  This is done so that while the confirmation "message" is shown, UI elements do not have
    /// to check wether the <see cref="State"/> was Complete or not in order to make sure they are shown. Once <see cref="Confirm"/> has been called, the state will
    /// change to <see cref="WorkerState.Complete"/> again.
    /// 
    /// Once invoked <see cref="State"/> will be set to <see cref="WorkerState.InProgress"/>.  This method will wait for the action to complete before returning.  You can update <see cref="Progress"/>
    /// with 'messages' while <see cref="State"/> is <see cref="WorkerState.InProgress"/> and if called from the UI thread those messages will be in real time.  If you wish to call this method
    /// from a background thread, and have Progress updates in real time, then you must use <see cref="ExecuteAsync"/>
    /// 
    /// If there are no errors <see cref="State"/> will be set to <see cref="WorkerState.Complete"/>
    /// </summary>
    /// <returns><see langword="true"/>If the action completed without error</returns>
    public bool Execute()
    {
      // Stays true unless one of the catch blocks runs, so a cancelled step also returns true.
      bool result = true;
      try
      {
        // Clearing IsConfirmed first stops a confirmation left over from an earlier run from
        // ending the wait loop at once.
        Reset();

        State = WorkerState.InProgress;

        AsyncHelpers.RunSync(Action);

        //
        // Wait (in 200ms intervals) until the confirmation button has been clicked.
        if (RequiresUserConfirmation)
          AsyncHelpers.RunSync(async () =>
          {
            // This loop has no cancellation check, so only Confirm (or setting IsConfirmed) lets
            // Execute return. The calling thread stays blocked until then.
            while (!IsConfirmed)
              await Task.Delay(200);
          });

        // CanConfirm becomes true only after the action has finished and any required confirmation
        // has been given. Reset clears it before the next run.
        CanConfirm = true;

        State = WorkerState.Complete;
      }
      catch (AggregateException ae)
      {
        result = false;
        State = WorkerState.Failed;
        // Flatten unwraps nested AggregateExceptions, but it returns the aggregate's own message,
        // which lists the inner messages. Exception stores only the first inner exception, so any
        // further inner exceptions are kept only in ResultMessage.
        ResultMessage = ae.Flatten().Message;
        Exception = ae.InnerException;
      }
      catch (Exception e)
      {
        result = false;
        State = WorkerState.Failed;
        ResultMessage = e.Message;
        Exception = e;
      }
      return result;
    }

    /// <summary>
    /// Safely invoke the <see cref="Action"/> catching all exceptions.  In the event of an exception being thrown
    /// <see cref="State"/> will be set to <see cref="WorkerState.Failed"/>, <see cref="Exception"/> will be set to the value of the exception
    /// and <see cref="ResultMessage"/> will be set to the exceptions <see cref="Exception.Message"/> value.
    /// 
    /// If any <see cref="AggregateException"/> is encountered then the <see cref="AggregateException.InnerException"/> will be populated
    /// rather than the <see cref="AggregateException"/> instance.
    /// 
    /// If the user is required to confirm <see cref="RequiresUserConfirmation"/> then they may do so via the <see cref="Confirm"/> method. Once this has been confirmed
    /// <see cref="State"/> will be set as <see cref="WorkerState.Complete"/>.  This is done so that while the confirmation "message" is shown, UI elements do not have
    /// to check wether the <see cref="State"/> was Complete or not in order to make sure they are shown. Once <see cref="Confirm"/> has been called, the state will
    /// change to <see cref="WorkerState.Complete"/> again.
    /// 
    /// Once invoked <see cref="State"/> will be set to <see cref="WorkerState.InProgress"/>.  This method will wait for the action to complete before returning.  You can update <see cref="Progress"/>
    /// with 'messages' while <see cref="State"/> is <see cref="WorkerState.InProgress"/> and if called from the UI thread those messages will be in real time.  If you wish to call this method
    /// from a background thread, and have Progress updates in real time, then you must use <see cref="ExecuteAsync"/>
    /// 
    /// If there are no errors <see cref="State"/> will be set to <see cref="WorkerState.Complete"/>
    /// </summary>
    /// <returns><see langword="true"/>If the action completed without error</returns>
    public async Task<bool> ExecuteAsync(CancellationToken cancel)
    {
      bool result = true;
      try
      {
        // We reset before starting the thread to make sure the confirm button is reset before any background thread runs, causing the outer loop to continue, 
        // when it shouldn't.
        Reset();

        // State is set on the calling thread before the background task starts, so bindings see
        // InProgress before any work runs.
        State = WorkerState.InProgress;

        // No matter what we _must_ update the state before any continuation tasks run.
        await Task.Run(async () =>
        {
          await Action();

          //
          // Wait (in 200ms intervals) until the confirmation button has been clicked.
          if (RequiresUserConfirmation)
          {
            while (!cancel.IsCancellationRequested && !IsConfirmed)
              await Task.Delay(200);
            cancel.ThrowIfCancellationRequested();
          }

          // Runs on the Task.Run thread, so the property change is raised off the calling thread.
          CanConfirm = true;

        }, cancel).ContinueWith(t =>
        {
          if (t.IsCanceled)
          {
            // A cancelled task still ends in Complete rather than Failed, and OnCancel runs only
            // after State has changed. Task.Run reports IsCanceled when the token is cancelled
            // before the delegate starts, or when the delegate ends by throwing an
            // OperationCanceledException tied to that token.
            State = WorkerState.Complete;
            OnCancel?.Invoke();
          }
          else if (t.IsFaulted)
            throw t.Exception;
          else if (t.IsCompleted)
            State = WorkerState.Complete;
        });
      }
      catch (AggregateException ae)
      {
        result = false;
        State = WorkerState.Failed;
        // When this aggregate comes from the rethrow above, the await may already have unwrapped
        // it. In that case this handler does not see it and the general handler below records the
        // inner exception.
        ResultMessage = ae.Flatten().Message;
        Exception = ae.InnerException;
      }
      catch (Exception e)
      {
        result = false;
        State = WorkerState.Failed;
        ResultMessage = e.Message;
        Exception = e;
      }
      return result;
    }
  }
}
