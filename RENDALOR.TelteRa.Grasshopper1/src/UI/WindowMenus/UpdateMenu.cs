/*
 * Menu item that schedules an update. It launches the installer from the user installation folder
 * with update arguments and the current process name, after telling the user the update starts
 * when Rhino closes.
 */
using System.Diagnostics;
using System.IO;
using RENDALOR.Alerts;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.Resources;
using RENDALOR.UI.WPF.Interactivity.Notifications;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    public class UpdateMenu : MenuItem
    {
        public UpdateMenu()
          : base(Captions.MainMenu_Update, Captions.MainMenu_UpdateTooltip, onClick: NotifyUpdatePending) { }

        private static void NotifyUpdatePending()
        {
          // Without an installation folder nothing happens, not even a warning. A missing
          // installer inside an existing folder raises a warning alert instead.
          if (!Directory.Exists(RENDALOR_InstallationPaths.UserInstallationFolder)) return;
          var path = Path.Combine(RENDALOR_InstallationPaths.UserInstallationFolder, "RENDALOR.Distribution.Windows.exe");
          if (!File.Exists(path))
          {
            UIClient.Notify(new Alert(
              AlertTopics.System, AlertLevel.Warning, "Installer Missing",
              "The installer was not found at the expected location:\n" + path));
            return;
          }
          UIClient.Notify(new UserNotification(
            "Update Scheduled",
            "The update will start when Rhino is closed."));
          var app = Process.GetCurrentProcess().ProcessName;
          // For a process named Rhino the arguments become /minimized /update /exit:Rhino.
          Process.Start(path, "/minimized /update /exit:" + app);
        }
    }
}
