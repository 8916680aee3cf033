namespace RENDALOR.Geometry.Import.CSB
{
    /// <summary>
    /// Kinds of the data blocks of a CSB file, read as the first int of each block. A mesh is kind 14,
    /// the value the vertex group lookup table gives for meshes; the other kinds are numbered around it
    /// in the order the reader handles them.
    /// </summary>
    internal enum BlockType
    {
        Textures = 3,
        TextureEnvironment = 4,
        Lights = 5,
        Effect = 6,
        Auxiliary = 7,
        Materials = 8,
        VertexLists = 9,
        NormalLists = 10,
        GeoStates = 11,
        VertexGroups = 12,
        Curves = 13,
        Meshes = 14,
        SceneHierarchy = 15,
        VertexGroupLookupTable = 16,
    }
}
