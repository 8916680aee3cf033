/*
 * Gets the installation configuration instance to list loadable extension files and catalog items,
 * and searches the machine-wide Windows uninstall registry paths for a program by its DisplayName.
 * IsSoftwareInstalled tries each uninstall path in list order, stops at the first match and leaves
 * the scan of subkeys to TryGetInstallationKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENDALOR.Catalogs.Extensions;
using Microsoft.Win32;

namespace RENDALOR.Helpers {
    public static class InstallationHelpers {
        private static List<string> _localMachineUninstallKeys = new List<string> {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };
        public static async Task<IEnumerable<string>> GetLoadableExtensionFiles(string clientMoniker = null, bool absolutePaths = true) {
            return (await RENDALOR_InstallationConfiguration.GetInstance()).GetLoadableExtensionFiles(clientMoniker, absolutePaths);
        }
        public static async Task<IEnumerable<ExtensionItem>> GetItems(bool includeClients) {
            // Extensions are always returned, and clients only when includeClients is true,
            // because && binds tighter than ||.
            return (await RENDALOR_InstallationConfiguration.GetInstance()).Components.Where(c => c.IsExtension || c.IsClient && includeClients);
        }
        public static bool IsSoftwareInstalled(string softwareName, out RegistryKey key, bool allowPartialMatch = true) {
            RegistryKey match = null;
            try {
                // If a path is absent, OpenSubKey gives null, which TryGetInstallationKey treats
                // as having no subkeys.
                bool result = _localMachineUninstallKeys.Any(hive => TryGetInstallationKey(Registry.LocalMachine.OpenSubKey(hive), softwareName, out match, allowPartialMatch));
                key = match;
                return result;
            } catch (Exception) {
                key = match;
                return false;
            }
        }
        private static bool TryGetInstallationKey(RegistryKey from, string softwareName, out RegistryKey key,
            bool allowPartialMatch = true) {
            key = null;
            string[] keyNames = from?.GetSubKeyNames() ?? Array.Empty<string>();
            for (int i = 0; i < keyNames.Length; i++) {
                string keyName = keyNames[i];
                RegistryKey possibleKey = from.OpenSubKey(keyName);
                string displayName = possibleKey?.GetValue("DisplayName") as string;
                // Subkeys with no DisplayName are skipped. With partial matching off, the name
                // must equal softwareName, ignoring case; with it on, the check goes through
                // StringHelpers.Contains.
                if (!string.IsNullOrEmpty(displayName) && ((!allowPartialMatch && string.Equals(displayName, softwareName, StringComparison.OrdinalIgnoreCase)) || (allowPartialMatch && StringHelpers.Contains(displayName, softwareName, StringComparison.OrdinalIgnoreCase)))) {
                    key = possibleKey;
                    return true;
                }
            }
            return false;
        }
    }
}
