/*
 * Stores a mechanism-to-persistence mapping as two parallel data-contract lists, so Mechanisms[i]
 * pairs with Persistence[i].
 */
using RENDALOR.Alerts;
using RENDALOR.Communication;
using RENDALOR.Graphs;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.Kinematics.Solvers.Inverse;
using RENDALOR.Motion;
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects.Mechanisms.Processes;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Speed;
using MathNet.Numerics.LinearAlgebra.Double;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using QuikGraph;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RENDALOR.Objects.Mechanisms
{
    [DataContract]
    public class SubMechanismCollectionSurrogate
    {
        [DataMember]
        public List<Mechanism> Mechanisms { get; private set; } = new List<Mechanism>();
        [DataMember]
        public List<Persistence> Persistence { get; private set; } = new List<Persistence>();
        /// <summary>
        /// Leaves both lists empty, as created by their initializers.
        /// </summary>
        public SubMechanismCollectionSurrogate()
        {
        }
        /// <summary>
        /// Copies entries in the dictionary's enumeration order, adding to both lists together so
        /// their indices stay aligned.
        /// </summary>
        public SubMechanismCollectionSurrogate(Dictionary<Mechanism, Persistence> clonee)
        {
            foreach (var kvp in clonee)
            {
                Mechanisms.Add(kvp.Key);
                Persistence.Add(kvp.Value);
            }
        }
    }
}
