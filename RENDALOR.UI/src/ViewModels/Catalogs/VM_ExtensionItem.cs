/*
 * Read-only display wrapper for an installed extension that copies its id and installed version
 * text once, at construction.
 */
#region Using Directives

using System;

using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Extensions;

#endregion

namespace RENDALOR.UI.ViewModels.Catalogs {
    public class VM_ExtensionItem : VM_Base {
        public VM_ExtensionItem(ExtensionItem extension) {
            Name = extension.Id;
            Version = extension.InstalledVersion.ToString();
        }

        public string Name { get; }
        public string Version { get; }
    }
}
