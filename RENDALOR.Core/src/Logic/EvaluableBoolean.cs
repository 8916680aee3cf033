/*
 * Wraps a constant bool as an Evaluable leaf whose Evaluate returns it unchanged.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Logic
{
    [DataContract]
    public class EvaluableBoolean : Evaluable
    {
        public EvaluableBoolean(bool value)
        {
            Value = value;
        }

        /// <summary>
        /// Serialized even though it is internal, because DataContract serialization includes
        /// marked non-public members.
        /// </summary>
        [DataMember]
        internal bool Value { get; set; }
        public override bool Evaluate()
        {
            return Value;
        }
        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
