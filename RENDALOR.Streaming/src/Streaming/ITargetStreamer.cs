using RENDALOR.Motion.Settings;
using RENDALOR.Streaming.Providers;

namespace RENDALOR.Streaming {

    /// <summary>
    /// Describes a class which can stream a <see cref="MatrixFrame"/> target to a <see cref="Node"/>.
    /// </summary>
    public interface ITargetStreamer {

        /// <summary>Indicates whether the <see cref="Node" /> is currently being streamed.</summary>
        bool IsStreaming { get; }

        /// <summary>
        /// The <see cref="MotionSettings"/> used by the streamer.
        /// </summary>
        MotionSettings MotionSettings { get; set; }

        /// <summary>
        /// The <see cref="ITargetProvider" /> instance that will provide <see cref="Target"/> for streaming to the <see cref="RENDALOR.Control.Node" />.
        /// </summary>
        ITargetProvider TargetProvider { get; set; }
    }
}
