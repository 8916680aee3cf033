/*
 * Adds navigation handling to a frontend agent. While it is subscribed, navigating to or away from
 * the frontend expires the agent's component, and IsShown is the registered frontend change
 * property. Unsubscribing clears both navigation callbacks before the base class unsubscribes.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.ViewModels;
using System.ComponentModel;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Frontends.Components
{
	/// <summary>
	/// Subscribes to <see cref="RENDALOR.UI.WPF.ViewModels.INavigationAwareExtended.OnNavigatedFromAction"/> and 
	/// <see cref="RENDALOR.UI.WPF.ViewModels.INavigationAwareExtended.OnNavigatedToAction"/>.
	/// </summary>
	public abstract class NavigationAgentBase<TFrontend, TFrontendObject> : 
		FrontendAgentBase<TFrontend, TFrontendObject>
		where TFrontend : VM_GrasshopperFrontendBase
		where TFrontendObject : class, INotifyPropertyChanged, RENDALOR.UI.WPF.ViewModels.INavigationAwareExtended
	{
		#region Constructors
		protected NavigationAgentBase(TFrontend frontend) : base(frontend) { }
		#endregion

		#region Methods
		protected override void UnsubscribeFromFrontend(INotifyPropertyChanged frontend)
		{
			if (frontend is RENDALOR.UI.WPF.ViewModels.INavigationAwareExtended navAware)
			{
				// Assigned null rather than detached, so any other callback stored in these
				// properties is dropped as well.
				navAware.OnNavigatedFromAction = null;
				navAware.OnNavigatedToAction = null;
			}

			base.UnsubscribeFromFrontend(frontend);
		}

		protected override void SubscribeToFrontend(INotifyPropertyChanged frontend)
		{
			// Replaces any handlers set earlier, so IsShown is the only registered property when
			// the base subscribes.
			FrontendChangeHandlers = new()
			{
				{ nameof(RENDALOR.UI.WPF.ViewModels.INavigationAwareExtended.IsShown), _ => true }
			};

			base.SubscribeToFrontend(frontend);

			if (frontend is RENDALOR.UI.WPF.ViewModels.INavigationAwareExtended navAware)
			{
				// Both callbacks ignore the navigation context and only expire the component.
				navAware.OnNavigatedFromAction = context => ExpireComponent();
				navAware.OnNavigatedToAction = context => ExpireComponent();
			}
		}
		#endregion
	}
}
