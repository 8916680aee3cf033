/*
 * Flattens a Rhino block instance into a list of its leaf geometry pieces by walking its instance
 * definition recursively. Each member object is duplicated, placed by the composed instance
 * transforms and recorded with the path of definition names and member indices that led to it.
 * Nested instances recurse until the depth or count limit stops them. Leaf pieces are added to a
 * document or passed to an optional callback, and appended to one list shared by all levels.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers
{
    public static class BlockHelpers {
        /// <summary>
        /// One result entry, with Names and Indices giving its position in the nesting.
        /// </summary>
        public class ExplodedBlock
        {
            public ExplodedBlock(Guid? parentBlockId, Guid? rhinoObjectId, GeometryBase geometry, List<string> names, Transform transform, List<int> indices)
            {
                ParentId = parentBlockId;
                RhinoObjectId = rhinoObjectId;
                Geometry = geometry;
                Names = names;
                Transform = transform;
                Indices = indices;
            }

            public Guid? ParentId { get; }
            public Guid? RhinoObjectId { get; }
            public GeometryBase Geometry { get; }
            public List<string> Names { get; }
            public Transform Transform { get; }
            public List<int> Indices { get; }

            public override string ToString()
            {
                return $"{(Indices?.Count > 0 ? "{" + string.Join(",", Indices) + "} " : "")}{RhinoObjectId}{(Names?.Count > 0 ? " @" + string.Join("/", Names) : "Unnamed")}{(ParentId != null ? $" ParentId:{ParentId}" : "")}";
            }
        }
        /// <summary>
        /// Called first with null parentBlock and parentTransform; every recursive call passes the
        /// same explodedBlocks list. A limit of zero or less turns that limit off.
        /// </summary>
        public static void ExplodeBlockRecursively(this InstanceObject block,
            ExplodedBlock parentBlock,
            ref List<ExplodedBlock> explodedBlocks,
            RhinoDoc doc,
            Transform? parentTransform,
            List<string> names,
            List<int> indices,
            int maxNesting = -1,
            int maxBranches = -1,
            bool bake = false,
            RhinoDoc docToBakeTo = null,
            Action<ExplodedBlock, ExplodedBlock> wrapper = null)
        {
            if(block == null)
                return;
            var definition = block.InstanceDefinition;
            if (definition == null)
                return;
            // Null members are dropped before indexing, so j counts positions in the filtered
            // list.
            var rhinoObjects = definition.GetObjects().Where(o => o != null).ToList();
            for (var j = 0; j < rhinoObjects.Count; j++)
            {
                var rhinoObject = rhinoObjects[j];
                var geometry = rhinoObject.DuplicateGeometry();
                // The first call, with no parentTransform, places the root geometry by the
                // block's own InstanceXform; each deeper level composes its parent's transform
                // with this instance's InstanceXform.
                Transform transform = parentTransform == null ? block.InstanceXform : parentTransform.Value * block.InstanceXform;
                // Only a transform exactly equal to Identity counts as nested here, so only a
                // curve that stays where its definition put it is converted to NURBS further down
                // instead of being made deformable.
                var nested = transform.Equals(Transform.Identity);
                // At the root, ParentId is this block and RhinoObjectId is null; deeper, ParentId
                // is the parent instance's id. This record only reaches the wrapper callback and
                // is never added to the list.
                var exploded = parentBlock == null ? new ExplodedBlock(block.Id, null, null, names, transform, indices) : new ExplodedBlock(parentBlock.RhinoObjectId, block.Id, null, names, transform, indices);
                if (geometry.ObjectType == ObjectType.InstanceReference)
                {
                    var subBlock = rhinoObject as InstanceObject;
                    if (subBlock != null)
                    {
                        // indices holds one entry per level already descended, so with maxNesting
                        // 1 the root's nested blocks expand (0 < 1) but theirs are skipped (1 < 1
                        // fails).
                        if (maxNesting <= 0 || indices.Count < maxNesting)
                        {
                            // Counts entries collected across all levels, not this block's
                            // branches; once the cap is reached, nested blocks are skipped but
                            // plain geometry is still added.
                            if (maxBranches <= 0 || explodedBlocks.Count < maxBranches)
                            {
                                // Each child gets fresh copies of the path lists, so siblings
                                // never alter each other's names and indices.
                                ExplodeBlockRecursively(subBlock, exploded, ref explodedBlocks, doc, transform, new List<string>(exploded.Names ?? new List<string>()) {subBlock.InstanceDefinition.Name}, new List<int>(exploded.Indices ?? new List<int>()) {j}, maxNesting, maxBranches, bake, docToBakeTo, wrapper);
                            }
                            else
                                continue;
                        }
                        else
                            continue;
                    }
                }
                else
                {
                    if (transform.IsValid)
                    {
                        // A mirroring transform turns normals inside out, so breps and meshes are
                        // flipped before being moved.
                        if (geometry.ObjectType == ObjectType.Brep && transform.SimilarityType== TransformSimilarityType.OrientationReversing)
                        {
                            var b = geometry as Brep;
                            b?.Flip();
                        }
                        else if (geometry.ObjectType == ObjectType.Mesh && transform.SimilarityType == TransformSimilarityType.OrientationReversing)
                        {
                            var m = geometry as Mesh;
                            m?.Flip(true, true, true);
                        }
                        else if ((geometry.ObjectType == ObjectType.Surface || geometry.ObjectType == ObjectType.Curve) && (geometry.ObjectType == ObjectType.Surface || !nested))
                        {
                            geometry.MakeDeformable();
                        }
                        else if (geometry.ObjectType == ObjectType.Curve)
                        {
                            var c = geometry as Curve;
                            geometry = c.ToNurbsCurve();
                        }
                        geometry.Transform(transform);
                    }
                    var attributes = block.Attributes.Duplicate();
                    // When bake is set, pieces go to docToBakeTo when it is given, otherwise to doc, with a copy of
                    // the block's attributes.
                    var rhinoId = bake ? (docToBakeTo ?? doc).Objects.Add(geometry, attributes) : Guid.Empty;
                    // Objects.Add also returns Guid.Empty on failure, so a failed add takes the
                    // callback path like an unbaked piece.
                    if(rhinoId != Guid.Empty)
                        explodedBlocks.Add(new ExplodedBlock(block.Id, rhinoId, geometry, names, transform, indices));
                    else
                    {
                        attributes.ObjectId = Guid.Empty;
                        var exp = new ExplodedBlock(block.Id, null, geometry, names, transform, indices);
                        // The callback sees this instance's record and the leaf entry before the
                        // entry is added to the list.
                        if(wrapper!=null)
                            wrapper(exploded, exp);
                        explodedBlocks.Add(exp);
                    }
                }
            }
        }
    }
}
