/*
 * Adds a main-menu item that opens a modal settings dialog for the session given at construction.
 * ShowDocumentSettings creates the SessionSettingsEditor shell and sets its content view model's
 * EditedObject to session.Settings.Default, so edits go to that object. It then shows the dialog
 * modally. If the content region holds some other view model type, it returns without showing the
 * dialog.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Editors.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    public class DocumentSettingsMenu : MenuItem
    {
        public DocumentSettingsMenu(GrasshopperSession session)
          : base(Captions.MainMenu_DocumentSettings, Captions.MainMenu_DocumentSettingsTooltip,
            onClick: () => ShowDocumentSettings(session)) { }

        internal static void ShowDocumentSettings(GrasshopperSession session)
        {
            var shell = UIClient.ShellService.Show("SessionSettingsEditor", true, false, "Client Settings");

            var vm = shell.GetRegionViewModel("Content") as VM_DefaultSettingsEditor;
            if (vm == null)
                return;
            vm.EditedObject = session.Settings.Default;

            shell.ShowDialog();
        }
    }
}
