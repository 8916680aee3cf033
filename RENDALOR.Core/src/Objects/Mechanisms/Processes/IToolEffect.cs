using RENDALOR.Reflection;

namespace RENDALOR.Objects.Mechanisms.Processes
{
    /// <summary>
    /// Marks a non-motion proprietary processing equipment specific action that will occur as a downstream result of
    /// instructions which are submitted to a controller
    /// </summary>
    public interface IToolEffect : IIdentifiable
    {
        /// <summary>
        /// Instructs the effect to activate, typically by setting the underlying value(s)
        /// </summary>
        void Set();
    }

    /// <summary>
    /// Marks a non-motion proprietary processing equipment specific action that will occur as a downstream result of
    /// instructions which are submitted to a controller
    /// </summary>
    public interface IToolEffect<T> : IToolEffect where T : Tool
    {
        /// <summary>
        /// The tool which is affected by the effect
        /// </summary>
        T Tool { get; }
    }
}
