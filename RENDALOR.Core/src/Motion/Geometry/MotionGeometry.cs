using System.Runtime.Serialization;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using Newtonsoft.Json;

namespace RENDALOR.Motion.Geometry
{
    /// <summary>
    /// The path of a motion: a primitive section (a curve in Cartesian space or a joint spline)
    /// programmed in a reference, with the parameters where the blends with the preceding and
    /// following motions leave and join it. Parameters run from 0 to 1 over the primitive.
    /// </summary>
    [DataContract]
    public class MotionGeometry
    {
        /// <summary>
        /// Creates the geometry of an unblended motion.
        /// </summary>
        /// <param name="primitive">The primitive section of the motion.</param>
        /// <param name="reference">The reference the primitive is programmed in; null for the world.</param>
        /// <param name="actorBasePosition">The position of the base of the actor when it moves, otherwise null.</param>
        [JsonConstructor]
        public MotionGeometry(IPrimitiveSectionGeometry primitive, Reference reference = null, MatrixFrame actorBasePosition = null)
        {
            Primitive = primitive;
            Reference = reference;
            ActorBasePosition = actorBasePosition;
            ExitStraightSectionPositionParameter = 1d;
            ExitHalfBlendPositionParameterOnPrimitive = 1d;
            ExitStraightSectionRotationParameter = 1d;
            ExitHalfBlendRotationParameterOnPrimitive = 1d;
        }

        /// <summary>
        /// The primitive section of the motion.
        /// </summary>
        [DataMember]
        public IPrimitiveSectionGeometry Primitive { get; internal set; }

        /// <summary>
        /// The reference the primitive is programmed in; null for the world.
        /// </summary>
        [DataMember]
        public Reference Reference { get; internal set; }

        /// <summary>
        /// The position of the base of the actor when it moves, otherwise null.
        /// </summary>
        [DataMember]
        public MatrixFrame ActorBasePosition { get; internal set; }

        /// <summary>
        /// Where the reference stands at a parameter of the motion, when the motion's group moves
        /// it; otherwise null and the reference is taken where it is.
        /// </summary>
        internal System.Func<double, MatrixFrame> ReferenceLocator { get; set; }

        /// <summary>
        /// The section blending the preceding motion into this one, if any.
        /// </summary>
        public IPrimitiveSectionGeometry EntryBlendSection { get; internal set; }

        /// <summary>
        /// The section blending this motion into the following one, if any.
        /// </summary>
        public IPrimitiveSectionGeometry ExitBlendSection { get; internal set; }

        [DataMember]
        public double EntryHalfBlendPositionParameterOnPrimitive { get; internal set; }

        [DataMember]
        public double EntryStraightSectionPositionParameter { get; internal set; }

        [DataMember]
        public double ExitStraightSectionPositionParameter { get; internal set; }

        [DataMember]
        public double ExitHalfBlendPositionParameterOnPrimitive { get; internal set; }

        [DataMember]
        public double EntryHalfBlendRotationParameterOnPrimitive { get; internal set; }

        [DataMember]
        public double EntryStraightSectionRotationParameter { get; internal set; }

        [DataMember]
        public double ExitStraightSectionRotationParameter { get; internal set; }

        [DataMember]
        public double ExitHalfBlendRotationParameterOnPrimitive { get; internal set; }

        /// <summary>
        /// The target at a parameter of the motion, in the reference.
        /// </summary>
        /// <param name="parameter">The parameter, from 0 to 1.</param>
        /// <param name="onPrimitive">Whether the target is taken on the primitive rather than on the blended path.</param>
        public Target GetTarget(double parameter, bool onPrimitive = false)
        {
            var frame = GetFrame(parameter, onPrimitive);

            if (frame != null)
                return new Target(frame, Reference);

            if (Primitive is JointSpline spline)
                return new Target(spline.PositionAt(parameter));

            return null;
        }

