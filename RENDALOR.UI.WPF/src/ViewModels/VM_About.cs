/*
 * View model for the about screen. The constructor fills Extensions with a VM_ExtensionItem for
 * each item from InstallationHelpers.GetItems(true). The copy command turns the extension versions
 * and license statuses into Markdown-style text on the clipboard.
 */
using System.Collections.ObjectModel;
using RENDALOR.UI.Composition;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.ViewModels.Catalogs;
using RENDALOR.Helpers;
using Prism.Commands;
using System.Windows.Forms;
using System.Windows;
using NuGet.Versioning;
using RENDALOR.UI.WPF.ViewModels.Licensing;

namespace RENDALOR.UI.WPF.ViewModels
{
    public class VM_About : VM_Base, IRegionManagerAware
    {
        public ObservableCollection<VM_ExtensionItem> Extensions { get; } = new ObservableCollection<VM_ExtensionItem>();

        public VM_LicenseExpirationStatus Licenses { get; } = new VM_LicenseExpirationStatus();

        public VM_About()
        {
            // The asynchronous lookup is waited on through AsyncHelpers.RunSync, so construction
            // blocks until the item list is available.
            foreach (var item in AsyncHelpers.RunSync(() => InstallationHelpers.GetItems(true)))
                Extensions.Add(new VM_ExtensionItem(item));

            CopyToClipboardCommand = new DelegateCommand(CopyToClipboard);
        }

        private IExtendedRegionManager _regionManager;
        public IExtendedRegionManager RegionManager
        {
            get { return _regionManager; }
            set { if (!Equals(_regionManager, value)) { _regionManager = value; OnPropertyChanged(); } }
        }

        public DelegateCommand CopyToClipboardCommand { get; }
        private void CopyToClipboard()
        {
            string text = "";

            // The output is a heading, then one bullet per extension with its name in bold
            // followed by its version, then the same for licenses; with nothing listed, only the
            // two headings remain.
            text += $"### EXTENSIONS";
            foreach (var item in Extensions)
                text += $"\n- **{item.Name}** {item.Version}";

            text += $"\n### LICENSES";
            foreach (var license in Licenses.Licenses)
                text += $"\n- **{license.Name}** {license.Status}";

            System.Windows.Forms.Clipboard.SetText(text);
        }
    }
}
