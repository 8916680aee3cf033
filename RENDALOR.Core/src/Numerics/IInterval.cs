using RENDALOR.Units;

namespace RENDALOR.Numerics
{
    /// <summary>
    /// Marks an interval between two unitized values
    /// </summary>
    public interface IInterval
    {
        /// <summary>
        /// Start of the interval
        /// </summary>
        IUnitizedValue T0 { get; set; }
        /// <summary>
        /// End of the interval
        /// </summary>
        IUnitizedValue T1 { get; set; }
        /// <summary>
        /// Length of the interval
        /// </summary>
        IUnitizedValue Length { get; }
        /// <summary>
        /// Smallest value of the interval
        /// </summary>
        IUnitizedValue Min { get; }
        /// <summary>
        /// Middle value of the interval
        /// </summary>
        IUnitizedValue Mid { get; }
        /// <summary>
        /// Largest value of the interval
        /// </summary>
        IUnitizedValue Max { get; }
        /// <summary>
        /// Direction of the interval
        /// </summary>
        int Sign { get; }
        /// <summary>
        /// Whether the interval is valid
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Whether the value lies within the interval
        /// </summary>
        /// <param name="t"></param>
        /// <param name="strictAtStart"></param>
        /// <param name="strictAtEnd"></param>
        /// <returns></returns>
        bool Contains(IUnitizedValue t, bool strictAtStart, bool strictAtEnd);

        /// <summary>
        /// Whether the value lies within the interval, reporting whether it lies at either end
        /// </summary>
        /// <param name="t"></param>
        /// <param name="testAtStart"></param>
        /// <param name="testAtEnd"></param>
        /// <param name="strictAtStart"></param>
        /// <param name="strictAtEnd"></param>
        /// <returns></returns>
        bool Contains(IUnitizedValue t, out bool testAtStart, out bool testAtEnd, bool strictAtStart = true, bool strictAtEnd = true);

        /// <summary>
        /// Limits the value to the interval
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        IUnitizedValue Clamp(IUnitizedValue value);
    }
}
