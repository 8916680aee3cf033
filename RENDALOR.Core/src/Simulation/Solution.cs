/*
 * Pairs a ControlGroup with the local time it was wrapped. Completion and diagnoses are read live
 * through the group's solver. Equality and hashing rest only on TimeStamp, so two solutions
 * created at the same DateTime compare equal whatever their control groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Control;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Diagnosis;

namespace RENDALOR.Simulation
{
    /// <summary>
    /// Can be used to get information about simulation solutions.
    /// </summary>
    public class Solution : IEquatable<Solution>
    {
        #region fields

        private const string ExportToCSVSet = "0322a50f-99fe-4dfb-a83a-d13df36b8753";

        /// <summary>
        /// For a null solution, timeStamp becomes DateTime.MinValue and controller becomes null.
        /// </summary>
        public static void GetProperties([Default(null)]Solution solution, out DateTime timeStamp, out List<Controller> controller)
        {
            timeStamp = solution?.TimeStamp ?? DateTime.MinValue;
            controller = solution?.ControlGroup.Controllers.ToList();
        }
        #endregion fields

        #region constructors

        public Solution(ControlGroup controlGroup)
        {
            ControlGroup = controlGroup;
            // This value is the sole key for Equals and GetHashCode.
            TimeStamp = DateTime.Now;
        }

        #endregion constructors

        #region properties

        public ControlGroup ControlGroup { get; }

        /// <summary>
        /// A null group or solver yields false rather than throwing.
        /// </summary>
        public bool IsComplete => ControlGroup?.Solver?.CanExecute == true;

        public DateTime TimeStamp { get; }

        /// <summary>
        /// This yields null if the group, solver or settings is null.
        /// </summary>
        public List<IDiagnosis> Diagnoses => ControlGroup?.Solver?.SolvingSettings?.Diagnoses;

        #endregion properties

        #region methods

        public override string ToString()
        {
            return "Controller simulation solution.";
        }

        public bool Equals(Solution other)
        {
            // The class declares no == operator, so this is a reference check.
            return other == null
                ? false
                : this == other
                    ? true
                    : Equals(TimeStamp, other.TimeStamp);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Solution);
        }

        public override int GetHashCode()
        {
            // This hash uses only TimeStamp, which keeps it consistent with Equals.
            return 1713031131 + TimeStamp.GetHashCode();
        }

        #endregion methods
    }
}
