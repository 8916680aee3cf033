/*
 * Event builder that records a part, a state value as text and a comparator, all serialized as
 * data members. Cloning copies these references along with the base settings, so the clone and the
 * original share the same part and comparator.
 */
using RENDALOR.Logic;
using RENDALOR.Objects.Parts;
using System.Runtime.Serialization;

namespace RENDALOR.Events
{
    [DataContract]
    internal partial class RENDALOR_StateEventBuilder : EventBuilder
    {
        #region Properties
        [DataMember] internal Part Object { get; set; }
        [DataMember] internal string StateValue { get; set; }
        [DataMember]
        internal Comparator Comparator { get; set; }
        #endregion

        #region Event building

        /// <summary>
        /// Both constructors are private, so instances are created only from within this class, for
        /// example through Clone.
        /// </summary>
        private RENDALOR_StateEventBuilder() { }
        private RENDALOR_StateEventBuilder(RENDALOR_StateEventBuilder clonee) : base(clonee)
        {
            Object = clonee.Object;
            StateValue = clonee.StateValue;
            Comparator = clonee.Comparator;
        }
        public override EventBuilder Clone()
        {
            return new RENDALOR_StateEventBuilder(this);
        }

        internal override void Build()
        {
        }
        #endregion
    }
}
