namespace RENDALOR.Logic {

    /// <summary>
    /// Implemented by any logic node that can be reduced to a single boolean result.
    /// </summary>
    public interface IEvaluable {
        /// <summary>
        /// Evaluates the underlying expression.
        /// </summary>
        bool Evaluate();
    }
}
