using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Logic
{
    /// <summary>
    /// An <see cref="Evaluable"/> is a fundamental unit of comparison for the RENDALOR_Runtime.
    /// It can be converted to and from a <see cref="bool"/>.
    /// </summary>
    [DataContract]
    public abstract class Evaluable : IEvaluable
    {
        /// <inheritdoc cref="Evaluable"/> 
        public abstract bool Evaluate();

        /// <summary>
        /// Converting to bool runs Evaluate, so each implicit use may have side effects such as
        /// advancing a counter.
        /// </summary>
        public static implicit operator bool(Evaluable evaluable)
        {
            return evaluable.Evaluate();
        }

        /// <summary>
        /// Lets a plain true or false be used wherever an Evaluable is expected.
        /// </summary>
        public static implicit operator Evaluable(bool boolean)
        {
            return new EvaluableBoolean(boolean);
        }
    }
}
