/*
 * Builds meshes from one COLLADA mesh element. It resolves the POSITION source through the
 * vertices inputs and turns its flat number array into points. It then makes one mesh per
 * triangles element and one per polylist element, reading each face's corners at the VERTEX offset
 * of the interleaved index data. Each mesh's display style comes from a chain of lookups: material
 * symbol to material target, material id to effect id, then effect id to style. Subclasses such as
 * convex_mesh pass in their own parsed source, vertices and Items, and when no primitive yields a
 * mesh, all points become one convex hull.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Display;
using RENDALOR.Spatial;
using System.Text; using System.Threading.Tasks;

namespace RENDALOR.Geometry.Import.Collada
{
    public class collada_mesh
    {
        /// <summary>
        /// Whenever a primitive names a material, the three dictionaries are read with TryGetValue,
        /// so they must then be non-null; a miss at any step leaves that mesh's style at its
        /// default.
        /// </summary>
        protected static IEnumerable<Mesh> GetMeshes(source[] source, vertices vertices, object[] Items, Dictionary<string, string> materialTargetbyMaterialSource, Dictionary<string, string> effectIDByMaterialID, Dictionary<string, MeshDisplayStyle> effectByEffectID)
        {
            
            var meshes = new List<Mesh>();

            var sourcesById = source.ToDictionary(s => s.id, s => s);

            // A source reference is a URI fragment, so trimming '#' gives the plain id used as the
            // key into sourcesById.
            var vertexPositionSourceId = vertices.input.FirstOrDefault(i => i.semantic.Equals("POSITION", StringComparison.InvariantCultureIgnoreCase))?.source?.Trim('#');

            if (vertexPositionSourceId == null || string.IsNullOrEmpty(vertexPositionSourceId) || !sourcesById.TryGetValue(vertexPositionSourceId, out source vertexPositionsSource))
                throw new ArgumentException("Vertex positions not defined.", vertexPositionSourceId);
            
            // A declared count of zero in either array type returns the empty list at once, before
            // any text is parsed.
            if ((vertexPositionsSource.Item as float_array)?.count == 0 || (vertexPositionsSource.Item as int_array)?.count == 0)
                return meshes;

            // Int arrays are widened to double so one path handles both, and null means the source
            // holds neither array type.
            var vertexPositionsData = (vertexPositionsSource.Item as float_array)?.Values ?? (vertexPositionsSource.Item as int_array)?.Values.Select(v => (double)v).ToArray();

            if (vertexPositionsData == null) 
                throw new ArgumentException("Vertex positions not digits.", vertexPositionSourceId);
            
            
            var verticesDouble = vertexPositionsData;
            if (verticesDouble.Length == 0 )
                return Enumerable.Empty<Mesh>();
            
            // Values are read as x, y, z triples; integer division drops any remainder, so 7
            // numbers give 2 points.
            var vertexPositions = new Vector3D[verticesDouble.Length / 3];
            for (var i = 0; i < vertexPositions.Length; i++)
            {
                var index = 3 * i;
                vertexPositions[i] = new Vector3D(verticesDouble[index], verticesDouble[index + 1], verticesDouble[index + 2]);
            }

            foreach (var triangles in Items.OfType<triangles>())
            {
                var meshFaces = new List<MeshFace>(0);
                var style = triangles.material != null &&
                            materialTargetbyMaterialSource.TryGetValue(triangles.material, out var materialTarget) &&
                            effectIDByMaterialID.TryGetValue(materialTarget.Trim('#'), out var effectID) &&
                            effectByEffectID.TryGetValue(effectID, out var s) 
                                ? s
                                : default;

                var trianglesCount = triangles.count;
                meshFaces.Capacity += (int)trianglesCount;
                var trianglesData = triangles.Values;

                // Inputs interleave in the index stream, so the stride per corner is the highest
                // offset plus one, e.g. VERTEX at 0 and NORMAL at 1 give a stride of 2.
                var offsetsCount = triangles.input.Select(i => i.offset).Max() + 1;
                //get vertex offset
                var vertexOffset = 0ul;
                // If no input has the VERTEX semantic, the vertex index is read at offset 0.
                foreach (var input in triangles.input)
                {
                    if (input.semantic.Equals("VERTEX", StringComparison.InvariantCultureIgnoreCase))
                    {
                        vertexOffset = input.offset;
                        break;
                    }
                }

                var trianglesLength = 3 * offsetsCount;
                for (ulong t = 0; t < trianglesCount; t++)
                {
                    // Triangle t starts at t times three strides; with stride 2 and vertexOffset
                    // 0, triangle 1 reads its corners at 6, 8 and 10.
                    var i = t * trianglesLength;
                    var triIndex0 = trianglesData[(int)(i + vertexOffset)];
                    var triIndex1 = trianglesData[(int)(i + offsetsCount + vertexOffset)];
                    var triIndex2 = trianglesData[(int)(i + 2 * offsetsCount + vertexOffset)];
                    meshFaces.Add(new MeshFace(triIndex0, triIndex1, triIndex2));
                }

                // Each mesh gets its own copy of the full point array, including points its faces
                // never use.
                var mesh = new Mesh((Vector3D[])vertexPositions.Clone(), meshFaces.ToArray(), style);
                meshes.Add(mesh);
            }

            foreach (var polylist in Items.OfType<polylist>())
            {
                var meshFaces = new List<MeshFace>(0);
                var style = polylist.material != null &&
                            materialTargetbyMaterialSource.TryGetValue(polylist.material, out var materialTarget) &&
                            effectIDByMaterialID.TryGetValue(materialTarget.Trim('#'), out var effectID) &&
                            effectByEffectID.TryGetValue(effectID, out var s) 
                                ? s
                                : default;

                var count = polylist.count;
                meshFaces.Capacity += (int)count;
                var primitives = polylist.Values;

                var offsetsCount = polylist.input.Select(i => i.offset).Max() + 1;
                //get vertex offset
                var vertexOffset = 0ul;
                foreach (var input in polylist.input)
                {
                    if (input.semantic.Equals("VERTEX", StringComparison.InvariantCultureIgnoreCase))
                    {
                        vertexOffset = input.offset;
                        break;
                    }
                }
                // vcount holds one corner count per polygon, read in the same order as the
                // polygons.
                var vertexCounts = Helpers.SplitToIntArray(polylist.vcount);
                // Each polygon spans its own vertex count from vcount and is split into a fan of
                // triangles around its first vertex, e.g. a quad a b c d gives a b c and a c d.
                var i = 0ul;
                for (ulong t = 0; t < count; t++)
                {
                    var polygonVertexCount = (ulong)vertexCounts[(int)t];
                    var triIndex0 = primitives[(int)(i + vertexOffset)];
                    for (ulong v = 1; v + 1 < polygonVertexCount; v++)
                    {
                        var triIndex1 = primitives[(int)(i + v * offsetsCount + vertexOffset)];
                        var triIndex2 = primitives[(int)(i + (v + 1) * offsetsCount + vertexOffset)];
                        meshFaces.Add(new MeshFace(triIndex0, triIndex1, triIndex2));
                    }
                    // The cursor moves past every corner of the polygon, so a polygon with fewer
                    // than three corners adds no faces but is still skipped correctly.
                    i += polygonVertexCount * offsetsCount;
                }
                
                var mesh = new Mesh((Vector3D[])vertexPositions.Clone(), meshFaces.ToArray(), style);
                meshes.Add(mesh);
            }

            // With no triangles or polylist output, the points alone are turned into a convex hull
            // mesh instead of returning nothing.
            if (meshes.Count == 0)
                return new List<Mesh> { Mesh.CreateConvexHull(vertexPositions) };

            return meshes;
        }
    }
}
