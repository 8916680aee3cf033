using RENDALOR.Web.User;
using Prism.Commands;

namespace RENDALOR.UI.WPF.ShellModels
{
	/// <summary>
	/// Inherits all behaviour from SM_Default unchanged and adds no members.
	/// </summary>
	public class SM_WindowsStyle : SM_Default
	{
	}
}
