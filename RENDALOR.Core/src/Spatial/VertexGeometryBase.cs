using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Linq;
using Newtonsoft.Json;


namespace RENDALOR.Spatial
{
    /// <summary>
    /// Class to represent a "vertex geometry" (e.g. point vertex, polygon, surface geometry, etc.)
    /// in code. It provides the ability to move this geometry interactively in 3D space and transform
    /// it accordingly.
    /// </summary>
    [DataContract]
    public abstract class VertexGeometryBase
    {
        #region StructuralProperties
        /// <summary>
        /// Gets this geometry's vertex table.
        /// </summary>
        [DataMember]
        public virtual VertexTable Vertices { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new <see cref="VertexGeometryBase"/> from a deserialisation constructor.
        /// </summary>
        /// <param name="vertices">Vertices</param>
        [JsonConstructor]
        protected VertexGeometryBase(VertexTable vertices)
        {
            // Validate parameters.
            if (vertices == null)
            {
                // A geometry always holds a table, so derived types can read Vertices without a
                // null check.
                throw new ArgumentNullException(nameof(vertices));
            }

            // Set vertices table.
            Vertices = vertices;
        }

        /// <summary>
        /// Creates a new <see cref="VertexGeometryBase"/> from an array of <see cref="Vector3D"/>.
        /// </summary>
        /// <param name="vertices">Vertices table.</param>
        protected VertexGeometryBase(Vector3D[] vertices)
        {
            // Create vertex table.
            Vertices = new VertexTable(vertices);
        }
        #endregion
    }
}
