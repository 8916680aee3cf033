namespace RENDALOR.Diagnosis
{
    /// <summary>
    /// WHAT: Defines the level of precision of a diagnosis.
    /// </summary>
    public enum DiagnosisPrecision
    {
        /// <summary>
        /// WHAT: The diagnosing algorithm checks a subset of the sequence or state.
        /// </summary>
        Representative,

        /// <summary>
        /// WHAT: The diagnosing algorithm checks the entire sequence or state.
        /// </summary>
        Thorough
    }
}
