/*
 * Keeps one shared registry of machine languages keyed by identifier, filled by Add calls or
 * lazily from language files under a set of search directories. Search checks the cache first and
 * scans the disk only on a miss. It stores what it loads, so later lookups skip the scan.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Resources;
using RENDALOR.Serialization;

namespace RENDALOR.Linguistics
{
    public class LanguageManager
    {
        private static LanguageManager _instance;

        private ConcurrentDictionary<LanguageIdentifier, MachineLanguage> Languages { get; set; } =
            new ConcurrentDictionary<LanguageIdentifier, MachineLanguage>();

        private HashSet<string> SearchPaths { get; } = new HashSet<string>();

        private LanguageManager()
            => SearchPaths.Add(RENDALOR_InstallationPaths.ExtensionInstallationDirectory);

        /// <summary>
        /// Created on first access, when the constructor seeds the search set with the extension
        /// installation directory.
        /// </summary>
        public static LanguageManager Instance => _instance ?? (_instance = new LanguageManager());


        /// <summary>
        /// Returns false with language left at its default when neither the cache nor any directory
        /// yields a match.
        /// </summary>
        public bool Search(LanguageIdentifier descriptor, out MachineLanguage language)
        {
            if (Languages.TryGetValue(descriptor, out language))
                return true;

            foreach (var path in SearchPaths)
            {
                // Nonexistent directories are accepted when added and skipped here.
                if (!Directory.Exists(path))
                    continue;
                
                var result = Directory
                    .EnumerateFiles(path, $"*.{FileExt.Language}", SearchOption.AllDirectories);

                var toMatch = descriptor.ToConcatenatedString();

                // A file matches when its name without extension equals the concatenated
                // identifier exactly, using case-sensitive ordinal comparison.
                var match = result.FirstOrDefault(l =>
                    Path.GetFileNameWithoutExtension(l)?.Equals(toMatch) ?? false);

                if (match == null)
                    continue;
                
                language = match.DeserializeLanguage();
                
                Languages[descriptor] = language;
                
                return true;
            }

            return false;
        }

        public bool Add(MachineLanguage language, bool overwrite)
        {
            if (language == null)
                return false;
            
            // An existing entry blocks the add unless overwrite is set.
            if (Languages.TryGetValue(language.Identity, out _) && !overwrite)
                return false;
            
            Languages[language.Identity] = language;

            return true;
        }

        internal void Remove(LanguageIdentifier descriptor)
        {
            Languages.TryRemove(descriptor, out _);
        }

        public bool AddSearchDirectory(string path)
        {
            // Only a path naming an existing file is refused; a duplicate directory returns false
            // from the set.
            if (File.Exists(path))
                return false;

            return SearchPaths.Add(path);
        }

        public bool RemoveSearchDirectory(string path)
        {
            return SearchPaths.Remove(path);
        }
    }
}
