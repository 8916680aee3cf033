/*
 * Reads a binary scene file into flat tables of materials, vertex and normal lists, geometry
 * states, index groups, mesh records and a lookup table, then links the scene nodes into trees and
 * turns them into meshes. The constructor runs Parse at once. Parse checks a 16-byte header and
 * reads tagged blocks of records until it meets a -1 tag or the last 16 bytes. Records refer to
 * one another by position in these lists, so the order in which they are read is the index every
 * later lookup relies on. GetMeshes walks the linked node tree, and each LeafNode builds its Mesh
 * from the shared tables.
 */
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace RENDALOR.Geometry.Import.CSB
{
    /// <summary>
    /// Holds every table parsed from one file. Parse fills the lists, and the SceneNode classes
    /// read them through the internal properties.
    /// </summary>
    public class CSB
    {
        /// <summary>
        /// Indexed by word 13 of a GeoState's Metadata in LeafNode.GetMeshes.
        /// </summary>
        internal List<Material> Materials { get; set; } = new List<Material>();
        /// <summary>
        /// The first uint in the file must equal this value, read little-endian, or Parse throws.
        /// </summary>
        public const uint CSBHeaderKey = 0xDB0C3D00;
        /// <summary>
        /// Vertex positions, scaled down by 1000 on read; MeshData.VertexTable indexes this list.
        /// </summary>
        internal List<VectorList> VertexLists { get; set; } = new List<VectorList>();
        /// <summary>
        /// Normal vectors, kept at their stored scale; MeshData.NormalTable holds an index into
        /// this list.
        /// </summary>
        internal List<VectorList> NormalLists { get; set; } = new List<VectorList>();
        /// <summary>
        /// Indexed by LeafNode.GeoStateIndex.
        /// </summary>
        internal List<GeoState> GeoStates { get; set; } = new List<GeoState>();
        /// <summary>
        /// Indexed by MeshData.VertexGroup; LeafNode reads each entry's Indices in triples as
        /// triangle faces.
        /// </summary>
        internal List<VertexGroup> VertexGroups { get; set; } = new List<VertexGroup>();
        internal List<CurveData> CurveGroups { get; set; } = new List<CurveData>();
        /// <summary>
        /// Indexed by the Value of a lookup pair whose Key equals the Meshes block type.
        /// </summary>
        internal List<MeshData> MeshGroups { get; set; } = new List<MeshData>();

        /// <summary>
        /// While a hierarchy block is being read, this holds every node in file order, so a child
        /// index is a position in this list. After linking, only the nodes that no other node lists
        /// as a child remain.
        /// </summary>
        internal List<SceneNode> SceneRoots { get; set; } = new List<SceneNode>();
        /// <summary>
        /// Indexed by LeafNode.GeometryIndex. Each pair holds a block type as its Key and, as its
        /// Value, an index into that block's list.
        /// </summary>
        internal List<KeyValuePair<int, int>> VertexGroupLookupTable { get; set; } = new List<KeyValuePair<int, int>>();
        
        /// <summary>
        /// Parsing happens in the constructor, so a bad header, an unknown tag or an out-of-range
        /// count throws from here.
        /// </summary>
        public CSB(string path)
        {
            Parse(path);
        }

        /// <summary>
        /// Reads blocks in file order. Each block is a tag, an element count and a byte count,
        /// followed by records whose layout depends on the tag.
        /// </summary>
        internal void Parse(string path)
        {
            using (var fileStream = File.OpenRead(path))
            {
                using (var reader = new BinaryReader(fileStream))
                {
                    // BinaryReader reads little-endian, so the first four file bytes are compared
                    // as a little-endian uint.
                    var header = reader.ReadUInt32();
                    if (header != CSBHeaderKey)
                    {
                        throw new ArgumentException("File provided was not a valid CSB file.", path);
                    }

                    // The other three header words are skipped, which makes the header 16 bytes
                    // long.
                    reader.ReadUInt32();
                    reader.ReadUInt32();
                    reader.ReadUInt32();

                    // No new block is started once the position reaches 16 bytes before the end;
                    // in a 1000-byte file, reading stops at offset 984 or later.
                    long endingPosition = reader.BaseStream.Length - 16;
                    while (reader.BaseStream.Position < endingPosition)
                    {
                        var blockTypeInt = reader.ReadInt32();
                        // A tag of -1 ends parsing at once and leaves any bytes after it unread.
                        if (blockTypeInt == -1)
                        {
                            return;
                        }

                        // A tag with no BlockType member stops the whole parse with an exception
                        // instead of being skipped.
                        if (!Enum.IsDefined(typeof(BlockType), blockTypeInt))
                        {
                            throw new NotSupportedException($"Block type {blockTypeInt} is unknown.");
                        }

                        var blockType = (BlockType)blockTypeInt;
                        var numElements = reader.ReadUInt32();
                        var byteCount = reader.ReadUInt32();

                        // A curve block is skipped as a whole by its byte count. CheckCount with
                        // size 1 first makes sure that many bytes remain before ReadBytes runs.
                        if (blockType == BlockType.Curves)
                        {
                            CheckCount(reader, byteCount, 1);
                            reader.ReadBytes((int)byteCount);
                            continue;
                        }
                        
                        // For every other type, numElements records are read back to back, and
                        // byteCount is not used to skip or check them.
                        for (int i = 0; i < numElements; i++)
                        {
                            switch (blockType)
                            {
                                case BlockType.Textures:
                                case BlockType.TextureEnvironment:
                                case BlockType.Lights:
                                case BlockType.Effect:
                                case BlockType.Auxiliary:
                                    continue;
                                case BlockType.Materials:
                                    Material material = new Material();
                                    material.Type = reader.ReadUInt32();
                                    material.HeaderValue = reader.ReadInt32();
                                    
                                    // Each channel is scaled from 0–1 to 0–255 and truncated, so
                                    // 0.5 gives 127. A value outside 0–1 gives a component that
                                    // Color.FromArgb rejects with an ArgumentException.
                                    Color ambient = Color.FromArgb(
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255)
                                    );

                                    Color diffuse = Color.FromArgb(
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255)
                                    );
                                    
                                    Color specular = Color.FromArgb(
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255)
                                    );
                                    
                                    Color emissive = Color.FromArgb(
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255), 
                                        (int)(reader.ReadSingle() * 255)
                                    );
                                    
                                    material.DisplayStyle = new RENDALOR.Display.MeshDisplayStyle(specular);
                                    
                                    // Five more floats follow the four colours and are stored
                                    // unchanged.
                                    for (int j = 0; j < 5; j++)
                                    {
                                        material.OtherValues.Add(reader.ReadSingle());
                                    }
                                    Materials.Add(material);
                                    continue;
                                case BlockType.VertexLists:
                                case BlockType.NormalLists:
                                {
                                    VectorList vectorList = new VectorList();
                                    // Four header ints are stored first, and the point count is
                                    // added as the fifth Metadata entry.
                                    for (int j = 0; j < 4; j++)
                                    {
                                        vectorList.Metadata.Add(reader.ReadInt32());
                                    }
                                    int numPoints = reader.ReadInt32();
                                    vectorList.Metadata.Add(numPoints);
                                    // Each point is three 4-byte floats, hence the element size of
                                    // 12.
                                    CheckCount(reader, numPoints, 12);
                                    vectorList.Vectors.Capacity = numPoints;
                                    // Vertex coordinates are divided by 1000 and normals are not,
                                    // so a stored 2500.0 becomes 2.5.
                                    int factor = (blockType == BlockType.NormalLists) ? 1 : 1000;

                                    for (int j = 0; j < numPoints; j++)
                                    {
                                        vectorList.Vectors.Add(
                                            new Vector3D(
                                            (double)(reader.ReadSingle() / factor),
                                            (double)(reader.ReadSingle() / factor),
                                            (double)(reader.ReadSingle() / factor)
                                        ));
                                    }
                                    
                                    // Both list kinds share this reader, and the block type
                                    // decides which list receives the result.
                                    if (blockType == BlockType.NormalLists)
                                    {
                                        NormalLists.Add(vectorList);
                                        continue;
                                    }
                                    
                                    if (blockType == BlockType.VertexLists)
                                    {
                                        VertexLists.Add(vectorList);
                                        continue;
                                    }
                                }
                                    continue;
                                case BlockType.GeoStates:
                                    GeoState geoState = new GeoState();
                                    // The name length comes first, but the name bytes follow the
                                    // 55 fixed words.
                                    var nameLength = reader.ReadInt32();
                                    var floatValues = new List<float>();
                                    // Words 36 to 51 (16 values) are floats that form the matrix.
                                    // The other 39 words go to Metadata, so word 13 stays
                                    // Metadata[13] but word 52 becomes Metadata[36].
                                    for (int j = 0; j < 55; j++)
                                    {
                                        if (j >= 36 && j < 52)
                                        { 
                                            floatValues.Add(reader.ReadSingle());
                                        }
                                        else
                                        {
                                            geoState.Metadata.Add(reader.ReadInt32());
                                        }
                                    }
                                    CheckCount(reader, nameLength, 1);
                                    geoState.Name = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(nameLength));
                                    // The 16 floats are widened to double for MatrixFrame.
                                    geoState.Frame = new MatrixFrame(floatValues.Select(v => (double)v).ToArray(), true);
                                    GeoStates.Add(geoState);
                                    continue;
                                case BlockType.VertexGroups:
                                    VertexGroup vertexGroup = new VertexGroup();
                                    for (int j = 0; j < 5; j++)
                                    {
                                        vertexGroup.Metadata.Add(reader.ReadInt32());
                                    }

                                    // Word 2 names the vertex list, and word 4 gives the number of
                                    // 4-byte indices that follow the five header words.
                                    vertexGroup.VertexTable = vertexGroup.Metadata[2];
                                    var indexCount = vertexGroup.Metadata[4];
                                    CheckCount(reader, indexCount, 4);
                                    vertexGroup.Indices.Capacity = indexCount;
                                    for (int j = 0; j < indexCount; j++)
                                    {
                                        vertexGroup.Indices.Add(reader.ReadInt32());
                                    }

                                    VertexGroups.Add(vertexGroup);
                                    continue;
                                case BlockType.Curves:
                                    CurveData curveData = new CurveData();
                                    for (int j = 0; j < 39; j++) 
                                    { 
                                        curveData.Metadata.Add( reader.ReadInt32() );
                                    }
                                    CurveGroups.Add(curveData);
                                    continue;
                                case BlockType.Meshes:
                                    MeshData mesh = new MeshData();
                                    // Each mesh record is 18 ints plus one 16-bit value, 74 bytes
                                    // in all. The short is widened into a 19th Metadata entry,
                                    // which matches the capacity.
                                    mesh.Metadata.Capacity = 19;

                                    for (int j = 0; j < 18; j++)
                                    {
                                        mesh.Metadata.Add(reader.ReadInt32());
                                    }

                                    mesh.Metadata.Add(reader.ReadInt16());

                                    // Fields are taken from fixed words: 4 is the face count, 8
                                    // the vertex list, 9 the normal list and 12 the vertex group.
                                    mesh.FaceCount = mesh.Metadata[4];
                                    mesh.VertexTable = mesh.Metadata[8];
                                    mesh.NormalTable = mesh.Metadata[9];
                                    mesh.VertexGroup = mesh.Metadata[12];
                                    MeshGroups.Add(mesh);
                                    continue;
                                case BlockType.SceneHierarchy:
                                    // Every node starts with its type, its name length and two
                                    // skipped ints; the rest of its layout depends on the type.
                                    int nodeType = reader.ReadInt32();
                                    int nodeNameLength = reader.ReadInt32();
                                    reader.ReadInt32();
                                    reader.ReadInt32();
                                    switch (nodeType)
                                    {
                                        case 0: //group node
                                            // A group node reads one skipped int, a child count,
                                            // and then that many child indices.
                                            GroupNode groupNode = new GroupNode();
                                            reader.ReadInt32();
                                            var childrenCount = reader.ReadInt32();
                                            CheckCount(reader, childrenCount, 4);
                                            for (int j = 0; j < childrenCount; j++)
                                            {
                                                groupNode.ChildIndices.Add(reader.ReadInt32());
                                            }

                                            SceneRoots.Add(groupNode);
                                            continue;
                                        case 1: //leaf node
                                            // A leaf node has no children. It stores the GeoStates
                                            // index and the lookup-table index, each preceded by a
                                            // skipped int.
                                            LeafNode leafNode = new LeafNode();
                                            reader.ReadInt32();
                                            leafNode.GeoStateIndex = reader.ReadInt32();
                                            reader.ReadInt32();
                                            leafNode.GeometryIndex = reader.ReadInt32();
                                            SceneRoots.Add(leafNode);
                                            continue;
                                        case 2: //switch node
                                            // A switch node reads its child indices and then its
                                            // name, which SwitchNode.GetMeshes compares to decide
                                            // whether to descend.
                                            var switchNode = new SwitchNode();
                                            reader.ReadInt32();
                                            var children = reader.ReadInt32();
                                            reader.ReadInt32();
                                            CheckCount(reader, children, 4);
                                            for (int j = 0; j < children; j++)
                                            {
                                                switchNode.ChildIndices.Add(reader.ReadInt32());
                                            }
                                            CheckCount(reader, nodeNameLength, 1);
                                            switchNode.Text = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(nodeNameLength));
                                            SceneRoots.Add(switchNode);
                                            continue;
                                        // Skips 17 fixed words before the child indices; the four
                                        // ints in transformWords are read but not kept.
                                        case 3: //transform node
                                            TransformNode transformNode = new TransformNode();
                                            reader.ReadInt32();
                                            var childCount = reader.ReadInt32();
                                            CheckCount(reader, childCount, 4);
                                            for (int j = 0; j < 3; j++)
                                            {
                                                reader.ReadInt32();
                                            }
                                            var transformWords = new List<int>();
                                            for (int j = 0; j < 4; j++)
                                            {
                                                transformWords.Add(reader.ReadInt32());
                                            }
                                            for (int j = 0; j < 3; j++)
                                            {
                                                reader.ReadInt32();
                                            }
                                            for (int j = 0; j < 7; j++)
                                            {
                                                reader.ReadInt32();
                                            }
                                            for (int j = 0; j < childCount; j++)
                                            {
                                                transformNode.ChildIndices.Add(reader.ReadInt32());
                                            }
                                            SceneRoots.Add(transformNode);
                                            continue;
                                        default:
                                            continue;
                                    }
                                case BlockType.VertexGroupLookupTable:
                                    // Each record is two ints, read left to right as Key and then
                                    // Value.
                                    VertexGroupLookupTable.Add(
                                        new KeyValuePair<int, int>(reader.ReadInt32() , reader.ReadInt32())
                                    );
                                    continue;
                                default:
                                    continue;
                            }
                        }

                        // Linking runs only after a hierarchy block, when every node of that block
                        // is already in SceneRoots, because a child index may point forward to a
                        // node read later.
                        if (blockType == BlockType.SceneHierarchy)
                        {
                            var childrenIndexes = new HashSet<int>();
                            foreach (SceneNode node in SceneRoots)
                            {
                                foreach (int childIndex in node.ChildIndices)
                                {
                                    if (childIndex < 0 || childIndex >= SceneRoots.Count)
                                    {
                                        throw new InvalidDataException($"Scene node child index {childIndex} is out of range.");
                                    }
                                    // Children are attached before any node is removed, so every
                                    // index still matches its file position.
                                    node.Children.Add(SceneRoots[childIndex]);
                                    childrenIndexes.Add(childIndex);
                                }
                            }

                            // Removal runs from the end so that RemoveAt does not shift positions
                            // still to be checked. For example, with nodes 0, 1 and 2, where node
                            // 0 lists 1 and 2, only node 0 is left as a root.
                            for (int i = SceneRoots.Count - 1; i >= 0; --i)
                            {
                                if (childrenIndexes.Contains(i))
                                {
                                    SceneRoots.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rejects negative counts and counts whose elements cannot fit in the bytes left. With 30
        /// bytes left and a size of 12, at most 2 elements are allowed. This stops a bad count from
        /// setting a huge capacity or reading past the end.
        /// </summary>
        private static void CheckCount(BinaryReader reader, long count, int elementSize)
        {
            long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
            if (count < 0 || count > remaining / elementSize)
            {
                throw new InvalidDataException($"Element count {count} exceeds the remaining file data.");
            }
        }

        /// <summary>
        /// Takes the first root, picks its first child that itself has children, and returns one
        /// mesh list per child of that node. An empty SceneRoots throws
        /// ArgumentOutOfRangeException, and a root with no such child makes First throw
        /// InvalidOperationException.
        /// </summary>
        public List<List<Mesh>> GetMeshes()
        {
            var meshes = new List<List<Mesh>>();
            var childGroups = SceneRoots[0].Children.First(n => n.HasChildren);
            foreach (var node in childGroups.Children)
            {
                meshes.Add(node.GetMeshes(this));
            }
            return meshes;
        }

        /// <summary>
        /// Parses the file and extracts the meshes in one call; the CSB object is not kept.
        /// </summary>
        public static List<List<RENDALOR.Spatial.Mesh>> GetMeshes(string path)
        {
            return new CSB(path).GetMeshes();
        }

        /// <summary>
        /// Prints each root's tree to the console, one type name per line, indented two spaces per
        /// level.
        /// </summary>
        public void RenderSceneGraph()
        {
            foreach (var root in SceneRoots)
            {
                root.Render();
            }
        }
    }
}
