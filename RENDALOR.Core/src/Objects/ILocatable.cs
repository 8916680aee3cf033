using RENDALOR.Spatial;
using RENDALOR.Reflection;
using RENDALOR.Motion;
using RENDALOR.Alerts;
using RENDALOR.Objects.Mechanisms;
using System.Runtime.CompilerServices;
using RENDALOR.Objects.Mechanisms.Processes;
using MathNet.Numerics.LinearAlgebra;
using RENDALOR.Units;
using RENDALOR.Objects.Parts;
using RENDALOR.Extensibility;
using RENDALOR.Numerics;
using Newtonsoft.Json;
using RENDALOR.Graphs;

namespace RENDALOR.Objects
{
    /// <summary>
    /// Marks an entity which can be located with respect to some other in a graph
    /// of spacial relationships
    /// </summary>
    public interface ILocatable : ICached
    {
        /// <summary>
        /// Returns a reference to the relative location with respect to 
        /// a refence vertex in the full graph (work space)
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="graph"></param>
        /// <param name="neutral"></param>
        /// <returns></returns>
        MatrixFrame LocationWithRespectTo(IObjectGraphVertex reference, ObjectGraph graph, bool neutral = false);

        /// <summary>
        /// Returns a reference to the absolute location in the same graph
        /// </summary>
        /// <param name="neutral"></param>
        /// <returns></returns>
        MatrixFrame LocationInWorld(bool neutral = false);
        
        /// <summary>
        /// Returns a reference within the target graph
        /// </summary>
        /// <param name="neutral"></param>
        /// <returns></returns>
        MatrixFrame LocationIn(ObjectGraph graph, bool neutral = false);
    }
}
