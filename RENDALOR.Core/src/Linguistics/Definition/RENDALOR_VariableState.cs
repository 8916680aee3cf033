using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Linguistics.Definition
{
    /// <summary>
    /// WHAT: Defines the state of a procedure's variable or constraint.
    /// </summary>
    public enum RENDALOR_VariableState
    {
        /// <summary>
        /// WHAT: RENDALOR.ExpressionParser value to flag a new, not existing or removedvariable or constraint.
        /// </summary>
        Unset = -1,

        /// <summary>
        /// WHAT: The variable is instantiated and used.
        /// </summary>
        Variable,

        /// <summary>
        /// WHAT: The variable is instantiated but not used.
        /// </summary>
        Ignore,

        /// <summary>
        /// WHAT: The variable is never instantiated and is used as a constraint (therefore, as a literal).
        /// </summary>
        Constraint
    }
}
