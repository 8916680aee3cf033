/*
 * Turns an agent's Grasshopper component into a WPF command that a frontend object exposes through
 * a property. The constructor writes the command into that property by reflection, using the name
 * each subclass supplies, and removal from the document clears it again. Execute starts
 * ExecuteAsync without awaiting it. ExecuteAsync sets IsExecuting, has the component expired on
 * the main thread, waits on a semaphore that the document's SolutionEnd handler releases, and
 * finally raises CanExecuteChanged.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;
using RENDALOR.Tasks;
using RENDALOR.UI.WPF.Runtime;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components
{
	/// <summary>
	/// ICommand implementation that solves the agent component when executed.
	/// </summary>
	public abstract class GrasshopperCommand<TFrontend, TFrontendObject> : 
		FrontendAgentBase<TFrontend, TFrontendObject>, 
		ICommand,
		IGrasshopperCommand,
		IAsyncCommand
		where TFrontend : VM_GrasshopperFrontendBase
		where TFrontendObject : RENDALOR.UI.ViewModels.VM_Base
	{
		#region Declarations
		/// <summary>
		/// OnExecutionStartedOrEnded is 3, the union of both bits, so HasFlag succeeds for either
		/// single flag.
		/// </summary>
		[Flags]
		public enum CommandExpiration
		{
			OnExecutionStarted = 1,
			OnExecutionEnded = 2,
			OnExecutionStartedOrEnded = 3
		}
		#endregion

		#region Events
		public event EventHandler CanExecuteChanged;

		public void NotifyCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region Dependency Properties
		/// <summary>
		/// By default the component is expired both before the solve starts and after it ends.
		/// </summary>
		protected CommandExpiration Mode { get; set; } = CommandExpiration.OnExecutionStartedOrEnded; 
		#endregion

		#region Properties
		public bool IsExecuting { get; private set; }
		#endregion

		#region Fields
		private readonly Func<bool> _canExecute;
		#endregion

		#region Constructors
		public GrasshopperCommand(TFrontend frontend) : base(frontend)
		{
			// Usable only while Grasshopper solutions are enabled and a component is attached and
			// not locked.
			_canExecute = () =>
			{
				if (!(GH_Document.EnableSolutions && Component != null))
					return false;

				return !Component.Locked;
			};

			_ = Frontend;

			// Registers the command property name with a handler that returns true for any value.
			FrontendChangeHandlers = new()
			{
				{ GetCommandPropertyName(), _ => true }
			};

			SetCommand(this);
		}
		#endregion

		#region Events
		protected override void OnComponentSet()
		{
			NotifyCanExecuteChanged();
		}
		#endregion

		#region Execution
		/// <summary>
		/// Returns false while a run is in progress, otherwise the component check, or true if no
		/// check is set.
		/// </summary>
		public bool CanExecute() =>
			!IsExecuting ?
			_canExecute?.Invoke() ?? true:
			false;

		public bool CanExecute(object parameter)
		{
			return CanExecute();
		}

		public void Execute(object parameter)
		{
			// The task is not awaited here, and ExecuteAsync checks CanExecute again itself.
			AsyncHelpers.FireAndForget(ExecuteAsync());
		}

		public async Task ExecuteAsync()
		{
			if (!CanExecute())
				return;

			try
			{
				IsExecuting = true;

				await SolveFromAgentComponentAsync();

				if (Mode.HasFlag(CommandExpiration.OnExecutionEnded))
					ExpireComponent();
			}
			finally
			{
				// Runs even when the solve throws, so a failed run does not leave the command
				// disabled.
				IsExecuting = false;
				NotifyCanExecuteChanged();
			}
		}

		protected virtual async Task SolveFromAgentComponentAsync()
		{
			// Initial count zero, maximum one, so WaitAsync waits until OnSolutionComplete calls
			// Release.
			if (_semaphore == null)
				_semaphore = new SemaphoreSlim(0, 1);

			if (Mode.HasFlag(CommandExpiration.OnExecutionStarted))
				ExpireComponent();

			var document = Component.OnPingDocument();

			// Removing before adding leaves a single subscription even if an earlier handler is
			// still attached.
			document.SolutionEnd -= OnSolutionComplete;
			document.SolutionEnd += OnSolutionComplete;

			// Expiring with a recompute request is marshalled to the main thread while this method
			// awaits the semaphore.
			UIClient.RunOnMainThread(
				() =>
				{
					Component.ExpireSolution(true);
				});

			await _semaphore.WaitAsync();
		}
        #endregion

		#region Grasshopper Event Handling
		private SemaphoreSlim _semaphore;
		private void OnSolutionComplete(object sender, GH_SolutionEventArgs e)
		{
			// Detaches itself, so each run releases the semaphore only once.
			Component.OnPingDocument().SolutionEnd -= OnSolutionComplete;
			_semaphore.Release();
		}
		#endregion

		#region Command Prototype Methods
		private void SetCommand(IGrasshopperCommand value)
		{
			try
			{
				// The finally block resets this flag even if the reflective write throws.
				ExpiredFromComponent = true;

				// Skipped when the frontend is not a TFrontendObject; a missing property name
				// makes GetProperty return null and SetValue throw.
				if (Frontend is TFrontendObject item)
					item.GetType().GetProperty(GetCommandPropertyName()).SetValue(item, value);
			}
			finally
			{
				ExpiredFromComponent = false;
			}
		}

		public override void OnRemovedFromDocument(GH_Document document, GH_Component component)
		{
			// Clears the frontend's command before the base cleanup runs.
			SetCommand(null);
			base.OnRemovedFromDocument(document, component);
		}

		protected abstract string GetCommandPropertyName();
		#endregion
	}
}