        /// <summary>
        /// The target at a parameter of the primitive, in world coordinates.
        /// </summary>
        /// <param name="parameter">The parameter, from 0 to 1.</param>
        /// <param name="actorBasePosition">The position of the base of the actor when it moves, otherwise null.</param>
        /// <param name="reference">The reference the target is programmed in.</param>
        /// <param name="programmedReferencePosition">The position of the reference in world coordinates; null without a reference.</param>
        /// <param name="neutral">Whether the reference is taken at its neutral location rather than its current one.</param>
        /// <param name="onPrimitive">Whether the target is taken on the primitive rather than on the blended path.</param>
        public Target GetTargetInWorld(double parameter, out MatrixFrame actorBasePosition, out Reference reference,
            out MatrixFrame programmedReferencePosition, bool neutral = false, bool onPrimitive = false)
        {
            actorBasePosition = ActorBasePosition;
            reference = Reference;
            programmedReferencePosition = ReferenceLocator?.Invoke(parameter) ?? Reference?.LocationInWorld(neutral);

            var frame = GetFrame(parameter, onPrimitive);

            if (frame != null)
            {
                if (programmedReferencePosition != null)
                    frame = programmedReferencePosition.Multiply(frame);

                return new Target(frame);
            }

            if (Primitive is JointSpline spline)
                return new Target(spline.PositionAt(parameter));

            return null;
        }

        /// <summary>
        /// Removes the blends, so the motion follows its whole primitive.
        /// </summary>
        internal void ClearBlends()
        {
            EntryBlendSection = null;
            ExitBlendSection = null;
            EntryHalfBlendPositionParameterOnPrimitive = 0d;
            EntryStraightSectionPositionParameter = 0d;
            EntryHalfBlendRotationParameterOnPrimitive = 0d;
            EntryStraightSectionRotationParameter = 0d;
            ExitStraightSectionPositionParameter = 1d;
            ExitHalfBlendPositionParameterOnPrimitive = 1d;
            ExitStraightSectionRotationParameter = 1d;
            ExitHalfBlendRotationParameterOnPrimitive = 1d;
        }

        /// <summary>
        /// Ends the motion on the first half of a blend section leaving the primitive at a parameter.
        /// </summary>
        internal void SetExitBlend(IPrimitiveSectionGeometry section, double parameter)
        {
            ExitBlendSection = section;
            ExitStraightSectionPositionParameter = parameter;
            ExitStraightSectionRotationParameter = parameter;
        }

        /// <summary>
        /// Starts the motion on the second half of a blend section joining the primitive at a parameter.
        /// </summary>
        internal void SetEntryBlend(IPrimitiveSectionGeometry section, double parameter)
        {
            EntryBlendSection = section;
            EntryStraightSectionPositionParameter = parameter;
            EntryStraightSectionRotationParameter = parameter;
        }

        /// <summary>
        /// The Cartesian frame at a parameter of the motion, in the reference: on the entry blend
        /// before the entry straight section parameter, on the exit blend after the exit one, on
        /// the primitive in between. Null for a joint motion.
        /// </summary>
        private MatrixFrame GetFrame(double parameter, bool onPrimitive)
        {
            if (!(Primitive is ICurve curve))
                return null;

            var section = curve;
            var sectionParameter = parameter;

            if (!onPrimitive && EntryBlendSection is ICurve entry && parameter < EntryStraightSectionPositionParameter)
            {
                section = entry;
                sectionParameter = 0.5 + 0.5 * parameter / EntryStraightSectionPositionParameter;
            }
            else if (!onPrimitive && ExitBlendSection is ICurve exit && parameter > ExitStraightSectionPositionParameter)
            {
                section = exit;
                sectionParameter = 0.5 * (parameter - ExitStraightSectionPositionParameter) / (1d - ExitStraightSectionPositionParameter);
            }

            return new MatrixFrame(section.PositionAt(sectionParameter), new RotationMatrix(section.RotationAt(sectionParameter)));
        }
    }
}
