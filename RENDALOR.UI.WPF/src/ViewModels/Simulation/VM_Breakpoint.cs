/*
 * Holds a breakpoint's IsActive flag, true by default, and raises change notifications.
 */
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Simulation
{
	public class VM_Breakpoint : VM_Base
	{
		private bool _isActive = true;

		public bool IsActive
		{
			get => _isActive;
			set
			{
				if (_isActive == value)
					return;

				_isActive = value;
				OnPropertyChanged();
			}
		}
	}
}
