using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Objects
{
    /// <summary>
    /// An empty object graph vertex.
    /// </summary>
    [DataContract]
    public class Placeholder : ObjectGraphVertexBase
    {
        /// <summary>
        /// Transforms the specified placeholder relative the current root of the active session's object graph.
        /// </summary>
        /// <param name="instance">Previously created placeholder to reuse, if any.</param>
        /// <param name="alias">Alias of the placeholder.</param>
        /// <param name="frame">Location of the placeholder relative to the root of the object graph.</param>
        /// <param name="placeholder">Placeholder to create.</param>
        public static void Create([Cached(true), Hidden] ref Placeholder instance, [Default("Custom Placeholder")] string alias, MatrixFrame frame, 
            [Rendered] out Placeholder placeholder)
        {
            // The frame is the only placement input, so creation stops here instead of adding a
            // vertex with no location.
            if (frame == null)
                throw new Alerts.ArgumentInvalidAlert("Placeholder Creation Failed", nameof(frame));

            if (instance == null)
                placeholder = new Placeholder(new Identifier(alias));
            else
            {
                // A reused instance is detached from the session graph first and added back below
                // with a fresh root connection. Its identity object is kept; only the alias is
                // overwritten.
                RENDALOR.Runtime.Session.Current.ObjectGraph.RemoveVertex(instance);
                placeholder = instance;
                placeholder.Identity.Alias = alias;
                // Drops the world locations cached for the old placement.
                placeholder.ExpireCache();
            }

            // Create connection to world as a root connection
            var connection = new Connection((Reference)RENDALOR.Runtime.Session.Current.ObjectGraph.Root, placeholder, frame) { IsDefaultRootConnection = true };
            // The vertex goes in before the edge that references it.
            RENDALOR.Runtime.Session.Current.ObjectGraph.AddVertex(placeholder);
            RENDALOR.Runtime.Session.Current.ObjectGraph.AddEdge(connection);
            // Hands the placeholder back through the cached ref parameter so the next call reuses
            // it instead of creating another.
            instance = placeholder;
            // Expired again now that the new root connection is in the graph, so any location
            // cached while adding is discarded.
            placeholder.ExpireCache();
        }

        /// <summary>
        /// Retrieves the shadow properties of the object.
        /// </summary>
        /// <param name="placeholder">Object to enter the shadow properties.</param>
        /// <param name="objectGraph">Object graphs to assess whether an entry is a root connection.</param>
        /// <param name="inEdges">Incoming edges to the object instance.</param>
        /// <param name="currentLocationInWorld">Current location of the object instance.</param>
        /// <param name="inVertices">Incoming vertices to the object instance.</param>
        /// <param name="locationInParent">Location of the object with respect to its parent.</param>
        /// <param name="neutralLocationInWorld">Neutral location of the object.</param>
        public static void GetProperties(Placeholder placeholder, [Default(null)] ObjectGraph objectGraph, out List<IObjectGraphVertex> inVertices, out List<IObjectGraphEdge> inEdges,
            out Spatial.MatrixFrame neutralLocationInWorld, out Spatial.MatrixFrame currentLocationInWorld, out Spatial.MatrixFrame locationInParent)
        {
            // The two discarded outputs are not exposed by this method.
            ObjectGraph.GetVertexProperties(placeholder, objectGraph, out inVertices, out _, out inEdges, out _, out neutralLocationInWorld,
                out currentLocationInWorld, out locationInParent);
        }

        #region Deserialization Constructors

        /// <summary>
        /// Base constructor for use with deserializers.
        /// </summary>
        [JsonConstructor]
        public Placeholder(Identifier identity = null) : base(identity) { }

        /// <summary>
        /// Base constructor for use with cloners.
        /// </summary>
        /// <param name="clonee">Instance of <see cref="Placeholder"/> to clone.</param>
        protected Placeholder(Placeholder clonee) : base(clonee) { }

        #endregion

        #region ToString Overrides

        ///<inheritdoc/>
        public override string ToString()
        {
            // The GUID is appended because several placeholders may share the same alias.
            return $"{base.ToString()} ({Identity.GUID})";
        }

        #endregion

        #region Cloning

        /// <inheritdoc/>
        public override IObjectGraphVertex Clone()
        {
            return new Placeholder(this);
        }

        #endregion
    }
}
