/*
 * Menu item that opens the repository collection editor through the shell service when clicked.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Catalogs;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    public class RepositoriesMenu : MenuItem
    {
        public RepositoriesMenu()
          : base(
            Captions.MainMenu_Repositories,
            Captions.MainMenu_RepositoriesTooltip,
            onClick: ShowRepositories) { }

        private static void ShowRepositories()
        {
          var shell = UIClient.ShellService.Show("RepositoryCollectionEditor", true, false, "Repositories");

          // The shell is shown as a dialog only when its Content region holds a repository
          // collection editor view model; otherwise the method returns without showing it.
          if (!(shell.GetRegionViewModel("Content") is VM_RepositoryCollectionEditor)) return;
          shell.ShowDialog();
        }
    }
}
