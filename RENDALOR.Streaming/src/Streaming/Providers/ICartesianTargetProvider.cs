using RENDALOR.Motion.Settings;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// A <see cref="ITargetProvider"/> whose <see cref="Target"/> carries a Cartesian frame, and which can therefore be the source of a <see cref="TargetModifyingProvider"/>.
    /// </summary>
    public interface ICartesianTargetProvider : ITargetProvider {
    }
}
