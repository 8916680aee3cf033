/*
 * Builds the Help drop-down with documentation, about, tutorials and issue-report entries,
 * followed by a separator. Documentation opens a component browser whose shell is created on first
 * use and then reused, with its view model cached alongside it. The Browser property gives other
 * code that same lazily created view model. Tutorials and issue reporting open external pages
 * through the system shell. About opens a new modal window on each click.
 */
using System.Diagnostics;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.MenuIcons;
using RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels;
using RENDALOR.UI.Shells;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    internal class HelpMenu : MenuItem
    {
        private VM_ComponentBrowser _browser;

        public HelpMenu()
            : base(Captions.MainMenu_Help, Captions.MainMenu_HelpTooltip, MenuIcons.Help)
        {
            var docs = new MenuItem(Captions.MainMenu_Documentation, Captions.MainMenu_DocumentationTooltip, MenuIcons.Documentation, ShowComponentBrowser);
            var tutorials = new MenuItem(Captions.MainMenu_Tutorials, Captions.MainMenu_TutorialsTooltip, MenuIcons.Tutorials, BrowseToTutorials);
            var reportIssue = new MenuItem(Captions.MainMenu_ReportIssue, Captions.MainMenu_ReportIssueTooltip, MenuIcons.ReportIssue, ReportIssue);
            var aboutMenu = new MenuItem(Captions.MainMenu_About, Captions.MainMenu_AboutTooltip, MenuIcons.About, ShowAbout);

            DropDownItems.Add(docs);

            DropDownItems.Add(aboutMenu);
            DropDownItems.Add(tutorials);
            DropDownItems.Add(reportIssue);
            DropDownItems.Add(new System.Windows.Forms.ToolStripSeparator());
        }

        private IShell BrowserShell
        {
            get;
            set;
        }

        internal VM_ComponentBrowser Browser
        {
            get
            {
                EnsureBrowserInitialization();
                return _browser;
            }
        }

        /// <summary>
        /// If the shell already exists, only a missing view model is fetched from its Content
        /// region; otherwise the shell is created first and the view model taken from it. The cast
        /// throws if that region holds another type.
        /// </summary>
        private void EnsureBrowserInitialization()
        {
            if (BrowserShell != null)
            {
                if (_browser == null)
                    _browser = (VM_ComponentBrowser)BrowserShell.GetRegionViewModel("Content");
                return;
            }

            BrowserShell = UIClient.ShellService.Show(
                "ComponentBrowser",
                false,
                false,
                "Documentation",
                null,
                null,
                null,
                true);
            _browser = (VM_ComponentBrowser)BrowserShell.GetRegionViewModel("Content");
        }

        internal void ShowComponentBrowser()
        {
            EnsureBrowserInitialization();
            // Shows the single shell kept in BrowserShell rather than creating a new one on each
            // click.
            BrowserShell.Show();
        }

        private static void BrowseToTutorials()
        {
            // Process.Start with an address string relies on shell execution to open it in the
            // default handler.
            Process.Start("https://tutorials.example/playlist");
        }

        private static void ReportIssue()
        {
            Process.Start("https://issues.example/beta/issues");
        }

        private static void ShowAbout()
        {
            // Unlike the component browser, the About shell is created anew on every click and
            // sized to its content before being shown modally.
            var shell = UIClient.ShellService.Show("About", true, false, "About");
            shell.AutoSize = true;
            shell.ShowDialog();
        }
    }
}
