/*
 * Filters and counts an executed procedure's alerts by severity. Each action's notifications view
 * gets a filter driven by the three Show flags. FilterAction keeps only actions that still have
 * visible alerts, and a flag change refreshes ActionsView. Counts are rebuilt from the full
 * notification lists on construction and on each Refresh, so they ignore the flags.
 */
using System.Windows.Data;

using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
	public class VM_AlertManager : VM_ExecutedProcedureUtilityBase
	{
		#region Fields

		private bool _showErrors = true;

		private bool _showWarnings = true;

		private bool _showInfo = true;

		private int _errorCount;

		private int _warningCount;

		private int _infoCount;

		#endregion

		#region Constructors

		public VM_AlertManager(VM_ExecutedProcedure parentProcedure) : base(parentProcedure)
		{
			// The count is queued to the UI context, so the counts read zero until that work runs.
			GetNotificationCount();
		}

		#endregion

		#region Properties

		public bool ShowErrors
		{
			get => _showErrors;
			set
			{
				if (_showErrors == value)
					return;

				_showErrors = value;
				OnPropertyChanged();
				// Re-evaluates the action list under the new flag, as the warning and info setters
				// also do.
				ActionsView.Refresh();
			}
		}

		public int ErrorCount
		{
			get => _errorCount;
			private set
			{
				if (_errorCount == value)
					return;

				_errorCount = value;
				OnPropertyChanged();
			}
		}

		public bool ShowWarnings
		{
			get => _showWarnings;
			set
			{
				if (_showWarnings == value)
					return;

				_showWarnings = value;
				OnPropertyChanged();
				ActionsView.Refresh();
			}
		}

		public int WarningCount
		{
			get => _warningCount;
			private set
			{
				if (_warningCount == value)
					return;

				_warningCount = value;
				OnPropertyChanged();
			}
		}

		public bool ShowInfo
		{
			get => _showInfo;
			set
			{
				if (_showInfo == value)
					return;

				_showInfo = value;
				OnPropertyChanged();
				ActionsView.Refresh();
			}
		}

		public int InfoCount
		{
			get => _infoCount;
			private set
			{
				if (_infoCount == value)
					return;

				_infoCount = value;
				OnPropertyChanged();
			}
		}

		#endregion

		#region Methods

		protected override void Refresh()
		{
			base.Refresh();
			GetNotificationCount();
		}

		protected override bool FilterAction(VM_ExecutedAction action)
		{
			bool result = false;
			// result is read right after Invoke returns, so this relies on Invoke running the
			// delegate first. Example: an action holding only two warnings, with ShowWarnings
			// false, gives Count 0 and is hidden.
			AsyncHelpers.Invoke(Procedure.SimulationDashboard.UISyncContext, () =>
			{
				action.NotificationsView.Refresh();
				result = ((CollectionView)action.NotificationsView).Count > 0;
			});
			return result;
		}

		#endregion

		#region Helpers

		private bool FilterAlert(VM_ExecutedActionAlert alert)
		{
			bool result = true;
			var severity = alert.Alert.Severity;
			// Any severity other than Warning or Error falls under ShowInfo.
			if (severity == AlertLevel.Warning)
				result = ShowWarnings;
			else if (severity == AlertLevel.Error)
				result = ShowErrors;
			else
				result = ShowInfo;
			return result;
		}

		private void GetNotificationCount()
		{
			// Counts are reset and rebuilt together on the UI context, so each queued count
			// starts from zero; they keep their last values until that queued work runs.
			AsyncHelpers.BeginInvoke(Procedure.SimulationDashboard.UISyncContext, () =>
			{
				ErrorCount = 0;
				WarningCount = 0;
				InfoCount = 0;

				int count;
				foreach (var action in Procedure.Actions)
				{
					// The filter reads the Show flags at filter time, so a later flag change needs
					// only a view refresh.
					action.NotificationsView.Filter = a => FilterAlert(a as VM_ExecutedActionAlert);
					foreach (var alert in action.Notifications)
					{
						// Counting walks Notifications rather than the filtered view, and each
						// increment raises its own change notification.
						var severity = alert.Alert.Severity;
						if (severity == AlertLevel.Error)
						{
							count = ErrorCount;
							ErrorCount = count + 1;
						}
						else if (severity == AlertLevel.Warning)
						{
							count = WarningCount;
							WarningCount = count + 1;
						}
						else
						{
							count = InfoCount;
							InfoCount = count + 1;
						}
					}
				}
			});
		}

		#endregion
	}
}
