/*
 * Holds the serializable description of a native language function on top of Identifier. It copies
 * itself through a constructor that takes the source and a retainGuid flag.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public partial class NativeFunctionDescriptor : Identifier
    {
        /// <summary>
        /// Json.NET uses this parameterless constructor, which passes "Unnamed" to the base, and
        /// then fills in the data members.
        /// </summary>
        [JsonConstructor]
        internal NativeFunctionDescriptor() : base("Unnamed")
        {
        }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Syntax { get; set; }

        [DataMember]
        public string Returns { get; set; }

        [DataMember]
        public NativeLanguageComponent ComponentType { get; set; }

        [DataMember]
        public bool Executor { get; set; }

        public override Identifier Clone()
        {
            // Passes true, so Clone() behaves exactly like Clone(true).
            return new NativeFunctionDescriptor(this, true);
        }

        public override Identifier Clone(bool retainGuid)
        {
            return new NativeFunctionDescriptor(this, retainGuid);
        }
    }
}
