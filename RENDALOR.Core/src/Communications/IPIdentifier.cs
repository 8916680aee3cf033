/*
 * Wraps an IP address in an identifier that also carries the base alias and GUID, for DataContract
 * and Newtonsoft JSON serialization. Equality requires base equality plus an equal address, and
 * cloning can keep or replace the GUID.
 */
using Newtonsoft.Json;
using System.Net;
using System.Runtime.Serialization;

namespace RENDALOR.Communications
{
    [DataContract]
    public partial class IPIdentifier : Identifier
    {
        #region Constructor
        public IPIdentifier(string alias, IPAddress iPAddress) : this(alias, System.Guid.NewGuid(), iPAddress) { }
        public IPIdentifier(IPAddress iPAddress) : this(string.Empty, System.Guid.NewGuid(), iPAddress) { }
        /// <summary>
        /// Newtonsoft calls this constructor, so a deserialized identifier keeps its stored GUID
        /// instead of getting a new one.
        /// </summary>
        [JsonConstructor]
        public IPIdentifier(string alias, System.Guid guid, IPAddress iPAddress) : base(alias, guid) { IPAddress = iPAddress; }
        #endregion

        #region Properties
        [DataMember] public IPAddress IPAddress { get; private set; }
        #endregion

        #region Methods
        public override string ToString() { return string.Format("{0} : {1} : {2}", Alias, IPAddress, GUID); }
        public IPIdentifier Clone() { return new IPIdentifier(Alias, GUID, IPAddress); }
        /// <summary>
        /// Passing false keeps the alias and address but takes a newly generated GUID, so the copy
        /// never equals the source.
        /// </summary>
        public IPIdentifier Clone(bool retainGuid) { return retainGuid == false ? new IPIdentifier(Alias, IPAddress) : Clone(); }
        public bool Equals(IPIdentifier other)
        {
            if (other is null) return false;
            if (object.ReferenceEquals(this, other)) return true;
            return base.Equals(other) &&
                  object.Equals(IPAddress, other.IPAddress);
        }
        public override bool Equals(Identifier obj) { return Equals(obj as IPIdentifier); }
        /// <summary>
        /// The as cast turns any other type into null, which returns false.
        /// </summary>
        public override bool Equals(object obj) { return Equals(obj as IPIdentifier); }
        #endregion

        #region Static
        /// <summary>
        /// Resolves to static object.Equals, so two nulls compare equal and one null gives false
        /// before the overrides run.
        /// </summary>
        public static bool operator ==(IPIdentifier left, IPIdentifier right) { return Equals(left, right); }
        public static bool operator !=(IPIdentifier left, IPIdentifier right) { return !Equals(left, right); }
        #endregion
    }
}
