/*
 * Converts triangle meshes between RhinoCommon and the toolkit, filling vertex and face arrays
 * with Parallel.For under the shared ParallelOptions, each body writing only the slot for its own
 * index. Host meshes are cleaned up in place before reading, so converting one changes the
 * caller's mesh. A static batch helper converts many meshes with their materials and grows a
 * bounding box held by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using RENDALOR.Display;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;

namespace RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial
{
    using Rhino.Geometry;
    using Helpers;
    using RENDALOR.Runtime;
    using RENDALOR.Runtime.Converters;

    public class MeshConverter : Converter<RENDALOR.Spatial.Mesh, Rhino.Geometry.Mesh>
    {


    #region Methods
        public override RENDALOR.Spatial.Mesh ToRENDALOR(Rhino.Geometry.Mesh mesh)
        {
            if(mesh is null) { return null; }
            if(!mesh.IsValid) { return null; }

            mesh.Normals.ComputeNormals();
            // Splitting quads lets the face loop read only A, B and C without losing a quad's
            // fourth corner. Culling and Compact run before the counts are read, so the arrays fit
            // the cleaned mesh.
            mesh.Faces.ConvertQuadsToTriangles();
            mesh.Faces.CullDegenerateFaces();
            mesh.Compact();

            var options = DefaultSettings.Current.ParallelOptions;

            Vector3D[] vertices = new Vector3D[mesh.Vertices.Count];
            Parallel.For(0, mesh.Vertices.Count, options, nVertex =>
            {
                // Each vertex is scaled by RhinoConverters.LengthFactor, unlike PointConverter,
                // which uses Converter<m, double>.
                vertices[nVertex] = new Vector3D(
                    x: mesh.Vertices[nVertex].X,
                    y: mesh.Vertices[nVertex].Y,
                    z: mesh.Vertices[nVertex].Z).Multiply(RhinoConverters.LengthFactor);
            }); 
            
            int faceCount = mesh.Faces.Count;
            RENDALOR.Spatial.MeshFace[] faces = new RENDALOR.Spatial.MeshFace[faceCount];
            Parallel.For(0, mesh.Faces.Count, options, nFace =>
            {
                MeshFace face = mesh.Faces[nFace];
                faces[nFace] =  new RENDALOR.Spatial.MeshFace(face.A, face.B, face.C);
            });

            return new RENDALOR.Spatial.Mesh(vertices, faces, null);
        }

        public static List<RENDALOR.Spatial.Mesh> ShadedMeshesToRENDALOR(ref BoundingBox boundingBox, List<Mesh> meshes, List<Rhino.Display.DisplayMaterial> materials = null, bool fast = true)
        {
            List<RENDALOR.Spatial.Mesh> result = new List<RENDALOR.Spatial.Mesh>(meshes.Count);

            if(meshes.Count > 0)
            {
                // The loop indexes this list by i, so GetSimilarLength must return at least
                // meshes.Count entries.
                List<Rhino.Display.DisplayMaterial> materialSimilar = CollectionHelpers.GetSimilarLength(meshes, materials);
                Mesh mesh = new Mesh();

                for(int i = 0; i < meshes.Count; i ++)
                {
                    Mesh current = meshes[i];
                    // Every input is appended to the combined mesh before conversion, so a mesh
                    // that fails to convert still counts toward the bounding box.
                    mesh.Append(current);

                    RENDALOR.Spatial.Mesh converted = Converter<RENDALOR.Spatial.Mesh, Mesh>.To(current);
                    // A skipped mesh leaves no entry, so the result can be shorter than the input,
                    // and its indices need not match meshes or materials.
                    if(converted is null) { continue; }
                    converted.DisplayStyle = Converter<RENDALOR.Display.MeshDisplayStyle, Rhino.Display.DisplayMaterial>.To(materialSimilar[i]);
                    result.Add(converted);
                }

                // An invalid box is replaced and a valid one is grown, so one box passed across
                // calls gathers the bounds of all batches; an empty mesh list leaves it untouched.
                if(!boundingBox.IsValid)
                {
                    boundingBox = mesh.GetBoundingBox(false);
                }
                else
                {
                    boundingBox.Union(mesh.GetBoundingBox(false));
                }
            }

            return result;
        }

        public override Mesh FromRENDALOR(RENDALOR.Spatial.Mesh mesh)
        {
            if (mesh is null) { return null; }
            
            var options = DefaultSettings.Current.ParallelOptions;
            Rhino.Geometry.Mesh result = new Rhino.Geometry.Mesh();
            
            int vertexCount = mesh.Vertices.Vertices.Length;
            // The lists are sized before the parallel loops so that each SetVertex and SetFace
            // writes to an existing slot.
            result.Vertices.Count = vertexCount;
            
            Parallel.For(0, mesh.Vertices.Vertices.Length, options, nVertex =>
            {
                result.Vertices.SetVertex(nVertex, Converter<Vector3D, Rhino.Geometry.Point3d>.From(mesh.Vertices.Vertices[nVertex]));
            });

            int faceCount = mesh.Faces.Faces.Length;
            result.Faces.Count = faceCount;

            Parallel.For(0, faceCount, options, nFace =>
            {
                RENDALOR.Spatial.MeshFace face = mesh.Faces.Faces[nFace];
                result.Faces.SetFace(nFace, face.A, face.B, face.C);
            });

            result.Faces.CullDegenerateFaces();
            result.Normals.ComputeNormals();
            result.Compact();

            return result;
        }
    #endregion

    }
}
