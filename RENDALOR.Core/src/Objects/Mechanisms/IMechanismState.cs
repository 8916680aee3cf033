using QuikGraph;
using System.Linq;
using RENDALOR.Objects;
using RENDALOR.Extensibility;
using RENDALOR.Units;
using RENDALOR.Alerts;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using Antlr4;
using RENDALOR.Reflection;
using RENDALOR.Kinematics;
using RENDALOR.Reflection.Attributes;
using System.Collections.Concurrent;
using RENDALOR.Graphs;
using RENDALOR.Resources;
using RENDALOR.Objects.Parts;
using RENDALOR.Motion.Planning;
using RENDALOR.Runtime;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    /// Marks the specification implementer as a representation of the state of the
    /// most recent physical measurements pertinent to a mechanism, such as Position, Velocity, 
    /// Acceleration, and/or Forced space<br />
    /// </summary>
    public interface IMechanismState : IState<Mechanism>
    {
        /// <summary>
        /// The tool, if any, connected to the mechanism
        /// </summary>
        IToolState Tool { get; }
        /// <summary>
        /// The joints, if any, on the mechanism
        /// </summary>
        IJointState[] Joints { get; } 
        /// <summary>
        /// The space of motion for which the state was translated/aquired from original sensor
        /// readings
        /// </summary>
        MotionSpace? MotionSpace { get; } 
    }
}
