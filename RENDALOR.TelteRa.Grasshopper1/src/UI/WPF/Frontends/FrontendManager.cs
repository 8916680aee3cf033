/*
 * Keeps the registered frontend loaders and records which one is active, along with the shell and
 * content view model it opened. Activate repeats the loader's license check until it passes or the
 * user gives up. It then opens a shell owned by the Grasshopper window and stores the loader,
 * shell and view model together. Its finally block expires the dynamic components that carry a
 * frontend agent and redraws the canvas.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System;
using RENDALOR.Alerts;
using RENDALOR.Resources;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.Authentication;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.Interactivity.Confirmations;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.Shells;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends
{
	public class FrontendManager
	{
		#region // Properties -----------------------------------------------------------

		private FrontendLoaderBase Current { get; set; } = null;

		public IShell FrontendShell { get; private set; } = null;

		public VM_GrasshopperFrontendBase FrontendViewModel { get; private set; } = null;

		internal ObservableCollection<FrontendLoaderBase> Frontends { get; } = new ObservableCollection<FrontendLoaderBase>();

		public Dictionary<Type, FrontendAgentBase> Agents { get; } = new Dictionary<Type, FrontendAgentBase>();

		#endregion


		#region // Methods  --------------------------------------------------------------

		public void Add(FrontendLoaderBase frontendLoader)
		{
			// Contains compares by equality, so adding the same loader twice throws an Alert
			// instead of registering a duplicate.
			if (Frontends.Contains(frontendLoader))
				throw new Alert(
					AlertTopics.System,
					AlertLevel.Error,
					"Frontend registration failed",
					"A frontend with the same identity already exists.",
					null
				);

			Frontends.Add(frontendLoader);
		}

		public void Remove(FrontendLoaderBase frontendLoader)
		{
			if (frontendLoader == null)
				return;

			// Deactivate runs first, so it clears Current, FrontendShell and FrontendViewModel if
			// this loader is the active one.
			Deactivate(frontendLoader);
			Frontends.Remove(frontendLoader);
		}

		public void Activate(FrontendLoaderBase frontendLoader, bool asSkin, bool show)
		{
			try
			{
				// Activating the current loader again skips licensing and shell creation and only
				// shows the existing shell when asked; the finally block still runs.
				if (object.Equals(frontendLoader, Current))
				{
					if (show) FrontendShell.Show();
					return;
				}

				var licensed = false;
				bool escape = false;

				// Handles the confirmation raised for a failed license check: confirming logs out
				// and authenticates again, so the loop retries the check; declining sets escape,
				// so the loop ends unlicensed.
				async void onConfirmation(IUserConfirmation callback)
				{
					if (callback.IsConfirmed)
					{
						await Licenser.Instance.AuthenticationProvider.LogOutAsync(true);
						await LicensingHelpers.AuthenticateAsync();
					}
					else
						escape = true;
				}

				while (!licensed && !escape)
				{
					var alert = AsyncHelpers.RunSync(() => frontendLoader.EnsureLicensesAsync());

					if (alert == null)
						licensed = true;
					else
						UIClient.Confirm(new AlertConfirmation(alert), onConfirmation, null, true, null);
				}

				if (!licensed)
					return;

				var shell = (Shell)UIClient.ShellService.Show(
					frontendLoader.FrontendViewAlias,
					false,
					false,
					frontendLoader.FrontendTitle,
					null,
					null,
					null,
					!asSkin,
					GrasshopperClient.Instance.Shell, true,
					false
				);

				shell.SetOwner(DisplayHelpers.GrasshopperWindow.Handle, true);

				((SM_Base)shell.DataContext).CanStayOnTop = false;
				var viewModel = (VM_GrasshopperFrontendBase)shell.GetRegionViewModel("Content");

				// The three fields are set together and only after the shell exists, so an
				// exception earlier leaves the previous frontend recorded as current.
				Current = frontendLoader;
				FrontendShell = shell;
				FrontendViewModel = viewModel;

				if (show) FrontendShell.Show();
			}
			finally
			{
				// Runs on every exit from Activate, including early returns and exceptions; with
				// no active canvas nothing is refreshed.
				var document = Instances.ActiveCanvas?.Document;

				if (document != null)
				{
					var needsRefresh = false;

					foreach (var ghc in document.Objects.OfType<GHC_Dynamic>())
						if (ghc.Overload.FrontendAgent != null)
						{
							needsRefresh = true;
							// Passing false skips an immediate recompute for each component. The
							// document is expired, its attribute cache discarded and the canvas
							// redrawn once, and only if at least one such component was found.
							ghc.ExpireSolution(false);
						}

					if (needsRefresh)
					{
						document.ExpireSolution();
						document.DestroyAttributeCache();
						Instances.RedrawCanvas();
					}
				}
			}
		}

		public void Deactivate(FrontendLoaderBase frontendLoader)
		{
			// Only the current loader resets the state; other loaders and null are ignored, and
			// the shell is not closed here.
			if (frontendLoader != null)
				if (object.Equals(frontendLoader, Current))
				{
					Current = null;
					FrontendShell = null;
					FrontendViewModel = null;
				}
		}

		#endregion
	}
}
