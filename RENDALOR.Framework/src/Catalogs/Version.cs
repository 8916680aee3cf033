/*
 * Represents a version with two to four numeric parts plus optional dot-separated release labels,
 * wrapping a System.Version for the numbers and a list for the labels. Every constructor funnels
 * through CreateSystemVersion and the protected constructor, which keep an undefined patch or
 * revision as -1 and store an empty label set as null. Text enters through TryParse, which on
 * success builds a four-part value, and leaves through ToString, which trims trailing zero parts.
 * Equality, ordering and hashing defer to VersionComparer.Default, and implicit operators convert
 * to and from SemanticVersion, NuGetVersion, VersionInfo and System.Version, turning null into
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using Newtonsoft.Json;

namespace RENDALOR.Catalogs
{
    /// <summary>
    /// With DataContract applied, Newtonsoft serializes only the DataMember properties Major,
    /// Minor, Patch, Revision and ReleaseLabels, which match the parameters of the JsonConstructor.
    /// </summary>
    [DataContract]
    public class Version : IEquatable<Version>, IComparable<Version>, ICloneable<Version>
    {
        /// <summary>
        /// Either null or a non-empty list, because the protected constructor turns an empty
        /// sequence into null, so a null check here means there are no labels.
        /// </summary>
        private readonly List<string> _releaseLabels;
        /// <summary>
        /// Holds the numeric parts and is never null; a part left undefined reads back as -1
        /// through Patch or Revision.
        /// </summary>
        private readonly System.Version _version;

        /// <summary>
        /// Builds a four-part value with patch and revision 0, so this prints as "1.2" but reports
        /// Patch 0 rather than -1.
        /// </summary>
        public Version(int major, int minor)
            : this(major, minor, 0, 0, Enumerable.Empty<string>())
        {
        }

        public Version(int major, int minor, string releaseLabel)
            : this(major, minor, 0, ParseReleaseLabels(releaseLabel))
        {
        }

        public Version(int major, int minor, IEnumerable<string> releaseLabels)
            : this(major, minor, 0, 0, releaseLabels)
        {
        }

        public Version(int major, int minor, int patch)
            : this(major, minor, patch, Enumerable.Empty<string>())
        {
        }

        public Version(int major, int minor, int patch, string releaseLabel)
            : this(major, minor, patch, ParseReleaseLabels(releaseLabel))
        {
        }

        public Version(int major, int minor, int patch, IEnumerable<string> releaseLabels)
            : this(major, minor, patch, 0, releaseLabels)
        {
        }

        public Version(int major, int minor, int patch, int revision)
            : this(major, minor, patch, revision, Enumerable.Empty<string>())
        {
        }

        public Version(int major, int minor, int patch, int revision, string releaseLabel)
            : this(major, minor, patch, revision, ParseReleaseLabels(releaseLabel))
        {
        }

        /// <summary>
        /// JSON is deserialized through this constructor. A patch or revision of -1 is read as an
        /// undefined part, as a two- or three-part System.Version reports it; other negative
        /// components make System.Version throw ArgumentOutOfRangeException.
        /// </summary>
        [JsonConstructor]
        public Version(int major, int minor, int patch, int revision, IEnumerable<string> releaseLabels)
            : this(CreateSystemVersion(major, minor, patch, revision), releaseLabels)
        {
        }

        private static System.Version CreateSystemVersion(int major, int minor, int patch, int revision)
        {
            // Both parts at -1 mean a two-part source: (1, 2, -1, -1) becomes 1.2 and still
            // reports -1 for Patch and Revision, so a copy or a JSON round trip keeps the original
            // part count.
            if (patch == -1 && revision == -1)
            {
                return new System.Version(major, minor);
            }

            if (revision == -1)
            {
                return new System.Version(major, minor, patch);
            }

            return new System.Version(major, minor, patch, revision);
        }

        protected Version(System.Version version, string releaseLabel = null)
            : this(version, ParseReleaseLabels(releaseLabel))
        {
        }

        protected Version(System.Version version, IEnumerable<string> releaseLabels)
        {
            // A null label sequence leaves _releaseLabels null; a non-null one is copied with
            // ToList, so later changes to the caller's sequence do not reach this instance.
            _version = version ?? throw new ArgumentNullException(nameof(version));

            if (releaseLabels == null)
            {
                return;
            }

            _releaseLabels = releaseLabels.ToList();
            if (_releaseLabels?.Any() == false)
            {
                _releaseLabels = null;
            }
        }

        /// <summary>
        /// Rebuilds from the other value's parts, so -1 parts keep their meaning and the label list
        /// is copied, not shared; a null argument throws NullReferenceException when its Major is
        /// read.
        /// </summary>
        public Version(Version version)
            : this(version.Major, version.Minor, version.Patch, version.Revision, version.ReleaseLabels)
        {
        }

        [DataMember]
        public int Major => _version.Major;

        [DataMember]
        public int Minor => _version.Minor;

        [DataMember]
        public int Patch => _version.Build;

        [DataMember]
        public int Revision => _version.Revision;

        /// <summary>
        /// When labels exist this returns the stored list itself; with none it returns a new empty
        /// list on each call.
        /// </summary>
        [DataMember]
        public List<string> ReleaseLabels => _releaseLabels ?? new List<string>();

        public string Release
        {
            get
            {
                // Labels are joined with dots, so [beta, 2] gives "beta.2"; labels that are all
                // empty still give text here, such as "." for two empty labels, while IsPrerelease
                // stays false.
                if (_releaseLabels != null)
                {
                    return string.Join(".", _releaseLabels);
                }

                return string.Empty;
            }
        }

        public virtual bool IsPrerelease
        {
            get
            {
                if (_releaseLabels != null)
                {
                    return _releaseLabels.Any(t => !string.IsNullOrEmpty(t));
                }

                return false;
            }
        }

        // Returns true if a version like 0.0.0.0 or likewise is provided.
        public bool IsZeroed
        {
            get
            {
                // A two-part value such as one from new System.Version(0, 0) is not zeroed,
                // because its Patch and Revision are -1.
                if ((Major == 0) && (Minor == 0) && (Patch == 0) && (Revision == 0))
                {
                    return true;
                }

                return false;
            }
        }

        public override string ToString()
        {
            var partCount = 2;
            var release = string.Empty;

            if (Revision > 0)
            {
                partCount = 4;
            }
            else
            {
                if (Patch > 0)
                {
                    partCount = 3;
                }
            }

            // Labels are appended only when at least one is non-empty, so 1.0 with labels [beta,
            // 2] gives "1.0-beta.2".
            if (IsPrerelease)
            {
                release = "-" + Release;
            }

            return _version.ToString(partCount) + release;
        }

        public string ToString(int partCount)
        {
            var release = string.Empty;

            // The part count is clamped to 1..4 and to the parts that are defined, because
            // System.Version.ToString rejects counts outside the parts it has.
            if (partCount > 4)
            {
                partCount = 4;
            }

            // At most one of these two checks applies: for a three-part 1.2.3, ToString(4) drops
            // to 3 and gives "1.2.3", and for a two-part 1.2 it drops to 2.
            if (partCount > 2 && Patch < 0)
            {
                partCount = 2;
            }
            else if (partCount > 3 && Revision < 0)
            {
                partCount = 3;
            }

            if (IsPrerelease)
            {
                release = "-" + Release;
            }

            if (partCount < 1)
            {
                partCount = 1;
            }

            return _version.ToString(partCount) + release;
        }

        public Version Clone()
        {
            // The copy constructor gives the clone its own label list.
            return new Version(this);
        }

        public override int GetHashCode()
        {
            // Hashing goes through the same comparer as CompareTo, Equals and the operators, so
            // all of them follow one set of rules.
            return VersionComparer.Default.GetHashCode(this);
        }

        public virtual int CompareTo(object obj)
        {
            // A non-Version argument becomes null through the as cast and is compared as a null
            // version.
            return CompareTo(obj as Version);
        }

        public virtual int CompareTo(Version other)
        {
            return VersionComparer.Default.Compare(this, other);
        }

        public override bool Equals(object obj)
        {
            // An object of another type becomes null through the as cast, so it is compared like a
            // null version.
            return Equals(obj as Version);
        }

        public virtual bool Equals(Version other)
        {
            return Compare(this, other) == 0;
        }

        public static bool operator ==(Version version1, Version version2)
        {
            // The operators go through the static Compare, so a null left operand reaches the
            // comparer rather than needing an instance call.
            return Compare(version1, version2) == 0;
        }

        public static bool operator !=(Version version1, Version version2)
        {
            return Compare(version1, version2) != 0;
        }

        public static bool operator <(Version version1, Version version2)
        {
            return Compare(version1, version2) < 0;
        }

        public static bool operator <=(Version version1, Version version2)
        {
            return Compare(version1, version2) <= 0;
        }

        public static bool operator >(Version version1, Version version2)
        {
            return Compare(version1, version2) > 0;
        }

        public static bool operator >=(Version version1, Version version2)
        {
            return Compare(version1, version2) >= 0;
        }

        private static int Compare(Version version1, Version version2)
        {
            return VersionComparer.Default.Compare(version1, version2);
        }

        public static Version Parse(string value)
        {
            // Null or empty text gives null, and so does any text TryParse rejects; the caller
            // gets no reason.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            TryParse(value, out var version);
            return version;
        }

        public static bool TryParse(string value, out Version version)
        {
            version = null;

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Surrounding whitespace is trimmed before splitting, so " 1.2 " parses like "1.2".
            value = value.Trim();

            // All text after the first hyphen becomes the label: "1.0-beta-2"
            // gives labels ["beta-2"].
            var parts = value.Split(new[] { '-' }, 2);
            if (parts.Length == 0)
            {
                return false;
            }

            var versionParts = parts[0].Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            var intVersionParts = new int[4];
            for (var i = 0; i < versionParts.Length; i++)
            {
                // Any segment that is not an integer or is too large for int fails the whole
                // parse, even past the fourth segment.
                if (!int.TryParse(versionParts[i], out var intVersionPart))
                {
                    return false;
                }

                if (i < 4)
                {
                    intVersionParts[i] = intVersionPart;
                }
            }

            // Uses the string-label constructor, so the label text is split on dots; a trailing
            // hyphen as in "1.0-" leaves empty label text and therefore no labels.
            version = new Version(
                intVersionParts[0],
                intVersionParts[1],
                intVersionParts[2],
                intVersionParts[3],
                parts.Length > 1 ? parts[1] : null);

            return true;
        }

        private static IEnumerable<string> ParseReleaseLabels(string releaseLabels)
        {
            if (string.IsNullOrEmpty(releaseLabels))
            {
                return null;
            }

            // "beta.2" yields [beta, 2]; the null returned for empty input is what the protected
            // constructor treats as having no labels.
            return releaseLabels.Split('.');
        }

        public static implicit operator SemanticVersion(Version existingVersion)
        {
            if (!(existingVersion is null))
            {
                // Revision is not passed, so it is lost here and comes back as 0 through the
                // reverse conversion; build metadata is left empty.
                return new SemanticVersion(
                    existingVersion.Major,
                    existingVersion.Minor,
                    existingVersion.Patch,
                    existingVersion.ReleaseLabels,
                    string.Empty);
            }

            return null;
        }

        public static implicit operator Version(SemanticVersion existingVersion)
        {
            if (!(existingVersion is null))
            {
                // Goes through the three-number constructor, so the result has revision 0.
                return new Version(
                    existingVersion.Major,
                    existingVersion.Minor,
                    existingVersion.Patch,
                    existingVersion.ReleaseLabels);
            }

            return null;
        }

        public static implicit operator NuGetVersion(Version existingVersion)
        {
            if (!(existingVersion is null))
            {
                // All four numbers and the labels carry over, with empty metadata.
                return new NuGetVersion(
                    existingVersion.Major,
                    existingVersion.Minor,
                    existingVersion.Patch,
                    existingVersion.Revision,
                    existingVersion.ReleaseLabels,
                    string.Empty);
            }

            return null;
        }

        public static implicit operator Version(NuGetVersion existingVersion)
        {
            if (!(existingVersion is null))
            {
                return new Version(
                    existingVersion.Major,
                    existingVersion.Minor,
                    existingVersion.Patch,
                    existingVersion.Revision,
                    existingVersion.ReleaseLabels);
            }

            return null;
        }

        public static implicit operator VersionInfo(Version existingVersion)
        {
            if (!(existingVersion is null))
            {
                // VersionInfo is built from a NuGetVersion, so this argument passes through the
                // NuGetVersion conversion above.
                return new VersionInfo(existingVersion);
            }

            return null;
        }

        public static implicit operator Version(VersionInfo existingVersion)
        {
            // VersionInfo.Version is a NuGetVersion, so the result comes through the NuGetVersion
            // conversion, and a null VersionInfo gives null.
            return existingVersion?.Version;
        }

        public static implicit operator Version(System.Version existingVersion)
        {
            if (!(existingVersion is null))
            {
                // The System.Version keeps its own part count, so a two-part source gives Patch
                // and Revision of -1 and no labels.
                return new Version(existingVersion);
            }

            return null;
        }
    }
}
