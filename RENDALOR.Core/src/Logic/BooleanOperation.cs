using System.Runtime.Serialization;

namespace RENDALOR.Logic
{
    /// <summary>
    /// Boolean operation to be executed.
    /// </summary>
    /// <seealso cref="Evaluable" />
    [DataContract]
    public class BooleanOperation : Evaluable
    {
        /// <summary>
        /// Gets the operator.
        /// </summary>
        /// <value>
        /// The operator.
        /// </value>
        [DataMember]
        internal RENDALOR_BooleanOperator Operator { get; set; } = RENDALOR_BooleanOperator.Unset;

        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanOperation"/> class.
        /// </summary>
        public BooleanOperation()
        {
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        [DataMember]
        internal Evaluable Target { get; set; }

        /// <summary>
        /// Gets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        [DataMember]
        internal Evaluable Source { get; set; }

        /// <summary>
        /// Generates a <see cref="string"/> that represents the current instance.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current instance.</returns>
        public override string ToString()
            => $"({Source}) {RENDALOR_BooleanOperatorDescriptions.Description(Operator)} ({Target})";

        /// <summary>
        /// Evaluates this instance.
        /// </summary>
        /// <returns>Result of the evaluation.</returns>
        public override bool Evaluate()
            => Evaluate(Source?.Evaluate() ?? false, Target?.Evaluate() ?? false, Operator);

        /// <summary>
        /// Evaluates the with the specified source evaluable and current target evaluable.
        /// </summary>
        /// <param name="a">The source evaluation.</param>
        /// <returns>Result of the evaluation.</returns>
        internal bool Evaluate(bool a)
            => Evaluate(a, Target?.Evaluate() ?? false, Operator);

        /// <summary>
        /// Evaluates the with the specified source and target evaluations.
        /// </summary>
        /// <param name="a">The source evaluation.</param>
        /// <param name="b">The target evaluation.</param>
        /// <returns>Result of the evaluation.</returns>
        internal bool Evaluate(bool a, bool b)
            => Evaluate(a, b, Operator);

        /// <summary>
        /// Evaluates the specified evaluation with the specified operator.
        /// </summary>
        /// <param name="a">The source evaluation.</param>
        /// <param name="b">The target evaluation.</param>
        /// <param name="op">The operator.</param>
        /// <returns>Result of the evaluation.</returns>
        internal static bool Evaluate(bool a, bool b, RENDALOR_BooleanOperator op)
        {
            // Unknown or Unset operators fall to the default branch and yield false.
            bool result;
            switch (op)
            {
                case RENDALOR_BooleanOperator.And:
                    // The non-short-circuit & and | are used, but both inputs are already
                    // evaluated booleans, so the result is the same as with && and ||.
                    result = a & b;
                    break;
                case RENDALOR_BooleanOperator.Or:
                    result = a | b;
                    break;
                // Not takes no operands here and always yields false. Negation is not performed by
                // this method.
                case RENDALOR_BooleanOperator.Not:
                    result = false;
                    break;
                case RENDALOR_BooleanOperator.Nand:
                    // Nand and Nor are the negations of And and Or. For example, a = true and b =
                    // false gives Nand true and Nor false.
                    result = !(a & b);
                    break;
                case RENDALOR_BooleanOperator.Nor:
                    result = !(a | b);
                    break;
                case RENDALOR_BooleanOperator.Xor:
                    result = a ^ b;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
    }
}
