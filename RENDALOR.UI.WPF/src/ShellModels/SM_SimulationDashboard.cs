/*
 * Shell model for the simulation dashboard that holds the controller supplied at construction,
 * with change notification when it is replaced.
 */
using Controller = RENDALOR.Control.Controller;

namespace RENDALOR.UI.WPF.ShellModels
{
	public class SM_SimulationDashboard : SM_Default
	{
		private Controller _controller;
		public SM_SimulationDashboard(Controller controller)
		{
			_controller = controller;
		}
		internal Controller Controller
		{
			get { return _controller; }
			set
			{
				if (_controller != value)
				{
					_controller = value;
					OnPropertyChanged(nameof(Controller));
				}
			}
		}
	}
}
