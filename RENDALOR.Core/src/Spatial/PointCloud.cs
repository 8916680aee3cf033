/*
 * Defines a point cloud: a vertex table plus optional per-point normals and a color table that
 * holds either one color per point or a single shared color. Create and GetProperties convert
 * between interface-typed lists and the cloud's arrays. The public constructor checks the counts,
 * and the JSON constructor restores stored tables and flags without checking them. Transform
 * methods come in pairs: the Self variants change this cloud's tables in place, while the others
 * build a new cloud from transformed copies and a cloned color array. ColorTable stores colors as
 * Color values and serializes them as a flat A,R,G,B byte array.
 */
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace RENDALOR.Spatial
{
    [DataContract]
    public class PointCloud : VertexGeometryBase, ITransformable, IHAL_Transformable<PointCloud, MatrixFrame, Vector3D, RotationMatrix>, ICloneable<PointCloud>
    {
        #region Properties
        public const string PointCloudSuite = "{AE8214B1-A36B-4BAE-BE34-113CEB630402}";
        #endregion

        #region Constructor
        /// <summary>
        /// Create a <see cref="PointCloud"/>
        /// </summary>
        /// <param name="point"><see cref="PointCloud"/> this property is importance. Intentionally 
        /// named as 'point' to prevent the name colliding
        /// with <see cref="Color"/> requirements.</param>
        /// <param name="color">Optional. This is the color of point. If null, there will be no point color</param>
        /// <param name="normal">optional. This is the normal of point. If null, there will be no point normal.</param>
        /// <param name="pointCloud">The point cloud to be created</param>
        public static void Create(List<IPosition> point, [Default(null)] List<Color> color, [Default(null)] List<IDirection> normal, out PointCloud pointCloud)
        {
            // Cast throws if any IPosition is not actually a Vector3D, so only Vector3D-backed
            // positions and directions are accepted.
            var vertices = point.Cast<Vector3D>().ToArray();
            var normals = normal?.Cast<Vector3D>()?.ToArray();
            var colors = color?.ToArray();

            pointCloud = new PointCloud(vertices, normals, colors);
        }

        /// <summary>
        /// Get properties from the point cloud.
        /// </summary>
        /// <param name="pointCloud"><see cref="PointCloud"/></param>
        /// <param name="point"><see cref="PointCloud"/> this property is importance. Intentionally 
        /// named as 'point' to prevent the name colliding
        /// with <see cref="Color"/> requirements.</param>
        /// <param name="color">Optional. This is the color of point. If null, there will be no point color</param>
        /// <param name="normal">optional. This is the normal of point. If null, there will be no point normal.</param>
        public static void GetProperties(PointCloud pointCloud, out List<IPosition> point, out List<Color> color, out List<IDirection> normal)
        {
            // The null-conditional chain yields null lists instead of throwing; for example, a
            // cloud built without colors returns a null color list while points and normals are
            // still filled.
            point = pointCloud?.Vertices?.Vertices?.Cast<IPosition>()?.ToList();
            color = pointCloud?.Colors?.Colors?.ToList();
            normal = pointCloud?.Normals?.Vertices?.Cast<IDirection>()?.ToList();
        }

        /// <summary>
        /// Deserialization path: the flags and tables are taken as stored and are not recomputed or
        /// count-checked, unlike the public constructor.
        /// </summary>
        [JsonConstructor]
        protected PointCloud(VertexTable vertices, VertexTable normals, ColorTable colors, bool hasNormals, bool hasColors) : base(vertices)
        {
            // Throws ArgumentNullException when no vertex table is supplied.
            if (vertices is null)           { throw new ArgumentNullException(nameof(vertices)); }
            HasNormals  = hasNormals;
            HasColors   = hasColors;
            Normals     = normals;
            Colors      = colors;
        }

        public PointCloud(Vector3D[] vertices, Vector3D[] normals = null, Color[] colors = null) : base(vertices)
        {
            HasNormals = normals != null;
            // Normals must pair one-to-one with vertices; for 3 vertices, exactly 3 normals are
            // accepted.
            if (HasNormals && normals.Length != vertices.Length)
            {
                throw new ArgumentOutOfRangeException("Invalid number of normals specified. The number of normals must equal number of vertices.");
            }

            HasColors = colors != null;
            // Colors may match the vertex count or be a single color; with 3 vertices and 1 color,
            // the table has HasSingleValue set and every index reads that one color.
            if (HasColors && colors.Length != vertices.Length && colors.Length != 1)
            {
                throw new ArgumentOutOfRangeException("Invalid number of colors specified. The number of colors must equal number of vertices or 1.");
            }

            // Tables are built only when the matching flag is set, so a null Normals or Colors
            // always goes with a false flag on this path.
            Normals = HasNormals ? new VertexTable(normals)     : null;
            Colors  = HasColors  ? new ColorTable(colors)       : null;
        }
        #endregion

        #region IHAL_Transformable
        #region Get/Set Methods
        /// <summary>
        /// These get-only members are written by the data contract and read back through the JSON
        /// constructor.
        /// </summary>
        [DataMember]
        public bool HasNormals { get; }

        [DataMember]
        public bool HasColors { get; }

        [DataMember]
        public VertexTable Normals { get; }

        [DataMember]
        public ColorTable Colors { get; }

        #endregion Get/Set Methods

        #region Cloning/Copying/Duplicating
        /// <summary>
        /// Each array is copied with Array.Clone, and absent normals or colors stay null in the
        /// copy.
        /// </summary>
        public PointCloud Clone() => new PointCloud(Vertices.Vertices.Clone() as Vector3D[], Normals?.Vertices.Clone() as Vector3D[], Colors?.Colors.Clone() as Color[]);
        #endregion Cloning/Copying/Duplicating

        #region Transformability
        /// <summary>
        /// Composes target with the inverse of reference through Multiply, then applies the result
        /// through TransformSelf, so relocation follows the same vertex and normal handling as a
        /// general transform.
        /// </summary>
        public void RelocateSelf(MatrixFrame reference, MatrixFrame target) => TransformSelf(target.Multiply(reference.Inverse()));
        public void RotateSelf(RotationMatrix rotation)
        {
            this.Vertices.RotateSelf(rotation);
            // Normals are directions, so they are rotated along with the vertices; a missing
            // normal table is skipped.
            this.Normals?.RotateSelf(rotation);
        }

        public void RotateSelf(MatrixFrame frame, rad angle)
        {
            this.Vertices.RotateSelf(frame, angle);
            this.Normals?.RotateSelf(frame, angle);
        }

        /// <summary>
        /// Translation moves only the vertices, because a direction is unchanged by translation.
        /// </summary>
        public void TranslateSelf(Vector3D vector) => this.Vertices.TranslateSelf(vector);
        public void TranslateSelf(MatrixFrame frame, m distance) => this.Vertices.TranslateSelf(frame, distance);
        public void TransformSelf(MatrixFrame transformation)
        {
            this.Vertices.TransformSelf(transformation);
            // Only the rotation part of the frame is applied to normals; applying the translation
            // as well would shift unit directions away from their meaning.
            this.Normals?.RotateSelf(transformation.Rotation);
        }
        #endregion Transformability

        #region Relocation/Transform/Translation/Rotation                
        public PointCloud Relocate(MatrixFrame reference, MatrixFrame target) => Transform(target.Multiply(reference.Inverse()));

        /// <summary>
        /// The color array is cloned so that the new cloud and this one do not share a single Color
        /// array.
        /// </summary>
        public PointCloud Rotate(RotationMatrix rotation)
            => new PointCloud(this.Vertices.Rotate(rotation), this.Normals?.Rotate(rotation), this.Colors?.Colors.Clone() as Color[]);

        public PointCloud Rotate(MatrixFrame frame, rad angle)
            => new PointCloud(this.Vertices.Rotate(frame, angle), this.Normals?.Rotate(frame, angle), this.Colors?.Colors.Clone() as Color[]);

        public PointCloud Translate(Vector3D vector)
             => new PointCloud(this.Vertices.Translate(vector), this.Normals?.Vertices, this.Colors?.Colors.Clone() as Color[]);

        public PointCloud Translate(MatrixFrame frame, m distance)
            => new PointCloud(this.Vertices.Translate(frame, distance), this.Normals?.Vertices, this.Colors?.Colors.Clone() as Color[]);

        /// <summary>
        /// Mirrors TransformSelf: vertices get the full transformation and normals only its
        /// rotation.
        /// </summary>
        public PointCloud Transform(MatrixFrame transformation)
            => new PointCloud(this.Vertices.Transform(transformation), this.Normals?.Rotate(transformation.Rotation), this.Colors?.Colors.Clone() as Color[]);


        #endregion Relocation/Transform/Translation/Rotation

        #endregion IHAL_Transformable
        
        #region Subclasses

        [DataContract]
        public class ColorTable
        {
            #region Properties
            /// <summary>
            /// Cache of the serialized byte form, filled either by the JSON constructor or on first
            /// read of JoinedColors.
            /// </summary>
            private byte[] _joinedColors;
            #endregion Properties

            #region Constructor
            [JsonConstructor]
            private ColorTable(byte[] joinedColors)
            {
                // A null byte array is rejected, but an empty one is allowed and leaves Colors
                // null, because Split returns null for length zero.
                if (joinedColors == null) { throw new ArgumentOutOfRangeException("This color table was designed to have one or more colors. Consider setting the color value to null in the PointCloud class if no colors are required."); }

                _joinedColors = joinedColors;
                Colors = Split(_joinedColors);
                // The null-conditional makes HasSingleValue false when Split returned null for an
                // empty array.
                HasSingleValue = Colors?.Length == 1;
            }

            public ColorTable(Color[] colors)
            {
                // An empty array is rejected; absence of colors is expressed by a null ColorTable
                // in PointCloud.
                if (colors.Length < 1) { throw new ArgumentOutOfRangeException("This color table was designed to have one or more colors. Consider setting the color value to null in the PointCloud class if no colors are required."); }
                Colors = colors;
                HasSingleValue = colors.Length == 1;
            }
            #endregion Constructor

            #region Get/Set Methods
            public Color[] Colors { get; }

            /// <summary>
            /// Serialized form of the table. It is built once by Join and cached, so later writes
            /// through the indexer change Colors but not the cached bytes.
            /// </summary>
            [DataMember]
            private byte[] JoinedColors => _joinedColors ?? (Colors == null ? default : _joinedColors = Join(Colors));

            public bool HasSingleValue { get; }

            public Color this[int index]
            {
                // With a single shared color, any index returns Colors[0], which lets one color
                // stand for every point.
                get => this.HasSingleValue ? this.Colors[0] : this.Colors[index];
                set
                {
                    if (this.HasSingleValue)
                    {
                        // Only an index above 0 throws; 0 or any lower index writes the single
                        // shared color.
                        if (index > 0) { throw new ArgumentOutOfRangeException("There is only a single color specified. Setting an index greater than 0 is an undefined behavior."); }
                        else           { this.Colors[0] = value; return; }
                    }

                    this.Colors[index] = value;
                }
            }
            #endregion Get/Set Methods

            #region Converse
            private static Color[] Split(byte[] joinedColors)
            {
                if (joinedColors.Length == 0) { return null; }
                
                var colors                          = default(Color[]);
                // Four bytes make one color; a 10-byte array gives 2 colors, and the 2 trailing
                // bytes are ignored by the integer division.
                var nAlignedColor                   = joinedColors.Length / 4;
                colors                              = new Color[nAlignedColor];
                // The lambda reads both arrays through this anonymous object, and each iteration
                // writes only its own slot, so the loop needs no locking.
                var joinedData                      = new { colors, joinedColors };
                // Uses the configured parallel options when DefaultSettings supplies them,
                // otherwise the default options.
                var paralleloptions                 = DefaultSettings.Current?.ParallelOptions ?? new ParallelOptions();

                Parallel.For(0, nAlignedColor, paralleloptions, nColor =>
                {
                    var index                       = nColor * 4;

                    // The byte order is A, R, G, B, matching what Join writes, so Join followed by
                    // Split rebuilds the same colors.
                    joinedData.colors[nColor]   = Color.FromArgb(joinedData.joinedColors[index    ],
                                                                 joinedData.joinedColors[index + 1],
                                                                 joinedData.joinedColors[index + 2],
                                                                 joinedData.joinedColors[index + 3]);
                });

                return joinedData.colors;
            }

            private static byte[] Join(Color[] colors)
            {
                // An empty color array yields null rather than an empty byte array.
                if (colors.Length < 1) { return null; }

                // Allocates exactly four bytes per color, for example 3 colors giving 12 bytes.
                var joinedColors                    = new byte[colors.Length * 4];
                var joinedData                      = new { colors, joinedColors };
                var paralleloptions                 = DefaultSettings.Current?.ParallelOptions ?? new ParallelOptions();

                Parallel.For(0, joinedData.colors.Length, paralleloptions, nColor =>
                {
                    var color                       = joinedData.colors[nColor];
                    var index                       = nColor * 4;

                    // The alpha byte comes first so that Split's Color.FromArgb call reads the
                    // bytes back in the same order.
                    joinedData.joinedColors[index    ]  = color.A;
                    joinedData.joinedColors[index + 1]  = color.R;
                    joinedData.joinedColors[index + 2]  = color.G;
                    joinedData.joinedColors[index + 3]  = color.B;
                });

                return joinedData.joinedColors;
            }
            #endregion Converse
        }
        #endregion Subclasses
    }
}
