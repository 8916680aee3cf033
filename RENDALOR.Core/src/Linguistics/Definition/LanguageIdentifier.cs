/*
 * Identifies a language by an alias, with an optional provider and version, all serialized as data
 * contract members. Equality and hashing compare the three strings case-insensitively under the
 * invariant culture, so instances that differ only in casing match as dictionary keys. Two text
 * forms exist: a spaced display string and an underscore-joined one.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class LanguageIdentifier : Identifier, IEquatable<LanguageIdentifier>
    {
        public LanguageIdentifier() { }

        public LanguageIdentifier(string alias) : base(alias) { }

        public LanguageIdentifier(string alias, string provider, string version) : base(alias)
        {
            Provider = provider;
            Version = version;
        }

        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public string Provider { get; set; }
        
        public override string ToString()
        {
            // A null Version adds nothing; an empty one still adds a trailing space.
            var version = Version != null ? " " + Version : "";
            if (string.IsNullOrEmpty(Alias))
                return "Unknown Language Identifier";
            // A null Provider concatenates as empty, leaving a leading space, e.g. " en 2".
            return Provider + " " + Alias + version;
        }

        /// <summary>
        /// Converts the identifier to a single string
        /// </summary>
        public string ToConcatenatedString() 
            => string.Join("_", new[] { Provider, Alias, Version }.Where(s => !string.IsNullOrEmpty(s)));

        public bool Equals(LanguageIdentifier other)
        {
            if (other is null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Null strings match only null; "EN" equals "en".
            return base.Equals(other) 
                   && string.Equals(Alias, other.Alias, StringComparison.InvariantCultureIgnoreCase) 
                   && string.Equals(Version, other.Version, StringComparison.InvariantCultureIgnoreCase) 
                   && string.Equals(Provider, other.Provider, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            // Non-LanguageIdentifier objects cast to null and compare false.
            return Equals(obj as LanguageIdentifier);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The same case-insensitive comparer keeps hashes consistent with Equals; null
                // parts add zero and overflow wraps.
                int hashCode = (397 * 397) ^ (Alias != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Alias) : 0);
                hashCode = (hashCode * 397) ^ (Version != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Version) : 0);
                hashCode = (hashCode * 397) ^ (Provider != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Provider) : 0);
                return hashCode;
            }
        }

    }
}
