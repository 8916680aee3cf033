/*
 * Imports a model file into the active Rhino document through the scripted Import command, then
 * replaces each imported block instance with plain meshes. Import can purge layers first, runs the
 * command, and then walks the objects that are selected afterwards. Each instance goes through
 * ExplodeBlock, which recurses through nested definitions and multiplies their transforms.
 * ExplodeBlock uses OrientBlockGeometry to copy and place each leaf geometry, and it meshes Breps.
 * The merged mesh is repaired and split, the pieces are added to the document, and the instance
 * and the definition objects are deleted. Every method works on RhinoDoc.ActiveDoc.
 */
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace RENDALOR.TelteRa.RhinoCommon5.Import
{
    public static class RENDALOR_ImportUtilities
    {
        #region Methods

        #region Public

        /// <summary>
        /// Only instance objects among the selected objects are converted; other imported geometry
        /// is left as it is. The given transform is applied on top of each instance's own
        /// placement.
        /// </summary>
        public static void Import(string path, Transform transform, bool clearLayers = false)
        {
            #region Documentation

            /// <summary>
            /// Imports a 3D model from the given filepath, then applies the given transform.
            /// </summary>
            /// <param name="path"></param>
            /// <param name="transform"></param>
            /// <param name="clearLayers"></param>

            #endregion // Documentation

            #region Model importation

            if (clearLayers)
            {
                // The purge runs before the import, so it can only reach layers that already
                // existed.
                ClearLayers();
            }

            // The path is wrapped in quotes so that spaces survive script parsing, and _Enter
            // accepts the command's remaining prompts.
            RhinoApp.RunScript($"_-Import \"{path}\" _Enter", echo: true);

            // ToList takes a snapshot of the selection, so the deletes and adds inside the loop do
            // not change what is being enumerated.
            foreach (RhinoObject o in RhinoDoc.ActiveDoc.Objects.GetSelectedObjects(false, false).ToList())
            {
                InstanceObject inst = o as InstanceObject;

                if (inst is null)
                {
                    continue;
                }

                #region Block explosion

                RhinoDoc.ActiveDoc.Objects.UnselectAll();

                // Passing false here means that every direct child instance is exploded with
                // isNested true; at that next level, the child at index 1 passes false to its own
                // children and the others pass true.
                Mesh block = ExplodeBlock(inst, transform, false);

                // Delete exploded blocks
                RhinoDoc.ActiveDoc.Objects.Delete(inst, true);

                // The helper repairs the merged mesh, and the split makes each disconnected shell
                // its own document object.
                Mesh[] meshes = MeshHelpers.Repair(block, 2000, false).SplitDisjointPieces();

                for (int index = 0; index < meshes.Length; index++)
                {
                    RhinoDoc.ActiveDoc.Objects.AddMesh(meshes[index]);
                }

                #endregion // Block explosion
            }

            #endregion // Model importation
        }

        #endregion // Public

        #region Private

        /// <summary>
        /// Returns one mesh that combines every mesh and Brep reached in the definition tree.
        /// Curves and other geometry types add nothing to it. The instance's transform is applied
        /// first and rootTransform after it, so nested placements add up from the inside out.
        /// </summary>
        private static Mesh ExplodeBlock(InstanceObject block, Transform rootTransform, bool isNested = true)
        {
            #region Documentation

            /// <summary>
            /// Creates a flat <see cref="Mesh"/> representing the given <see cref="InstanceObject"/>, 
            /// related on the given <see cref="Transform"/>.
            /// </summary>
            /// <param name="block"></param>
            /// <param name="rootTransform"></param>
            /// <param name="isNested"></param>
            /// <returns></returns>

            #endregion // Documentation

            #region Block creation

            Transform concatenatedTransform = rootTransform * block.InstanceXform;

            /* Explode block */
            Mesh result = new Mesh();

            RhinoObject[] objects = block.InstanceDefinition.GetObjects();

            // Planar faces are meshed as simple planes, and edges shorter than one model unit are
            // avoided.
            MeshingParameters parameters = new MeshingParameters
            {
                SimplePlanes = true,
                MinimumEdgeLength = 1d
            };

            for (int i = 0; i < objects.Length; i++)
            {
                RhinoObject o = objects[i];

                if (o is null)
                {
                    continue;
                }

                InstanceObject inst = o as InstanceObject;

                if (inst is object)
                {
                    // Example: when isNested is true and the child is at i == 1, nested is true
                    // and the recursion receives false; every other child receives true.
                    bool nested = isNested && i == 1;

                    Mesh deepBlock = ExplodeBlock(inst, concatenatedTransform, !nested);

                    if (deepBlock is object)
                    {
                        result.Append(deepBlock);
                    }
                }
                else
                {
                    GeometryBase g = OrientBlockGeometry(o, concatenatedTransform);

                    ObjectType t = g.ObjectType;

                    if (t == ObjectType.Mesh)
                    {
                        result.Append((Mesh)g);
                    }
                    else if (t == ObjectType.Brep)
                    {
                        Mesh[] meshes = Mesh.CreateFromBrep((Brep)g, parameters);

                        for (int j = 0; meshes is object && j < meshes.Length; j++)
                        {
                            result.Append(meshes[j]);
                        }
                    }
                }

                // Each definition member is deleted quietly from the object table once its
                // geometry has been used.
                RhinoDoc.ActiveDoc.Objects.Delete(o, true);
            }

            #endregion // Block creation

            return result;
        }

        /// <summary>
        /// Works on a duplicate, so the definition's own geometry is never moved; curves come back
        /// as NURBS curves.
        /// </summary>
        private static GeometryBase OrientBlockGeometry(RhinoObject obj, Transform transform)
        {
            #region Documentation

            /// <summary>
            /// Extracts a duplicate of the <see cref="GeometryBase"/> referred to by the given <see cref="RhinoObject"/>,
            /// and then applies the given <see cref="Transform"/> to it.
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="transform"></param>
            /// <returns></returns>

            #endregion // Documentation

            #region Geometry extraction

            GeometryBase geometryBase = obj.DuplicateGeometry();

            ObjectType type = geometryBase.ObjectType;

            if (type == ObjectType.Curve)
            {
                Curve curve = geometryBase as Curve;

                if (curve is object)
                {
                    geometryBase = curve.ToNurbsCurve();
                }
            }

            // An unset transform means there is no placement, so the copy is returned unmoved.
            if (transform == Transform.Unset)
            {
                return geometryBase;
            }

            // A non-similarity transform, such as a shear or a non-uniform scale, needs deformable
            // geometry; if the conversion fails, the copy is returned untransformed.
            if (transform.SimilarityType == TransformSimilarityType.NotSimilarity &&
                !geometryBase.MakeDeformable())
            {
                return geometryBase;
            }

            if (transform.Equals(Transform.Identity))
            {
                return geometryBase;
            }

            // If the transform fails, the copy is returned as it stands.
            if (!geometryBase.Transform(transform))
            {
                return geometryBase;
            }

            // Only mirroring transforms go on to the flip step, which turns the normals of Breps
            // and meshes back the right way; other types are returned unflipped.
            if (transform.SimilarityType != TransformSimilarityType.OrientationReversing)
            {
                return geometryBase;
            }

            Brep brep = geometryBase as Brep;

            if (brep is object)
            {
                brep.Flip();

                return geometryBase;
            }

            Mesh mesh = geometryBase as Mesh;

            if (mesh is object)
            {
                mesh.Flip(true, true, true);
            }

            return geometryBase;

            #endregion // Geometry extraction
        }

        private static void ClearLayers()
        {
            #region Documentation

            /// <summary>
            /// Removes all layers from the currently active document.
            /// </summary>

            #endregion // Documentation

            /* Layer iterator */
            LayerTable layers = RhinoDoc.ActiveDoc.Layers;

            // Purges by index, with the quiet flag set.
            for (int j = 0; j < layers.Count; j++)
            {
                layers.Purge(j, true);
            }
        }

        /// <summary>
        /// Builds a layer name by joining the indices with hyphens, and parents the new layer to
        /// the existing layer whose name is the same list without its last index. If no such layer
        /// exists, the new layer stays at the root.
        /// </summary>
        private static Layer AddLayer(params int[] indices)
        {
            #region Documentation

            /// <summary>
            /// Creates a new layer and returns it.
            /// </summary>
            /// <param name="indices"></param>
            /// <returns></returns>

            #endregion // Documentation

            #region Layer construction

            string name = string.Join("-", indices);

            List<int> ids = indices.ToList();

            // Example: (2, 5, 7) gives the name "2-5-7" and the parent name "2-5". A single index
            // such as (3) keeps its whole list, so the parent name is "3", the same as the layer's
            // own name.
            if (ids.Count > 1)
            {
                ids = ids.GetRange(0, ids.Count - 1);
            }

            string parentName = string.Join("-", ids);

            Layer parent = RhinoDoc.ActiveDoc.Layers.FirstOrDefault(l => l.Name == parentName);

            Layer layer = new Layer { Name = name };

            if (parent is object)
            {
                layer.ParentLayerId = parent.Id;
            }

            RhinoDoc.ActiveDoc.Layers.Add(layer);

            return layer;

            #endregion // Layer construction
        }

        #endregion // Private

        #endregion // Methods
    }
}
