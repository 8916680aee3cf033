namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Resolution at which a motion is solved
    /// </summary>
    public enum SolvingFidelity
    {
        /// <summary>
        /// Only the targets themselves are solved
        /// </summary>
        TargetsOnly = 0,
        /// <summary>
        /// Coarse resolution
        /// </summary>
        Coarse = 1,
        /// <summary>
        /// Medium resolution
        /// </summary>
        Medium = 2,
        /// <summary>
        /// Fine resolution
        /// </summary>
        Fine = 3,
        /// <summary>
        /// Ultra fine resolution
        /// </summary>
        UltraFine = 4
    }
}
