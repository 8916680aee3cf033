using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Helpers;
using Newtonsoft.Json;

namespace RENDALOR.Control.Subsystems.Procedures
{
    [DataContract]
    public class ProcedureLoadingSettings : SettingsBase, IEquatable<ProcedureLoadingSettings>
    {
        #region Fields

        private string _rootPath;

        private Uri _basePath;

        private Dictionary<string, string> _pathOverrides = new Dictionary<string, string>();

        #endregion

        /// <summary>Initialises an instance of the <see cref="ProcedureLoadingSettings"/> class.</summary>
        /// <param name="rootPath">The root path.</param>
        /// <param name="basePath">The base path.</param>
        [JsonConstructor]
        public ProcedureLoadingSettings(string rootPath, string basePath = null)
        {
            _rootPath = rootPath;
            BasePath = basePath;
        }

        /// <summary>Initialises an instance of the <see cref="ProcedureLoadingSettings"/> class.</summary>
        /// <param name="clonee">The instance to clone.</param>
        protected ProcedureLoadingSettings(ProcedureLoadingSettings clonee) 
            : base(clonee, false)
        {
            _rootPath = clonee.RootPath;
            BasePath = clonee.BasePath;
            // Entries are copied into this instance's own dictionary, so later changes to the
            // clone's overrides leave the original untouched.
            foreach (var pair in clonee.PathOverrides)
                PathOverrides[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Gets the path from which procedures should be loaded.
        /// </summary>
        /// <value>
        /// The path from which procedures should be loaded.
        /// </value>
        [DataMember]
        public string RootPath
        {
            get => _rootPath; 
            private set
            {
                if (string.Equals(_rootPath, value, StringComparison.Ordinal)) return;
                _rootPath = value;
                OnPropertyChanged(nameof(RootPath));
                // IsValid depends on RootPath, so listeners are also told that it may have
                // changed.
                OnPropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// Gets or sets the base path.
        /// </summary>
        /// <value>
        /// The base path.
        /// </value>
        [DataMember]
        public string BasePath
        {
            // Reads back the separator the setter appends, so "C:\procs" is returned as
            // "C:\procs\"; trimming before appending keeps a value that is set repeatedly from
            // gaining more separators.
            get => _basePath?.OriginalString;
            set
            {
                // Any non-null value must be an absolute path, because the Uri constructor throws
                // UriFormatException for a relative string such as "procs".
                if (value == null)
                {
                    _basePath = null;
                    OnPropertyChanged(nameof(BasePath));
                    return;
                }

                // Ensure path ends with separator for proper Uri handling
                _basePath = new Uri($"{value.TrimEnd(System.IO.Path.DirectorySeparatorChar)}{System.IO.Path.DirectorySeparatorChar}");
                OnPropertyChanged(nameof(BasePath));
            }
        }

        /// <summary>
        /// Gets or sets the path overrides used to determine target folder for patterns.
        /// </summary>
        /// <value>
        /// The path overrides.
        /// </value>
        [DataMember]
        private Dictionary<string, string> PathOverrides
        {
            get => _pathOverrides; 
            set
            {
                // Dictionary equality is by reference, so only assigning a different instance
                // raises the notification. Adding or removing entries through the methods below
                // changes the same instance.
                if (Equals(_pathOverrides, value)) return;
                _pathOverrides = value;
                OnPropertyChanged(nameof(PathOverrides));
            }
        }

        /// <summary>Determines whether the current instance is valid.</summary>
        /// <returns><c>true</c> if the current instance is valid; <c>false</c> otherwise.</returns>
        public override bool IsValid => !string.IsNullOrEmpty(RootPath);

        /// <summary>
        /// Adds a path override.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <param name="path">The path.</param>
        /// <param name="relative">if set to <c>true</c> path is relative.</param>
        public void AddPathOverride(string pattern, string path, bool relative = false)
        {
            if (string.IsNullOrEmpty(pattern) || string.IsNullOrEmpty(path))
                return;
            // A relative path is resolved against RootPath when it is added, and Path.Combine
            // throws if RootPath is null. Adding the same pattern again replaces its earlier path.
            PathOverrides[pattern] = relative ? System.IO.Path.Combine(RootPath, path) : path;
        }

        /// <summary>
        /// Clears the path overrides.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        public void ClearPathOverrides(string pattern = null)
        {
            // A null pattern clears every override. A pattern that is not present is ignored.
            if (pattern == null)
            {
                PathOverrides.Clear();
                return;
            }

            PathOverrides.Remove(pattern);
        }

        /// <summary>
        /// Gets the path at which a given file should be located.
        /// </summary>
        /// <param name="path">The (base) path.</param>
        /// <returns>The target local storage path for the procedure.</returns>
        public string GetUploadPath(string path)
        {
            // With BasePath "C:\src" and RootPath "D:\procs", "C:\src\a\b.txt" becomes "a\b.txt"
            // and then, with no matching override, "D:\procs\a\b.txt".
            path = GetRelativePath(path);
            // The first pattern that matches wins. Dictionary does not define its enumeration
            // order, so patterns that overlap give no fixed priority.
            foreach (var pair in PathOverrides)
            {
                // Patterns are matched against the path after it is made relative to BasePath, not
                // against the path as passed in.
                if (StringHelpers.Matches(path, pair.Key, false))
                    return System.IO.Path.Combine(pair.Value, path);
            }

            // Root is default.
            return System.IO.Path.Combine(RootPath, path);
        }

        /// <summary>
        /// With BasePath "C:\src\", "C:\src\a\my%20file.txt" becomes "a\my file.txt", and a path
        /// outside the base gives "..\" segments. When BasePath is set, a non-empty path must be
        /// absolute or the Uri constructor throws.
        /// </summary>
        private string GetRelativePath(string path)
        {
            if (_basePath == null || string.IsNullOrEmpty(path)) return path;

            // Using Uri for robust relative path calculation.
            // UnescapeDataString handles URL-encoded characters in file names.
            // Replace '/' with the native separator if needed.
            return Uri.UnescapeDataString(_basePath.MakeRelativeUri(new Uri(path))
                .ToString().Replace('/', System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Creates a clone of the current instance.
        /// </summary>
        /// <returns>
        /// A clone of the current instance.
        /// </returns>
        public override SettingsBase Clone()
        {
            return new ProcedureLoadingSettings(this);
        }

        /// <summary>Determines whether the specified <see cref="object" />, is equal to this instance.</summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj) => Equals(obj as ProcedureLoadingSettings);

        /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><c>true</c> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <c>false</c>.</returns>
        public bool Equals(ProcedureLoadingSettings other)
        {
            return other != null &&
                   (ReferenceEquals(this, other) || (Identity.Equals(other.Identity) &&
                    string.Equals(RootPath, other.RootPath, StringComparison.OrdinalIgnoreCase) &&
                    OverridesEqual(PathOverrides, other.PathOverrides)));
        }

        private static bool OverridesEqual(Dictionary<string, string> a, Dictionary<string, string> b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.Count != b.Count) return false;
            foreach (var pair in a)
            {
                if (!b.TryGetValue(pair.Key, out var value) || !string.Equals(pair.Value, value, StringComparison.Ordinal))
                    return false;
            }

            return true;
        }

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            var hashCode = 892325110;
            // The arithmetic runs unchecked, so overflow wraps instead of throwing.
            hashCode = (hashCode * -1521134295) + base.GetHashCode();
            hashCode = (hashCode * -1521134295) + EqualityComparer<Dictionary<string, string>>.Default.GetHashCode(PathOverrides);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(BasePath);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(RootPath);
            return hashCode;
        }
    }
}
