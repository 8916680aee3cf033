/*
 * Finds the local folder of a synced cloud library by its display name, using the Windows
 * registry. GetOneDrive calls TryFindOneDrive and turns a miss into a DirectoryNotFoundException.
 * TryFindOneDrive scans the sync root entries under HKLM, matches the name case-insensitively, and
 * reads the folder path from that entry's UserSyncRoots subkey.
 */
using RENDALOR.Reflection.Attributes;
using Rhino.Geometry;
using System.IO;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Utilities
{
    public static class FileHelpers
    {
        public static void GetOneDrive(
            [Default("catalogs - shared")]string name,
            out string path)
        {
            if (!TryFindOneDrive(name, out path))
            {
                throw new DirectoryNotFoundException($"The project dirrectory was not found: {name}");
            }
        }

        public static bool TryFindOneDrive(string name, out string catalogsPath)
        {
            // Starts empty, so when nothing matches, the final Directory.Exists check returns
            // false.
            catalogsPath = string.Empty;
            var key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\SyncRootManager\";
            // OpenSubKey gives null when the key is absent; that case returns false at once.
            var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
            if (regKey != null)
            {
                var subKeys = regKey.GetSubKeyNames();
                for (int i = 0; i < subKeys.Length; i++)
                {
                    var current = subKeys[i];
                    var k = regKey.OpenSubKey(current);
                    var displayName = k.GetValue("DisplayNameResource").ToString();
                    var foundGroup = false;

                    // The comparison ignores case, so "Catalogs - Shared" also matches the default
                    // name.
                    if (displayName.Equals(name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        foundGroup = true;

                        //Success
                        var idsKey = k.OpenSubKey("UserSyncRoots");
                        // Only the first value under UserSyncRoots is read, and its data is taken
                        // as the folder path.
                        catalogsPath = idsKey.GetValue(idsKey.GetValueNames().FirstOrDefault()).ToString();
                        idsKey.Close();
                    }

                    k.Close();

                    // The scan stops at the first matching entry; later entries with the same name
                    // are ignored.
                    if (foundGroup)
                    {
                        break;
                    }
                }

                regKey.Close();
            }
            else
            {
                return false;
            }

            // Success also requires the folder to exist on disk, so a matching registry entry that
            // points to a missing folder still returns false.
            return System.IO.Directory.Exists(catalogsPath);
        }
    }
}
