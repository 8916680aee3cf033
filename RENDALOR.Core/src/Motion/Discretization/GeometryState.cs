/*
 * Records the boundary state of one motion geometry (entry, exit and middle poses or joint
 * positions, its reference, its blend parameters and two blend settings) so it can be serialized
 * and later compared. The first constructor reads a live MotionGeometry and picks Cartesian or
 * joint space from the type of its primitive. The second is the JSON entry point and restores
 * stored values as given. Validate compares every property against another instance within test
 * tolerances, collecting all mismatches instead of stopping at the first one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using RENDALOR.Motion.Geometry;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Curves;
using RENDALOR.Motion.Validation;

namespace RENDALOR.Motion.Discretization
{
    [DataContract]
    public class GeometryState
    {
        /// <summary>
        /// Only one representation is filled: a curve primitive sets the three Cartesian frames and
        /// leaves joint positions null, while a joint spline does the reverse. If the primitive is
        /// neither type, no branch runs, so Space keeps its default value and all five frame and
        /// joint properties stay null.
        /// </summary>
        internal GeometryState(MotionGeometry motionGeometry, BlendSettings programmedBlendSettings, BlendSettings solvedBlendSettings)
        {
            if (motionGeometry.Primitive is ICurve curve)
            {
                Space = MotionSpace.Cartesian;

                // Each frame is built from a position and rotation sampled on the curve: at its
                // start, at its end, and at parameter 0.5 for the middle frame.
                EntryCartesianFrame = new QuaternionFrame(curve.PositionAtStart, curve.RotationAtStart, true);
                ExitCartesianFrame  = new QuaternionFrame(curve.PositionAtEnd, curve.RotationAtEnd, true);
                MiddleCartesianFrame = new QuaternionFrame(curve.PositionAt(0.5), curve.RotationAt(0.5), true);

                // Setting these to null explicitly lets consumers and Validate tell which space
                // the state belongs to by which properties are null.
                EntryJointPositions = null;
                ExitJointPositions  = null;
            }
            else if (motionGeometry.Primitive is JointSpline jointSpline)
            {
                Space = MotionSpace.Joint;

                // The joint spline has no Cartesian samples, so no middle frame is recorded in
                // joint space; only the start and end positions are kept.
                EntryCartesianFrame  = null;
                ExitCartesianFrame   = null;
                MiddleCartesianFrame = null;

                EntryJointPositions = jointSpline.PositionAtStart.Clone();
                ExitJointPositions  = jointSpline.PositionAtEnd.Clone();
            }

            // The reference is copied in both branches, and also in the fall-through case where
            // the primitive matches neither type.
            Reference = motionGeometry.Reference;

            // The order is fixed as entry half blend, entry straight section, exit straight
            // section, exit half blend (indices 0 to 3). Validate compares these arrays against
            // another instance, so both must use this same order.
            BlendPositionParameters = new double[] {
                                                        motionGeometry.EntryHalfBlendPositionParameterOnPrimitive,
                                                        motionGeometry.EntryStraightSectionPositionParameter,
                                                        motionGeometry.ExitStraightSectionPositionParameter,
                                                        motionGeometry.ExitHalfBlendPositionParameterOnPrimitive
                                                    };

            // Uses the same four-slot layout as the position parameters, but draws on the rotation
            // counterparts of each value.
            BlendRotationParameters = new double[] {
                                                        motionGeometry.EntryHalfBlendRotationParameterOnPrimitive,
                                                        motionGeometry.EntryStraightSectionRotationParameter,
                                                        motionGeometry.ExitStraightSectionRotationParameter,
                                                        motionGeometry.ExitHalfBlendRotationParameterOnPrimitive
                                                    };

            // Both settings objects are stored as clones from Clone() rather than as the caller's
            // references.
            ProgrammedBlendSettings = (BlendSettings)programmedBlendSettings.Clone();
            SolvedBlendSettings     = (BlendSettings)solvedBlendSettings.Clone();
        }

        /// <summary>
        /// Newtonsoft.Json calls this constructor on deserialization and matches each parameter to
        /// the property with the same name. The frames, joint positions and arrays are stored as
        /// passed, but both blend settings go through Clone(), so a missing settings value in the
        /// JSON throws a NullReferenceException here.
        /// </summary>
        [JsonConstructor]
        internal GeometryState(MotionSpace               space,
                               QuaternionFrame           entryCartesianFrame,
                               QuaternionFrame           exitCartesianFrame,
                               QuaternionFrame           middleCartesianFrame,
                               JointPositions            entryJointPositions,
                               JointPositions            exitJointPositions,
                               Reference                 reference,
                               double[]                  blendPositionParameters,
                               double[]                  blendRotationParameters,
                               BlendSettings             programmedBlendSettings,
                               BlendSettings             solvedBlendSettings)
        {
            Space = space;

            EntryCartesianFrame = entryCartesianFrame;
            ExitCartesianFrame  = exitCartesianFrame;
            MiddleCartesianFrame = middleCartesianFrame;

            EntryJointPositions = entryJointPositions;
            ExitJointPositions  = exitJointPositions;

            Reference = reference;

            BlendPositionParameters = blendPositionParameters;
            BlendRotationParameters = blendRotationParameters;

            ProgrammedBlendSettings = (BlendSettings)programmedBlendSettings.Clone();
            SolvedBlendSettings     = (BlendSettings)solvedBlendSettings.Clone();
        }

        /// <summary>
        /// All properties are get-only and set only in the constructors. The DataMember attributes
        /// expose them to DataContract serialization.
        /// </summary>
        [DataMember]
        public MotionSpace                          Space                   { get; }
        [DataMember]
        public Reference                            Reference               { get; }
        [DataMember]
        public QuaternionFrame                      EntryCartesianFrame     { get; }
        [DataMember]
        public QuaternionFrame                      ExitCartesianFrame      { get; }
        [DataMember]
        public QuaternionFrame                      MiddleCartesianFrame    { get; }
        [DataMember]
        public JointPositions                       EntryJointPositions     { get; }
        [DataMember]
        public JointPositions                       ExitJointPositions      { get; }
        [DataMember]
        public double[]                             BlendPositionParameters { get; }
        [DataMember]
        public double[]                             BlendRotationParameters { get; }
        [DataMember]
        public BlendSettings                        ProgrammedBlendSettings { get; }
        [DataMember]
        public BlendSettings                        SolvedBlendSettings     { get; }

        /// <summary>
        /// Each check is prefixed with parentIdentifier to name its path. For example, "Seg3" gives
        /// "Seg3.Space" and "Seg3.ExitCartesianFrame". The out list is always a new list, empty
        /// when everything matches. A null other throws on the first access to other.Space.
        /// </summary>
        public bool Validate(String parentIdentifier, GeometryState other, TestTolerances testTolerances, out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();

            // Each helper fills its own list, which is merged into the result only when that
            // helper reports a mismatch. Every check runs regardless of earlier failures.
            if (!Validation.Helpers.ValidateSpace(parentIdentifier + ".Space", Space, other.Space, out List<Exception> spaceExceptions))
                exceptions.AddRange(spaceExceptions);

            if (!Validation.Helpers.ValidateReference(parentIdentifier + ".Reference", Reference, other.Reference, out List<Exception> referenceExceptions))
                exceptions.AddRange(referenceExceptions);

            // All three Cartesian frames are checked against the same position and rotation
            // tolerances from testTolerances.
            if(!Validation.Helpers.ValidateQuaternionFrame(parentIdentifier + ".EntryCartesianFrame", EntryCartesianFrame, other.EntryCartesianFrame, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out List<Exception> entryFrameExceptions))
                exceptions.AddRange(entryFrameExceptions);

            if (!Validation.Helpers.ValidateQuaternionFrame(parentIdentifier + ".ExitCartesianFrame", ExitCartesianFrame, other.ExitCartesianFrame, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out List<Exception> exitFrameExceptions))
                exceptions.AddRange(exitFrameExceptions);

            if(!Validation.Helpers.ValidateQuaternionFrame(parentIdentifier + ".MiddleCartesianFrame", MiddleCartesianFrame, other.MiddleCartesianFrame, testTolerances.PositionTolerance, testTolerances.RotationTolerance, out List<Exception> middleFrameExceptions))
                exceptions.AddRange(middleFrameExceptions);

            // Joint positions use their own tolerance, separate from the Cartesian position and
            // rotation tolerances.
            if (!Validation.Helpers.ValidateJointPositions(parentIdentifier + ".EntryJointPositions", EntryJointPositions, other.EntryJointPositions, testTolerances.JointPositionsTolerance, out List<Exception> entryJointPositionsExceptions))
                exceptions.AddRange(entryJointPositionsExceptions);

            if (!Validation.Helpers.ValidateJointPositions(parentIdentifier + ".ExitJointPositions", ExitJointPositions, other.ExitJointPositions, testTolerances.JointPositionsTolerance, out List<Exception> exitJointPositionsExceptions))
                exceptions.AddRange(exitJointPositionsExceptions);

            // Both parameter arrays are compared with BlendParameterPrecision rather than the
            // geometric tolerances.
            if (!Validation.Helpers.ValidateArray(parentIdentifier + ".BlendPositionParameters", BlendPositionParameters, other.BlendPositionParameters, testTolerances.BlendParameterPrecision, out List<Exception> positionExceptions))
                exceptions.AddRange(positionExceptions);

            if (!Validation.Helpers.ValidateArray(parentIdentifier + ".BlendRotationParameters", BlendRotationParameters, other.BlendRotationParameters, testTolerances.BlendParameterPrecision, out List<Exception> rotationExceptions))
                exceptions.AddRange(rotationExceptions);

            // Blend settings validate themselves and receive the whole tolerance set. A null
            // ProgrammedBlendSettings on this instance would throw here, though both constructors
            // would already have thrown on it.
            if(!ProgrammedBlendSettings.Validate(parentIdentifier + ".ProgrammedBlendSettings", other.ProgrammedBlendSettings, testTolerances, out List<Exception> programmedBlendSettingsExceptions))
                exceptions.AddRange(programmedBlendSettingsExceptions);

            if(!SolvedBlendSettings.Validate(parentIdentifier + ".SolvedBlendSettings", other.SolvedBlendSettings, testTolerances, out List<Exception> solvedBlendSettingsExceptions))
                exceptions.AddRange(solvedBlendSettingsExceptions);

            // Success is defined solely by the merged list being empty, so any single mismatch
            // from any check makes the result false.
            return exceptions.Count == 0;
        }
    }
}
