/*
 * Base view model for a frontend's content region, holding its settings, current screen, startup
 * screen, project-creation wizard and open project. Each of these raises a change notification
 * only when its value actually changes. The constructor calls the abstract
 * CreateApplicationSettings and then OnStartup, which builds the startup screen through the
 * abstract CreateStartupScreen and navigates to it. NavigateTo keeps screen changes paired: the
 * outgoing screen gets OnNavigatedFrom before the incoming one gets OnNavigatedTo.
 */
#region Using directives

using System;
using Prism.Regions;

using RENDALOR.Helpers;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.ViewModels.Applications;
using RENDALOR.UI.WPF.ViewModels.Applications.Startup;
using RENDALOR.UI.WPF.ViewModels.Applications.Wizards;
using RENDALOR.TelteRa.Grasshopper1.Runtime;

#endregion

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels
{
	public abstract class VM_GrasshopperFrontendBase : VM_Base, IDisposable
	{
		#region // Declarations ---------------------------------------------------------

		/// <summary>
		/// Holds the view model returned by the last GetInstance call; it is refreshed on every
		/// call and never used as a cache.
		/// </summary>
		private static VM_GrasshopperFrontendBase _instance;
		private ApplicationSettingsBase _settings;
		private VM_ScreenBase _screen;
		private VM_StartupScreenBase _startupScreen;
		private VM_ItemCreationWizardBase _projectCreationWizard;
		private VM_ProjectBase _project;

		private bool disposedValue;

		#endregion


		#region // Constructors -----------------------------------------------------------

		protected abstract ApplicationSettingsBase CreateApplicationSettings();

		/// <summary>
		/// Both abstract factories run from this base constructor, before any derived constructor
		/// body, so overrides must not rely on state the derived constructor sets.
		/// </summary>
		protected VM_GrasshopperFrontendBase()
		{
			_settings = CreateApplicationSettings();
			OnStartup();
		}

		#endregion


		#region // Methods  --------------------------------------------------------------

		/// <summary>
		/// Returns null while no frontend is active; nothing is cached, so each call reads the
		/// current frontend.
		/// </summary>
		public static VM_GrasshopperFrontendBase GetInstance()
			=> _instance = GrasshopperClient.Instance.Frontends.FrontendViewModel;

		public ApplicationSettingsBase Settings
		{
			get => _settings;
			set
			{
				// Because of object.Equals, assigning the same instance, or null over null, raises
				// no PropertyChanged.
				if (!object.Equals(_settings, value))
				{
					_settings = value;
					OnPropertyChanged(nameof(Settings));
				}
			}
		}

		public VM_ScreenBase Screen
		{
			get => _screen;
			private set
			{
				if (!object.Equals(_screen, value))
				{
					_screen = value;
					OnPropertyChanged(nameof(Screen));
				}
			}
		}

		public VM_StartupScreenBase StartupScreen
		{
			get => _startupScreen;
			set
			{
				if (!object.Equals(_startupScreen, value))
				{
					_startupScreen = value;
					OnPropertyChanged(nameof(StartupScreen));
				}
			}
		}

		public VM_ItemCreationWizardBase ProjectCreationWizard
		{
			get => _projectCreationWizard;
			set
			{
				if (!object.Equals(_projectCreationWizard, value))
				{
					_projectCreationWizard = value;
					OnPropertyChanged(nameof(ProjectCreationWizard));
				}
			}
		}

		public VM_ProjectBase Project
		{
			get => _project;
			set
			{
				if (!object.Equals(_project, value))
				{
					_project = value;
					OnPropertyChanged(nameof(Project));
				}
			}
		}

		public abstract void ShowProjectEditor();

		public void NavigateTo(VM_ScreenBase screen)
		{
			// Either side may be null: navigating from no screen skips OnNavigatedFrom, and
			// navigating to null leaves Screen empty.
			Screen?.OnNavigatedFrom(null);

			Screen = screen;

			Screen?.OnNavigatedTo(null);
		}

		public abstract VM_StartupScreenBase CreateStartupScreen();

		public void OnStartup()
		{
			StartupScreen = CreateStartupScreen();

			// A null startup screen leaves Screen unset.
			if (StartupScreen != null)
				NavigateTo(StartupScreen);
		}

		public virtual void OnProjectClosing()
		{
			// If StartupScreen is null, the current screen is left and Screen becomes null.
			Project = null;

			NavigateTo(StartupScreen);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only sets the flag; the guard makes later calls do nothing.
			if (!disposedValue)
			{
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
