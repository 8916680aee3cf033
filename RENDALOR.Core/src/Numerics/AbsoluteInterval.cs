using RENDALOR.Units;
using Newtonsoft.Json;
using RENDALOR.Units.Absolute;
using System.Runtime.Serialization;

namespace RENDALOR.Numerics
{
    /// <summary>
    /// A representation of an absolute time interval
    /// </summary>
    [DataContract]
    public class AbsoluteInterval : UnitizedInterval<AbsoluteValue>
    {
        /// <summary>
        /// Newtonsoft.Json uses this constructor when deserializing, instead of choosing among the
        /// others, and fills the endpoints afterward. DataContractSerializer calls no constructor,
        /// so nothing added here runs for that path.
        /// </summary>
        [JsonConstructor]
        public AbsoluteInterval()
        {

        }

        /// <summary>
        /// Create a copy of a given interval
        /// </summary>
        /// <param name="interval"></param>
        public AbsoluteInterval(AbsoluteInterval interval) : base(interval.T0, interval.T1) { }

        /// <summary>
        /// Create an interval with the given starting and ending
        /// </summary>
        /// <param name="ts"></param>
        /// <param name="te"></param>
        public AbsoluteInterval(AbsoluteValue ts, AbsoluteValue te) : base(ts, te) { }

        /// <summary>
        /// Create an interval with the 0 start time and the given ending
        /// </summary>
        /// <param name="te"></param>
        public AbsoluteInterval(AbsoluteValue te) : base(te) { }


    }
}
