using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using RENDALOR.Display;
using RENDALOR.Spatial;

namespace RENDALOR.Geometry.Import.STL
{
    /// <summary>
    /// This class allows for reading STL files, ASCII or binary.
    /// </summary>
    public class STL
    {
        /// <summary>
        /// Gets a list of geometry and appearance from an STL file.
        /// </summary>
        /// <param name="path">Path to STL file.</param>
        /// <returns>List of meshes.</returns>
        public static List<Mesh> GetMeshes(string path)
        {
            //NOTE: Colours are not supported
            if (TextualSTLReader.IsTextualSTLFile(path))
            { return TextualSTLReader.GetMeshes(path); }
            else
            { return BinarySTLReader.GetMeshes(path); }
        }
    }

    /// <summary>
    /// This class allows for reading binary STL files.
    /// </summary>
    /// <remarks>
    ///  0  UINT8[80]    – Header
    /// 80  UINT32       – Number of triangles
    ///
    /// foreach triangle
    /// 12  REAL32[3]   – Normal vector
    /// 12  REAL32[3]   – Vertex 1
    /// 12  REAL32[3]   – Vertex 2
    /// 12  REAL32[3]   – Vertex 3
    /// 2   UINT16      – Attribute byte count (colour)
    /// end
    /// </remarks>
    internal class BinarySTLReader
    {
        public static List<Mesh> GetMeshes(string path)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (fileStream is null)
                { throw new ArgumentNullException("Null stream reader whilst trying to read " + path + " as a binary STL file."); }

                byte[] buffer = new byte[4];

                fileStream.Position += 80; //skip header

                uint triCount = ReadUInt32(fileStream, buffer);

                //// File size should be <triangleCount> * 50 + 84. If it's not then datafile is probably corrupt.
                if ((fileStream.Length - 84) / 50 != triCount)
                    throw new InvalidDataException(path + " does not give the correct number of triangles for the length of the STL file.");

                List<Vector3D> vertices = new List<Vector3D>((int)triCount * 3);

                List<MeshFace> meshFaces = new List<MeshFace>((int)triCount);

                while (fileStream.Position < fileStream.Length)
                {
                    fileStream.Position += 12; //skip normals, we recalculate these on the fly anyway

                    Vector3D v1 = new Vector3D(ReadDouble(fileStream, buffer), ReadDouble(fileStream, buffer), ReadDouble(fileStream, buffer));
                    Vector3D v2 = new Vector3D(ReadDouble(fileStream, buffer), ReadDouble(fileStream, buffer), ReadDouble(fileStream, buffer));
                    Vector3D v3 = new Vector3D(ReadDouble(fileStream, buffer), ReadDouble(fileStream, buffer), ReadDouble(fileStream, buffer));

                    //List is the same length as the vertices, hence we can add the current length as the base index offset.
                    int baseIndex = vertices.Count;

                    meshFaces.Add(new MeshFace(baseIndex, baseIndex + 1, baseIndex + 2));

                    vertices.Add(v1);
                    vertices.Add(v2);
                    vertices.Add(v3);

                    fileStream.Position += 2; // skip attribute byte count, it isn't really used, but it might still contain relevant data
                }

                Mesh mesh = new Mesh(vertices.ToArray(), meshFaces.ToArray(), null);

                return new List<Mesh>() { mesh };
            }
        }

        private static uint ReadUInt32(Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 4);
            return BitConverter.ToUInt32(buffer, 0);
        }

        /// <summary>
        /// This is not a real double, it's assumed to be a float, but due to API names it's being called a double!
        /// </summary>
        private static double ReadDouble(Stream stream, byte[] buffer)
        {
            stream.Read(buffer, 0, 4);
            return BitConverter.ToSingle(buffer, 0);
        }
    }

    /// <summary>
    /// This class allows for reading textual STL files.
    /// </summary>
    /// <remarks>
    /// solid             – beginnning
    ///   facet normal    – normal vector, reference towards negative z
    ///     outer loop    – begin triangle
    ///       vertex      – vertex 1
    ///       vertex      – vertex 2
    ///       vertex      – vertex 3
    ///     endloop       – end triangle
    ///   endfacet        – end normal
    /// endsolid          – end
    /// </remarks>
    internal class TextualSTLReader
    {
        private static readonly char[] EmptyCharArray = Array.Empty<char>();

        //File needs to begin with "solid"
        public static bool IsTextualSTLFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            { return false; }

            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] buffer = new byte[6];
                fileStream.Read(buffer, 0, 6);
                if (!Encoding.ASCII.GetString(buffer).ToLower().Equals("solid "))
                { return false; }

                //A binary header may also begin with "solid ", so check whether the length matches a binary triangle count
                if (fileStream.Length >= 84)
                {
                    byte[] countBuffer = new byte[4];
                    fileStream.Position = 80;
                    fileStream.Read(countBuffer, 0, 4);
                    uint triCount = BitConverter.ToUInt32(countBuffer, 0);
                    if (fileStream.Length == 84 + (long)triCount * 50)
                    { return false; }
                }

                return true;
            }
        }

        public static List<Mesh> GetMeshes(string path)
        {
            if (!IsTextualSTLFile(path))
            { throw new InvalidDataException(path + " is not a correctly formatted ASCII STL file."); }

            using (StreamReader streamReader = new StreamReader(path))
            {
                if (streamReader is null)
                { throw new ArgumentNullException("Null stream reader whilst trying to read " + path + " as an ASCII STL file."); }

                List<Vector3D> vertices = new List<Vector3D>();
                List<MeshFace> faces = new List<MeshFace>();

                //Used for setting the 3 vertex indices of a new face
                List<int> vertexIndices = new List<int>(3);

                string line;
                while ((line = streamReader.ReadLine()) is not null)
                {
                    line = line.Trim();

                    if (line.StartsWith("vertex"))
                    {
                        //vertex geometry
                        var coordinates = line.Split(EmptyCharArray, StringSplitOptions.RemoveEmptyEntries);
                        double x = double.Parse(coordinates[1], NumberStyles.Any, CultureInfo.InvariantCulture);
                        double y = double.Parse(coordinates[2], NumberStyles.Any, CultureInfo.InvariantCulture);
                        double z = double.Parse(coordinates[3], NumberStyles.Any, CultureInfo.InvariantCulture);

                        Vector3D position = new Vector3D(x, y, z);
                        //Cache index of vertex for facet
                        vertexIndices.Add(vertices.Count);
                        vertices.Add(position);
                    }
                    else if (line.StartsWith("outer loop"))
                    {
                        //nothing
                    }
                    else if (line.StartsWith("endsolid"))
                    {
                        //nothing
                    }
                    else if (line.StartsWith("solid"))
                    {
                        //nothing
                        //Name at end of file is ignored
                    }
                    else if (line.StartsWith("facet"))
                    {
                        //nothing
                    }
                    else if (line.StartsWith("endfacet"))
                    {
                        //"endfacet" can only come after the facet so we can save the outer loop with the specified vertex indices
                        faces.Add(new MeshFace(vertexIndices[0], vertexIndices[1], vertexIndices[2]));

                        vertexIndices.Clear();
                    }
                }

                Mesh mesh = new Mesh(vertices.ToArray(), faces.ToArray(), null);

                return new List<Mesh>() { mesh };
            }
        }
    }
}
