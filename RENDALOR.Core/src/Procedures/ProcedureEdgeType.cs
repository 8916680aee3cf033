/*
 * Two procedure edge kinds, unconditional and conditional, with display texts taken from
 * EnumDescription attributes.
 */
using RENDALOR;
using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Graphs;
using RENDALOR.Linguistics.Export;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Actions.Processes;
using RENDALOR.Tasks;
using RENDALOR.Units;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Spatial;
using RENDALOR.Spatial.Intersections;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Procedures
{
    public enum ProcedureEdgeType
    {
        /// <summary>
        /// Unconditional is 0, so any uninitialized field of this type reads as unconditional
        /// unless it is set explicitly.
        /// </summary>
        [EnumDescription("unconditional")]
        Unconditional,
        [EnumDescription("conditional")]
        Conditional,
    }
}
