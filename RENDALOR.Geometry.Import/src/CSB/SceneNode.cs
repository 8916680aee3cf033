/*
 * Nodes of the parsed scene tree. CSB.Parse fills ChildIndices from the file and then resolves
 * them into Children. GetMeshes recurses through Children and flattens the results. A SwitchNode
 * prunes its branch unless its Text matches, and a LeafNode builds a mesh from the CSB tables.
 * Render prints the same tree as indented type names.
 */
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Geometry.Import.CSB
{
    internal abstract class SceneNode
    {
        /// <summary>
        /// Raw positions into the node list, as read from the file; Children holds the resolved
        /// nodes.
        /// </summary>
        public List<int> ChildIndices { get; } = new();
        public List<SceneNode> Children { get; } = new();

        public bool HasChildren => Children.Count > 0;

        /// <summary>
        /// Concatenates the meshes of all children in order; a node without children returns an
        /// empty list.
        /// </summary>
        public virtual List<Mesh> GetMeshes(CSB csb)
        {
            return Children.SelectMany(c => c.GetMeshes(csb)).ToList();
        }

        public virtual void Render(int depth = 0)
        {
            // At depth 2 the indent is four spaces.
            Console.Write(new string(' ', depth * 2));
            Console.WriteLine(this.GetType().Name);
            foreach (SceneNode child in Children)
            {
                child.Render(depth + 1);
            }
        }
    }

    internal class TransformNode : SceneNode {}
    internal class SwitchNode : SceneNode {
        public override List<Mesh> GetMeshes(CSB csb)
        {
            // The comparison is exact and case-sensitive; any other text drops the whole branch.
            if (this.Text != "_NCOL_")
            {
                return new List<Mesh>();
            }
            return base.GetMeshes(csb);
        }

        public override void Render(int depth = 0)
        {
            Console.Write(new string(' ', depth * 2));
            Console.WriteLine(this.GetType().Name + ": " + Text);
            foreach (SceneNode child in Children)
            {
                child.Render(depth + 1);
            }
        }
        public string Text { get; set; } = string.Empty;
    }
    internal class GroupNode : SceneNode {}
    internal class LeafNode : SceneNode {
        public int GeoStateIndex { get; set; }
        public int GeometryIndex { get; set; }

        public override List<Mesh> GetMeshes(CSB csb)
        {
            // The material index is word 13 of the geometry state's metadata, and GeometryIndex
            // picks a pair in the lookup table.
            var geoState = csb.GeoStates[GeoStateIndex];
            var material = csb.Materials[geoState.Metadata[13]];
            KeyValuePair<int, int> pair = csb.VertexGroupLookupTable[GeometryIndex];

            // Only a pair whose Key equals the Meshes block type builds a mesh; any other key
            // yields an empty list.
            switch (pair.Key)
            {
                case (int)BlockType.Meshes:
                {
                    var meshData = csb.MeshGroups[pair.Value];
                    // The mesh record's VertexTable and VertexGroup fields pick the vertex list
                    // and the index group.
                    var vertexList = csb.VertexLists[meshData.VertexTable];
                    var vertexGroup = csb.VertexGroups[meshData.VertexGroup].Indices;
                    // Vertex indices are deduplicated so each used vertex is copied once and the
                    // faces are renumbered to the compact array through compactIndices.
                    var hashSet = new HashSet<int>(vertexGroup);
                    var compactIndices = new Dictionary<int, int>();
                    int index = 0;
                    var vertexes = new Vector3D[hashSet.Count];
                    foreach (var item in hashSet)
                    {
                        vertexes[index] = vertexList.Vectors[item];
                        compactIndices[item] = index;
                        ++index;
                    }

                    // Indices are taken three per triangle, and integer division drops a trailing
                    // one or two, so 7 indices give 2 faces. For indices 5,9,5,2,9,7, if the set
                    // yields 5,9,2,7, the faces become (0,1,0) and (2,1,3).
                    var faces = new MeshFace[vertexGroup.Count/3];
                    for (int j = 0; j < faces.Length; j++)
                    {
                        faces[j] = new MeshFace(compactIndices[vertexGroup[j * 3]], compactIndices[vertexGroup[j * 3 + 1]], compactIndices[vertexGroup[j * 3 + 2]]);
                    }

                    // All faces share the material's display style.
                    var style = material.DisplayStyle;

                    return new List<Mesh>()
                    {
                        new Mesh(vertexes, faces, style)
                    };
                }
                default: return new List<Mesh>();
            }
        }
    }

}
