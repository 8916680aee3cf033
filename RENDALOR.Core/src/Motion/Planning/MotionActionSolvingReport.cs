/*
 * Serializable record of one solved motion action: its identity, its index, the settings before
 * and after solving, and the target, geometry and trajectory states. MotionActionValidation
 * compares each part against another report and gathers every mismatch, so one call reports all
 * the differences rather than only the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Planning;
using RENDALOR.Motion.Settings;
using RENDALOR.Motion.Validation;

namespace RENDALOR.Motion.Planning
{
    [DataContract]
    public class MotionActionSolvingReport
    {
        [DataMember]
        public Identifier Identity { get; internal set; }
        [DataMember]
        public int ActionIndex { get; internal set; }
        [DataMember]
        public MotionSettings InitialSettings { get; internal set; }
        [DataMember]
        public MotionSettings SolvedSettings { get; internal set; }
        [DataMember]
        public TargetState TargetState { get; internal set; }
        [DataMember]
        public GeometryState GeometryState { get; internal set; }
        [DataMember]
        public TrajectoryState TrajectoryState { get; internal set; }

        /// <summary>
        /// Each part is checked against the matching part of other with the given tolerances, and
        /// the exceptions from each failed check are added to the list. Returns true only when no
        /// exception was collected. All parts of both reports are used without null checks.
        /// </summary>
        public bool MotionActionValidation(MotionActionSolvingReport other, TestTolerances testTolerances, out List<Exception> exceptions)
        {
            exceptions = new List<Exception>();
            List<Exception> validationExceptions = new List<Exception>();
            if (!Validation.Helpers.ValidateIdentity("ActionIdentity", Identity, other.Identity, out validationExceptions)) exceptions.AddRange(validationExceptions);
            if (!Validation.Helpers.ValidateIndex("ActionIndex", ActionIndex, other.ActionIndex, out validationExceptions)) exceptions.AddRange(validationExceptions);
            if (!InitialSettings.Validate("InitialSettings", other.InitialSettings, testTolerances, out validationExceptions)) exceptions.AddRange(validationExceptions);
            // For the solved settings, any exceptions are collected even when the check passes, so
            // warnings reported alongside a success still show up in the result.
            if (!SolvedSettings.Validate("SolvedSettings", other.SolvedSettings, testTolerances, out validationExceptions)) exceptions.AddRange(validationExceptions);
            else if (validationExceptions.Any()) exceptions.AddRange(validationExceptions);
            if (!TargetState.Validate("TargetState", other.TargetState, testTolerances, out validationExceptions)) exceptions.AddRange(validationExceptions);
            if (!GeometryState.Validate("GeometryState", other.GeometryState, testTolerances, out validationExceptions)) exceptions.AddRange(validationExceptions);
            if (!TrajectoryState.Validate("TrajectoryState", other.TrajectoryState, testTolerances, out validationExceptions)) exceptions.AddRange(validationExceptions);
            return !exceptions.Where(e => true).Any();
        }
    }
}
