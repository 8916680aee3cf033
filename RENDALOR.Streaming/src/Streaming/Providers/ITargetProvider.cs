using RENDALOR.Motion.Settings;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// A class which can provide a <see cref="Target"/>.
    /// </summary>
    public interface ITargetProvider {

        #region Target Provider

        /// <summary>Creates a <see cref="Target"/> instance.</summary>
        Target GetTarget();

        #endregion Target Provider
    }
}
