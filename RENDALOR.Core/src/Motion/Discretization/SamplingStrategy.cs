namespace RENDALOR.Motion.Discretization
{
    /// <summary>
    /// Configurations <see cref="FrameSampler"/>s can use to sample 
    /// breaks and path segments.
    /// </summary>
    public enum SamplingStrategy {
        /// <summary>
        /// Sequential walks the segments in order; Recursive subdivides them.
        /// </summary>
        Sequential,
        Recursive
    }
}
