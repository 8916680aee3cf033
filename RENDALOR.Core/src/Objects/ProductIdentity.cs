/*
 * Describes a product by an alias plus an optional provider, series, denomination, version and
 * unique identifier, each exposed as a serialized data member. ToString builds a readable label
 * from whichever descriptive parts are set and appends the alias in parentheses. Cloning goes
 * through the protected copy constructor, which copies every field and gives the copy a new GUID
 * unless the caller asks to keep the original one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Objects
{
    [DataContract]
    public partial class ProductIdentity : Identifier
    {
        public ProductIdentity(string alias, string provider = null, string series = null, string denomination = null, string version = null, string uniqueIdentifier = null)
            : base(alias)
        {
            Provider = provider;
            Series = series;
            Denomination = denomination;
            Version = version;
            UniqueIdentifier = uniqueIdentifier;
        }

        protected ProductIdentity(ProductIdentity clonee, bool retainGuid = false)
            : this(clonee.Alias, clonee.Provider, clonee.Series, clonee.Denomination, clonee.Version, clonee.UniqueIdentifier)
        {
            // This runs after the chained constructor, so it replaces any GUID set during
            // construction; Clone() without arguments takes the default false and gets a fresh
            // GUID.
            GUID = retainGuid ? clonee.GUID : Guid.NewGuid();
        }
        
        [ DataMember ] public string Provider { get; set; }
        
        [ DataMember ] public string Series { get; set; }

        [ DataMember ] public string Denomination { get; set; }

        [ DataMember ] public string Version { get; set; }

        [ DataMember ] public string UniqueIdentifier { get; set; }

        /// <summary>
        /// Only the alias counts toward validity; every descriptive part may be null or empty.
        /// </summary>
        public bool IsValid { get => !string.IsNullOrEmpty(Alias); }

        public override string ToString()
        {
            var alias = "";

            var components = new List<string>();
            
            if ( !string.IsNullOrEmpty(Provider) ) components.Add(Provider);

            if ( !string.IsNullOrEmpty(Series) ) components.Add(Series);
        
            if ( !string.IsNullOrEmpty(Denomination) ) components.Add(Denomination);

            if ( !string.IsNullOrEmpty(Version) ) components.Add(Version);
        
            // With Provider "A", Version "2" and Alias "x", the label is "A 2 (x)"; with no parts
            // and no alias it is "Unknown object".
            alias = components.Any() ? string.Join(" ", components) : "Unknown object";
            
            if ( !string.IsNullOrEmpty(Alias) ) alias += " (" + Alias + ")" ;

            return alias;
        }

        public override Identifier Clone() => new ProductIdentity(this);

        public override Identifier Clone(bool retainGuid) => new ProductIdentity(this, retainGuid);
    }
}
