/*
 * A view model with no content of its own, exposing one command that toggles full screen on the
 * shell passed as its parameter.
 */
using RENDALOR.UI.Shells;
using RENDALOR.UI.ViewModels;
using Prism.Commands;
namespace RENDALOR.UI.WPF.ViewModels.Debugging
{
	public class VM_Empty : VM_Base
	{
		public VM_Empty()
		{
			ToggleFullScreenCommand = new(ToggleFullScreen);
		}

		#region Commands

		public DelegateCommand<IShell> ToggleFullScreenCommand { get; }

		private static void ToggleFullScreen(IShell shell) => shell.ToggleFullScreen();

		#endregion
	}
}
