/*
 * Serves as the base shell model: it opens a view inside a default shell window and navigates the
 * "Content" region of that shell.
 */
using System;
using RENDALOR.UI;
using RENDALOR.UI.Composition;
using RENDALOR.UI.ShellModels;
using RENDALOR.UI.WPF.Reflection;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.Shells;
using RENDALOR.Web.User;

namespace RENDALOR.UI.WPF.ShellModels
{
	public class SM_Default : SM_Base, IRegionManagerAware
	{
		protected Type DefaultShellType;
		private IExtendedRegionManager _RegionManager;
		public IExtendedRegionManager RegionManager
		{
			get { return _RegionManager; }
			set
			{
				if (_RegionManager != value)
				{
					_RegionManager = value;
					OnPropertyChanged(nameof(RegionManager));
				}
			}
		}

		protected override void OpenShell(string viewName)
		{
			// Resolves the shell type once and caches it; a null result shows nothing and is
			// retried on the next call.
			if (DefaultShellType == null)
			{
				DefaultShellType = ((UIContentManager)RENDALOR.Runtime.Client.Instance.Content).ResolveView(typeof(SM_Default));
			}
			if (DefaultShellType != null)
			{
				UIClient.ShellService.Show(DefaultShellType, viewName, true, true, null, null, null, null, false, null, true, false);
			}
		}

		protected override void Navigate(string viewName)
		{
			// RegionManager must be assigned before navigation is requested.
			RegionManager.RequestNavigate("Content", viewName);
		}
	}
}
