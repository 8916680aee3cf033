using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// Implements common target sources.
    /// </summary>
    public static class TargetProvider {

        /// <summary>
        /// The set ID for suite methods which create <see cref="ITargetProvider" />
        /// </summary>
        public const string TargetProviderSuite = "{E856E41D-6825-4549-AE46-4ED97DC7D457}";

        /// <summary>
        /// The set identifier for suite methods which provide fundamental <see cref="ITargetProvider"/> instances.
        /// </summary>
        public const string BasicTargetProvidersSet = "{9477BA40-CB30-4D79-B025-4E8878997470}";

        /// <summary>Creates a <see cref="ExplicitTargetProvider"/>.</summary>
        /// <param name="instance">The <see cref="ExplicitTargetProvider"/> instance is required as a <see langword="ref"/> class to ensure modifications at this entry-point pass-back to the calling <see cref="Node"/>.</param>
        /// <param name="target">The <see cref="Target"/> at which the <see cref="Node"/> should be moved.</param>
        /// <param name="provider">The <see cref="ITargetProvider"/> representing the <see cref="ExplicitTargetProvider"/> state.</param>
        public static void ExplicitTargetProvider([Cached, Hidden] ref ExplicitTargetProvider instance, Target target, out ITargetProvider provider) {
            // The instance is created once and reused through the ref parameter, so later calls
            // only replace its target.
            if (instance == null)
                instance = new ExplicitTargetProvider(target);

            // This assignment repeats the constructor value on the first call; there the
            // unchanged-target check returns early.
            instance.Target = target;

            provider = instance;
        }

        /// <summary>Creates a <see cref="CartesianFrameProvider"/>.</summary>
        /// <param name="instance">The <see cref="CartesianFrameProvider"/> instance is required as a <see langword="ref"/> class to ensure modifications at this entry-point pass-back to the calling <see cref="Node"/>.</param>
        /// <param name="frame">The <see cref="MatrixFrame"/> representing a Cartesian6D target at which the <see cref="Node"/> should be moved.</param>
        /// <param name="reference">
        /// The <see cref="Reference"/> from which to draw <see cref="CartesianFrame"/> coordinate values
        /// <para> A <see langword="null"/> value will set the <see cref="Reference"/> to the world, regardless of the <paramref name="inWorld" /> value.</para></param>
        /// <param name="inWorld">Indicates whether the frame is in world space, or relative to <paramref name="reference"/>.
        /// <para>Note that this value is ignored if the <paramref name="reference" /> is <see langword="null" />, in which case it will be assumed to be <see langword="true" />.</para></param>
        /// <param name="provider">The <see cref="ITargetProvider"/> representing the <see cref="CartesianFrameProvider"/> state.</param>
        public static void CartesianFrameProvider(
            [Cached, Hidden] ref CartesianFrameProvider instance,
            MatrixFrame frame,
            [Default(null)]
            Reference reference,
            [Default(true)]
            bool inWorld,
            out ITargetProvider provider) {
            // The instance is created once and then cached by the caller through the ref
            // parameter.
            if (instance == null)
                instance = new CartesianFrameProvider(frame, reference, inWorld);

            instance.Frame     = frame;
            // On the first call the constructor has already replaced a null reference with the
            // session root; assigning null here still stores null, because the property does not
            // apply that fallback.
            instance.Reference = reference;
            // Each assignment clears the cached target only when its value actually changes, so
            // identical inputs keep the previously built target.
            instance.InWorld   = inWorld;

            provider = instance;
        }
    }
}
