namespace RENDALOR.Logic {

    using RENDALOR.Numerics.Expressions;
    using RENDALOR.Units;

    /// <summary>
    /// Defines an interface that can be used to assign dynamic variable values to expressions.
    /// </summary>
    /// <remarks>
    /// Note that the expression underlying an implementation of <see cref="IExpression" /> will likely need to 
    /// support the use of unassigned variables, such as a <see cref="Variable" /> instance.
    /// </remarks>
    public interface IVariableExpression {

        /// <summary>
        /// The generic form of assigning a value to a variable symbol.
        /// </summary>
        /// <param name="symbol">The symbol name, which should be defined somewhere in the underlying expression.</param>
        /// <param name="value">The double-precision value to assign.</param>
        /// <returns>True if a symbol was succesffully assigned; false otherwise.</returns>
        /// <remarks>Note that an implementation of <see cref="IExpression"/> may not support this method, 
        /// and may instead choose to only implement explicit assignments based on the typed methods that this class exposes.</remarks>
        bool AssignVariableValue(string symbol, double value);

        /// <summary>
        /// Assigns a value to a variable symbol, from a custom-units ValueExpression.
        /// </summary>
        /// <param name="symbol">The symbol to assign.</param>
        /// <param name="value">The unitized value to assign.</param>
        /// <returns>True if a symbol was succesffully assigned; false otherwise.</returns>
        bool AssignVariableValue(string symbol, IUnitizedValue value);

        /// <summary>
        /// Assigns a value to a variable symbol, from a <see cref="Number" /> expression.
        /// </summary>
        /// <param name="symbol">The symbol to assign.</param>
        /// <param name="value">The custom number expression object to assign.</param>
        /// <returns>True if a symbol was succesffully assigned; false otherwise.</returns>
        bool AssignVariableValue(string symbol, Number value);
    }
}
