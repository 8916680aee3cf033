/*
 * Tools submenu with one entry, which opens the display troubleshooter window. The window's shell
 * is created lazily and kept in a field while it is open. The field is cleared when the window
 * closes, so later clicks reuse an open window or create a new one. Each request hooks the active
 * canvas's document change event, which closes the window, and Dispose unhooks it.
 */
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.Shells;
using Grasshopper;
using Grasshopper.GUI.Canvas;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    internal class ToolsMenu : MenuItem
    {
        public ToolsMenu()
          : base(Captions.MainMenu_Tools, Captions.MainMenu_ToolsTooltip)
        {
          var items = new[]
          {
            // Display Troubleshooter
            new MenuItem(Captions.MainMenu_Tools_DisplayTroubleshooter, Captions.MainMenu_Tools_DisplayTroubleshooter, null, ShowDisplayTroubleshooter)
          };
          foreach (var item in items) DropDownItems.Add(item);
        }

        private IShell _displayTroubleShooterShell;

        private IShell EnsureDisplayTroubleshooterInitialization()
        {
            if (_displayTroubleShooterShell == null)
            {
                _displayTroubleShooterShell = UIClient.ShellService.Show(
                  "DisplayTroubleshooter", false, false, "Display Troubleshooter");
                _displayTroubleShooterShell.ToggleKeepOnTop(true);
                ((System.Windows.Window)_displayTroubleShooterShell).Closed += (s, e) => _displayTroubleShooterShell = null;
            }
            // Removing the handler before adding it keeps a single subscription, however often the
            // window is requested, so one document change does not run the handler several times.
            Instances.ActiveCanvas.DocumentChanged -= OnActiveCanvasOnDocumentChanged;
            Instances.ActiveCanvas.DocumentChanged += OnActiveCanvasOnDocumentChanged;
            return _displayTroubleShooterShell;
        }

        private void OnActiveCanvasOnDocumentChanged(GH_Canvas s, GH_CanvasDocumentChangedEventArgs e) {
            // The null check covers a document change that happens after the window has closed and
            // the field was cleared.
            _displayTroubleShooterShell?.Close();
        }

        internal void ShowDisplayTroubleshooter()
        {
            EnsureDisplayTroubleshooterInitialization().Show();
        }

        protected override void Dispose(bool disposing)
        {
            Instances.ActiveCanvas.DocumentChanged -= OnActiveCanvasOnDocumentChanged;
            base.Dispose(disposing);
        }
    }
}
