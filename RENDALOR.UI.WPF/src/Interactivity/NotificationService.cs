/*
 * Shows notification and confirmation pop-ups as shells, choosing between modal and modeless
 * display and the thread that shows them. Notify and Confirm each wrap the display in a show
 * action that calls CreatePopUp. That action then goes either to the main thread through
 * UIClient.RunOnMainThread or to a supplied SynchronizationContext, where it is waited on when
 * blocking and queued otherwise. A modal pop-up marks its parent shell's view model locked until
 * ShowDialog returns. The callback runs only after Show or ShowDialog has returned.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using RENDALOR.Helpers;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.Shells.Interactivity;

namespace RENDALOR.UI.WPF.Interactivity;

public class NotificationService : INotificationService
{

	public void Notify(IUserNotification notification, Action<IUserNotification>? callback = null, IShell? parentShell = null, bool isBlocking = false, SynchronizationContext? context = null)
	{
		Action show = () =>
		{
			var shell = CreatePopUp(notification, parentShell);

			if (parentShell is {})
			{
				if (isBlocking)
				{
					// Before the dialog opens, the parent's view model is locked and its
					// stay-on-top flag cleared; afterwards only IsLocked is restored.
					var vm = shell.ParentShell?.DataContext as SM_Base;
					if (vm != null)
					{
						vm.IsLocked = true;
						vm.CanStayOnTop = false;
					}

					shell.ShowDialog();

					var parentVm = shell.ParentShell?.DataContext as SM_Base;
					if (parentVm != null)
					{
						parentVm.IsLocked = false;
					}
				}
				else
				{
					shell.Show();
				}
			}
			else
			{
				// With no parent shell the pop-up is always modeless and kept on top, even when
				// isBlocking is true; isBlocking then only changes how the action is dispatched
				// below.
				shell.KeepOnTop = true;
				shell.Show();
			}

			callback?.Invoke(notification);
		};

		if (context == null)
		{
			// With no context the action goes to the main thread, and isBlocking is passed on to
			// it.
			UIClient.RunOnMainThread(show, null, isBlocking, DispatcherPriority.Normal);

			return;
		}

		// Invoke waits until show has finished, while BeginInvoke queues it and returns at once.
		if (isBlocking)
		{
			AsyncHelpers.Invoke(context, show);
		}
		else
		{
			AsyncHelpers.BeginInvoke(context, show);
		}
	}

	public void Confirm(IUserConfirmation confirmation, Action<IUserConfirmation>? callback = null, IShell? parentShell = null, bool isBlocking = true, SynchronizationContext? context = null)
	{
		Action show = () =>
		{
			var shell = CreatePopUp(confirmation, parentShell);
			// Here the parent view model is locked for every display mode, but it is unlocked only
			// after a modal ShowDialog returns.
			var vm = shell.ParentShell?.DataContext as SM_Base;

			if (vm != null)
			{
				vm.IsLocked = true;
				vm.CanStayOnTop = false;
			}

			if (parentShell is {})
			{
				if (isBlocking)
				{
					shell.ShowDialog();

					var parentVm = shell.ParentShell?.DataContext as SM_Base;
					if (parentVm != null)
					{
						parentVm.IsLocked = false;
					}
				}
				else
				{
					shell.Show();
				}
			}
			else
			{
				shell.KeepOnTop = true;
				shell.Show();
			}

			callback?.Invoke(confirmation);
		};

		if (context == null)
		{
			UIClient.RunOnMainThread(show, null, isBlocking, DispatcherPriority.Normal);

			return;
		}

		if (isBlocking)
		{
			AsyncHelpers.Invoke(context, show);
		}
		else
		{
			AsyncHelpers.BeginInvoke(context, show);
		}
	}

	public IShell CreatePopUp(IUserNotification notification, IShell parentShell = null)
	{
		try
		{
			// The as-cast picks S_Confirmation for confirmations and S_Notification for everything
			// else, including a null notification.
			var confirmation = notification as IUserConfirmation;

			IShell popUp;
			if (confirmation is null)
			{
				popUp = new S_Notification()
				{
					Title = FormatTitle(notification?.Title),
					Notification = notification,
					AutoSize = true
				};
			}
			else
			{
				popUp = new S_Confirmation()
				{
					Title = FormatTitle(confirmation.Title),
					Confirmation = confirmation,
					AutoSize = true
				};
			}

			if (parentShell != null)
			{
				popUp.ParentShell = parentShell;
			}

			return popUp;
		}
		catch (Exception)
		{
			throw;
		}
	}
	
	/// <summary>
	/// Trims trailing dots and then applies FirstCharToLower, so "Saved..." is trimmed to "Saved"
	/// first; a null title gives an empty string.
	/// </summary>
	private static string FormatTitle(string title)
	{
		return title?.TrimEnd('.')?.FirstCharToLower() ?? string.Empty;
	}
}
