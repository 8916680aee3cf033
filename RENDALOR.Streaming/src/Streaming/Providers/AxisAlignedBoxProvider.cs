using System;
using RENDALOR.Control;
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// <see cref="ICartesianTargetProvider"/> that ensures that a target <see cref="Target.Frame"/>'s <see cref="CartesianFrame"/> <see cref="Vector3D"/> is within a set limit of <see cref="AxisAlignedBox"/> <see cref="AxisAlignedBox.Minimum"/> and <see cref="AxisAlignedBox.Maximum"/>.
    /// </summary>
    /// <seealso cref="TargetModifyingProvider" />
    public partial class AxisAlignedBoxProvider : TargetModifyingProvider {

        #region Construction

        /// <summary>
        /// The containment set identifier for enumerable types which describe what kind of <see cref="AxisAlignedBox"/> the <see cref="AxisAlignedBoxProvider"/> is.
        /// </summary>
        private const string AxisAlignedBoxContainmentSet = "{E8B07B37-6D2A-42B6-B649-A85322B38328}";

        /// <summary>Creates a <see cref="AxisAlignedBoxProvider"/>.</summary>
        /// <param name="source">The target provider from which to draw Cartesian targets.</param>
        /// <param name="box">The <see cref="AxisAlignedBox"/> boundary box.</param>
        /// <param name="inside">If <see langword="true"/>, then the target is confined to the <paramref name="box"/>; otherwise it is kept outside it.</param>
        public AxisAlignedBoxProvider(ICartesianTargetProvider source, AxisAlignedBox box, bool inside) {
            Source       = source;
            Box          = box;
            EnsureInside = inside;
        }

        #endregion Construction

        #region Modifiers

        #region Constructors

        /// <summary>
        /// Creates a <see cref="AxisAlignedBoxProvider"/>.
        /// </summary>
        /// <param name="instance">The <see cref="AxisAlignedBoxProvider"/> instance is required as a <see langword="ref"/> class to ensure modifications at this entry-point pass-back to the calling <see cref="Node"/>.</param>
        /// <param name="source">The target provider from which to draw Cartesian targets.</param>
        /// <param name="minimum">The minimum of the <see cref="AxisAlignedBox"/>, defined in resting frame.</param>
        /// <param name="maximum">The maximum of the <see cref="AxisAlignedBox"/>, defined in resting frame.
        /// <para>If <paramref name="inside"/> is <see langword="true" />, then the target will be extracted to the closest point on <see cref="AxisAlignedBox.Surface" />. Otherwise, it will be contracted to the furthest point on <see cref="AxisAlignedBox.Surface" />.</para></param>
        /// <param name="inside">If <see langword="true"/>, then the point <see cref="Vector3D"/> in the target <see cref="MatrixFrame"/> will be confined to the <see cref="AxisAlignedBox"/>.
        /// <para>If <see langword="false"/>, then the closest point <see cref="Vector3D"/> in the target <see cref="MatrixFrame"/>'s position will not be confined to the <see cref="AxisAlignedBox"/>.</para></param>
        /// <param name="provider">The <see cref="ITargetProvider"/> representing the <see cref="AxisAlignedBoxProvider"/> state.</param>
        public static void Create(
            [Cached, Hidden] ref AxisAlignedBoxProvider instance,
            ICartesianTargetProvider source,
            Vector3D minimum,
            Vector3D maximum,
            [Default(true)] bool inside,
            out ITargetProvider provider) {
            // The box is rebuilt on every call so that a cached instance always picks up the
            // latest minimum and maximum inputs.
            AxisAlignedBox box = new AxisAlignedBox(minimum, maximum);

            // The instance is created only once and kept by the caller through the ref parameter;
            // later calls reuse it and only refresh its settings.
            if (instance == null)
                instance = new AxisAlignedBoxProvider(source, box, inside);

            // These assignments also run right after construction, so a new instance and a reused
            // one end up with the same state.
            instance.Box = box;
            instance.EnsureInside = inside;
            instance.Source = source;

            provider = instance;
        }

        #endregion Constructors

        /// <summary>
        /// If <see langword="true"/>, then the target <see cref="MatrixFrame"/>'s <see cref="CartesianFrame"/> <see cref="Vector3D"/> will be constrained to inside the <see cref="AxisAlignedBox"/>.
        /// <para>If <see langword="false"/>, then the target <see cref="MatrixFrame"/>'s <see cref="CartesianFrame"/> <see cref="Vector3D"/> will be constrained to outside the <see cref="AxisAlignedBox"/>.</para>
        /// </summary>
        public bool EnsureInside { get; set; }

        /// <summary>The <see cref="AxisAlignedBox"/> boundary box..</summary>
        public AxisAlignedBox Box { get; set; }

        #endregion Modifiers

        #region Target Provider

        /// <inheritdoc />
        public override Target GetTarget() {
            // The source is asked for a fresh target on each call, so any change upstream shows
            // through this modifier.
            Target target = Source.GetTarget();
            // Only Cartesian targets can be tested against the box; a target with no frame or no
            // Cartesian frame is rejected.
            if (target.Frame?.CartesianFrame == null)
                throw new ArgumentNullException(nameof(target), "No Cartesian target found to test for inclusion.");

            // The test runs in world coordinates, so the box bounds are compared against the world
            // position and not the frame's local offset.
            MatrixFrame frame = target.Frame.CartesianFrame.LocationInWorld();
            Vector3D position = frame.Position;

            // When the containment result already matches the wanted side, the original target is
            // passed through unchanged, keeping its host and frame.
            if (Box.Contains(position) == EnsureInside)
                return target;

            // Only the position is moved, onto the box surface on the wanted side; the orientation
            // is kept from the world frame.
            MatrixFrame updated = new MatrixFrame(Box.ClosestPoint(position, EnsureInside), frame.Rotation);
            // The corrected frame is in world coordinates, so it is re-expressed relative to the
            // original host before being paired with it.
            var host = target.Frame.CartesianFrame.Host;
            return new Target(new CompositeFrame(new ReferencedFrame(host, updated.RelativeTo(host.LocationInWorld()))));
        }

        #endregion Target Provider
    }
}
