/*
 * Builds the top-level RENDALOR drop-down menu. The constructor creates the submenu items once and
 * calls Rebuild, which clears the drop-down and re-adds the repositories, user and help entries
 * with separators between them. FinalizeInitializationAsync runs after construction and loads
 * cached credentials asynchronously.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using RENDALOR.Authentication;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus {
  public class Menu : ToolStripMenuItem {

    internal Menu() : base("RENDALOR") {
      ToolTipText = "RENDALOR Robotics Framework menu.";
      Repositories = new RepositoriesMenu();
      Preferences = new PreferencesMenu();
      User = new UserMenu(this);
      Tools = new ToolsMenu();
      Help = new HelpMenu();
      // Rebuild runs after the assignments above so that the items it adds already exist.
      Rebuild();
    }

    private RepositoriesMenu Repositories { get; }
    private PreferencesMenu Preferences { get; }
    private ToolsMenu Tools { get; }
    internal HelpMenu Help { get; }

    internal FrontendMenu Frontends { get; }

    private DebugMenu Debug { get; }

    internal UserMenu User { get; }
    
    internal DocumentSettingsMenu DocumentSettings { get; set; }

    internal void Rebuild() {
      // Insert Menu items
      DropDownItems.Clear();
      DropDownItems.Add(Repositories);
      DropDownItems.Add(new ToolStripSeparator());
      DropDownItems.Add(User);
      DropDownItems.Add(new ToolStripSeparator());
      DropDownItems.Add(Help);

      // Ensure the menu refreshes.
      Invalidate();
    }

    internal async Task FinalizeInitializationAsync() {
      // Without an authentication provider there are no credentials to restore, so the method
      // completes at once.
      if (Licenser.Instance.AuthenticationProvider == null) return;
      await Licenser.Instance.AuthenticationProvider.TryLoadCachedCredentialsAsync(false);
    }
  }
}
