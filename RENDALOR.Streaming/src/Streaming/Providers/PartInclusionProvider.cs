using System;
using RENDALOR.Control;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// <see cref="ICartesianTargetProvider"/> that ensures that a target <see cref="Target.Frame"/>'s <see cref="CartesianFrame"/> <see cref="Vector3D"/> is inside or outside the body of a <see cref="Part"/>.
    /// </summary>
    /// <seealso cref="TargetModifyingProvider" />
    public partial class PartInclusionProvider : TargetModifyingProvider {

        #region Construction

        /// <summary>
        /// The containment set identifier for enumerable types which describe what kind of <see cref="Part"/> the <see cref="PartInclusionProvider"/> tests against.
        /// </summary>
        private const string PartContainmentSet = "{C13DDA28-216A-4FE6-88BF-2A3F8E39D54C}";

        /// <summary>Creates a <see cref="PartInclusionProvider"/>.</summary>
        /// <param name="source">The target provider from which to draw Cartesian targets.</param>
        /// <param name="part">The <see cref="Part"/> whose body the target is tested against.</param>
        /// <param name="inside">If <see langword="true"/>, then the target is confined to the body of the <paramref name="part"/>; otherwise it is kept outside it.</param>
        public PartInclusionProvider(ICartesianTargetProvider source, Part part, bool inside) {
            Source       = source;
            Part         = part;
            EnsureInside = inside;
        }

        #endregion Construction

        #region Modifiers

        #region Constructors

        /// <summary>
        /// Creates a <see cref="PartInclusionProvider"/>.
        /// </summary>
        /// <param name="instance">The <see cref="PartInclusionProvider"/> instance is required as a <see langword="ref"/> class to ensure modifications at this entry-point pass-back to the calling <see cref="Node"/>.</param>
        /// <param name="source">The target provider from which to draw Cartesian targets.</param>
        /// <param name="part">The <see cref="Part"/> whose body the target is tested against.</param>
        /// <param name="inside">If <see langword="true"/>, then the point <see cref="Vector3D"/> in the target <see cref="MatrixFrame"/> will be confined to the body of the <paramref name="part"/>.
        /// <para>If <see langword="false"/>, then it will be kept outside the body of the <paramref name="part"/>.</para></param>
        /// <param name="provider">The <see cref="ITargetProvider"/> representing the <see cref="PartInclusionProvider"/> state.</param>
        public static void Create(
            [Cached, Hidden] ref PartInclusionProvider instance,
            ICartesianTargetProvider source,
            Part part,
            [Default(true)] bool inside,
            out ITargetProvider provider) {
            // The instance is built only once and then cached by the caller through the ref
            // parameter; each later call updates the part, side and source in place.
            if (instance == null)
                instance = new PartInclusionProvider(source, part, inside);

            // These assignments repeat what the constructor received, so new and reused instances
            // are set up the same way.
            instance.Part = part;
            instance.EnsureInside = inside;
            instance.Source = source;

            provider = instance;
        }

        #endregion Constructors

        /// <summary>
        /// If <see langword="true"/>, then the target <see cref="MatrixFrame"/>'s <see cref="CartesianFrame"/> <see cref="Vector3D"/> will be constrained to inside the body of the <see cref="Part"/>.
        /// <para>If <see langword="false"/>, then it will be constrained to outside the body of the <see cref="Part"/>.</para>
        /// </summary>
        public bool EnsureInside { get; set; }

        /// <summary>The <see cref="Part"/> whose body bounds the target.</summary>
        public Part Part { get; set; }

        #endregion Modifiers

        #region Target Provider

        /// <inheritdoc />
        public override Target GetTarget() {
            Target target = Source.GetTarget();
            // Inclusion can only be checked for a Cartesian target; a missing frame or Cartesian
            // frame raises an exception instead of passing through.
            if (target.Frame?.CartesianFrame == null)
                throw new ArgumentNullException(nameof(target), "No Cartesian target found to test for inclusion.");

            // The part body is tested in world coordinates, so the target is first converted to
            // its world location.
            MatrixFrame frame = target.Frame.CartesianFrame.LocationInWorld();
            Vector3D position = frame.Position;

            // When the point is already on the wanted side of the body, the source target is
            // returned as is.
            if (Part.Body.Contains(position) == EnsureInside)
                return target;

            // The distance reported by ClosestPoint is discarded; only the nearest body point is
            // used, and the orientation is kept.
            MatrixFrame updated = new MatrixFrame(Part.Body.ClosestPoint(position, out RENDALOR.Units.Length.m _), frame.Rotation);
            // The new world frame is re-expressed relative to the original host of the source frame.
            var host = target.Frame.CartesianFrame.Host;
            return new Target(new CompositeFrame(new ReferencedFrame(host, updated.RelativeTo(host.LocationInWorld()))));
        }

        #endregion Target Provider
    }
}
