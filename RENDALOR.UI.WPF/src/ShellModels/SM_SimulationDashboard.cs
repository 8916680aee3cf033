using Controller = RENDALOR.Control.Controller;

namespace RENDALOR.UI.WPF.ShellModels
{
	/// <summary>
	/// Dashboard model that holds the simulated controller given to it at construction.
	/// </summary>
	public class SM_SimulationDashboard : SM_Default
	{
		private Controller this_Controller;
		public SM_SimulationDashboard(Controller controller)
		{
			this_Controller = controller;
		}
		/// <summary>
		/// Setting the property raises change notification only when a different controller is
		/// assigned.
		/// </summary>
		internal Controller Controller
		{
			get { return this_Controller; }
			set
			{
				if (this_Controller != value)
				{
					this_Controller = value;
					OnPropertyChanged(nameof(Controller));
				}
			}
		}
	}
}
