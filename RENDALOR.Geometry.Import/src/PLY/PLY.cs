/*
 * Reads a PLY point cloud file into a PointCloud of scaled positions and colors. ImportPointCloud
 * first walks the text header byte by byte through ReadTo, collecting the format string and
 * PLYElement records with their counts and ordered (name, type) property pairs. It then reads each
 * element's records from the same BinaryReader, either as space-separated text lines or as
 * fixed-size binary values with optional byte reversal. Records of every element are consumed in
 * header order so the stream stays aligned, but only "vertex" records become points. Create is an
 * out-parameter wrapper around ImportPointCloud.
 */
using RENDALOR.Display;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace RENDALOR.Geometry.Import.PLY
{
    /// <summary>
    /// Provides functionalities to parse point cloud ply files containing point positions and colors.
    /// </summary>
    public class PLY
    {
        /// <summary>
        /// The three accepted values of the header's format line; they are compared with exact,
        /// case-sensitive string equality, so any other spelling is rejected.
        /// </summary>
        const string _plyASCIIFormat = "ascii";
        const string _plyLittleEndianFormat = "binary_little_endian";
        const string _plyBigEndianFormat = "binary_big_endian";

        /// <summary>
        /// Reads a ply file provided a file path into a PointCloud.
        /// </summary>
        /// <param name="file">Path to the ply file</param>
        /// <param name ="scale">Scale for the imported point cloud.</param>
        /// <param name="discardPointsAtZero">Flag to discard any points found at position [0,0,0]</param>
        /// <param name="pointCloud">PointCloud</param>
        public static void Create(string file, 
            [DefaultAttribute(1.0)] double scale, 
            [DefaultAttribute(false)]bool discardPointsAtZero, 
            out PointCloud pointCloud)
        {
            // The attribute defaults on the parameters carry the same values as ImportPointCloud's
            // optional defaults, 1.0 and false.
            pointCloud = ImportPointCloud(file, scale, discardPointsAtZero);
        }


        /// <summary>
        /// Read a ply file and converts it in a PointCloud.
        /// </summary>
        /// <param name="filePath">Path to the file</param>
        /// <param name ="scale">Scale for the imported point cloud.</param>
        /// <param name="discardZeroPoints">Flag to discard any points found at position [0,0,0]</param>
        /// <returns>PointCloud</returns>
        public static PointCloud ImportPointCloud(string filePath, double scale = 1.0, bool discardZeroPoints = false)
        {
            // Positions and colors are appended together for each kept vertex, so index i in both
            // lists refers to the same point.
            List<Vector3D> vertices = new List<Vector3D>();

            List<Color> colors = new List<Color>();

            // Both the header and the body are read through one BinaryReader, so the body starts
            // exactly where the header loop stopped.
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    // Current element that following "property" lines attach to; it stays null
                    // until the first "element" line.
                    PLYElement element = null;

                    List<PLYElement> elements = new List<PLYElement>();

                    // Stays empty if the header has no format line, which makes the check after
                    // the header loop throw.
                    string format = string.Empty;

                    // Header loop: runs until "end_header" or the end of the stream; lines
                    // matching none of the checked prefixes are ignored.
                    while (reader.BaseStream.Position < reader.BaseStream.Length)
                    {
                        // Byte 10 is the newline; the returned bytes include it, and Trim removes
                        // it together with any carriage return before it.
                        string line = Encoding.UTF8.GetString(ReadTo(reader, 10));

                        line = line.Trim();

                        if (line.StartsWith("element"))
                        {
                            //element vertex 114829
                            element = new PLYElement();
                            elements.Add(element);
                            // The second token is the element name and the third its record count;
                            // int.Parse throws on a non-integer count.
                            element.Name = line.Split(new char[] { ' ' })[1];
                            element.Count = int.Parse(line.Split(new char[] { ' ' })[2]);
                        }
                        else if (line.StartsWith("format"))
                        {
                            //binary_little_endian 1.0
                            format = line.Split(new char[] { ' ' })[1];
                        }
                        else if (line.StartsWith("property"))
                        {
                            //property float x
                            var values = line.Split(new char[] { ' ' });
                            // Stored as (name, type): the third token becomes the key and the
                            // second the value, so "property float x" gives ("x", "float"). The
                            // list keeps header order, which the binary reader relies on because
                            // values are read by position.
                            element.Properties.Add(new KeyValuePair<string, string>(values[2], values[1]));
                        }
                        else if (line.StartsWith("end_header"))
                        {
                            // Leaves the stream positioned just after the newline of "end_header",
                            // where the element data begins.
                            break;
                        }
                    }

                    // Checked after the whole header is read, so a missing or unknown format fails
                    // before any body data is read.
                    if (!format.Equals(_plyASCIIFormat) && !format.Equals(_plyBigEndianFormat) && !format.Equals(_plyLittleEndianFormat))
                    {
                        throw new NotSupportedException(@"Format specified in ply ('" + format + @"') was not recognized.");
                    }

                    bool isASCII = format.Equals(_plyASCIIFormat);

                    // Elements are processed in header order, matching the order in which their
                    // records are stored in the body.
                    foreach (PLYElement e in elements)
                    {
                        // read in the vertices

                        if (e.Name.Equals("vertex"))
                        {
                            //every vertex takes up at least one byte of the remaining data, so the header count only serves as a hint
                            long remainingBytes = reader.BaseStream.Length - reader.BaseStream.Position;
                            // Caps the pre-allocation by the bytes left in the file. For example,
                            // a header claiming 1,000,000 vertices with only 500 bytes remaining
                            // gives a capacity of 500, and a negative count gives 0.
                            vertices.Capacity = (int)Math.Max(0L, Math.Min((long)e.Count, remainingBytes));
                        }

                        // Every element, vertex or not, has all its records read so the stream
                        // position is correct for the next element.
                        for (int k = 0; k < e.Count; k++)
                        {
                            //If the current element (vertex)
                            //is stored in ASCII format
                            //Get it depending on its specific property type
                            //if the current ply is in binary encoding
                            //We are reading it depending on its specifictype too

                            double[] values = new double[e.Properties.Count];

                            if (isASCII)
                            {
                                // One text line is one record. Trim drops trailing whitespace and
                                // the newline before splitting on single spaces.
                                string[] splitValues = Encoding.UTF8.GetString(ReadTo(reader, 10)).Trim().Split(' ');

                                // A record is skipped when its token count differs from the
                                // property count. With properties x y z, "1.5 2 3" is parsed, but
                                // "1.5  2 3" with a double space gives four tokens and is skipped.
                                // A skipped record still counts toward e.Count.
                                if (splitValues.Length != e.Properties.Count)
                                {
                                    //Also we are skipping empty elements for instance '1 0.0 0.2'
                                    continue;
                                }

                                for (int i = 0; i < e.Properties.Count; i++)
                                {
                                    //after the split the element values should be double values
                                    values[i] = double.Parse(splitValues[i], CultureInfo.InvariantCulture);
                                }
                            }
                            else
                            {
                                //Binary handling
                                for (int i = 0; i < e.Properties.Count; i++)
                                {
                                    // Key is the property name, Value the type name used to choose
                                    // how many bytes to read.
                                    var prop = e.Properties[i];

                                    byte[] bytes;

                                    // Both the classic type names and the sized names (int8,
                                    // float32, ...) map to the same byte widths.
                                    switch (prop.Value)
                                    {
                                        case "char":
                                            bytes = reader.ReadBytes(1);
                                            break;
                                        case "uchar":
                                            bytes = reader.ReadBytes(1);
                                            break;
                                        case "short":
                                            bytes = reader.ReadBytes(2);
                                            break;
                                        case "ushort":
                                            bytes = reader.ReadBytes(2);
                                            break;
                                        case "int":
                                            bytes = reader.ReadBytes(4);
                                            break;
                                        case "uint":
                                            bytes = reader.ReadBytes(4);
                                            break;
                                        case "float":
                                            bytes = reader.ReadBytes(4);
                                            break;
                                        case "double":
                                            bytes = reader.ReadBytes(8);
                                            break;
                                        case "int8":
                                            bytes = reader.ReadBytes(1);
                                            break;
                                        case "uint8":
                                            bytes = reader.ReadBytes(1);
                                            break;
                                        case "int16":
                                            bytes = reader.ReadBytes(2);
                                            break;
                                        case "uint16":
                                            bytes = reader.ReadBytes(2);
                                            break;
                                        case "int32":
                                            bytes = reader.ReadBytes(4);
                                            break;
                                        case "uint32":
                                            bytes = reader.ReadBytes(4);
                                            break;
                                        case "float32":
                                            bytes = reader.ReadBytes(4);
                                            break;
                                        case "float64":
                                            bytes = reader.ReadBytes(8);
                                            break;
                                        default:
                                            // An unknown type consumes no bytes and later yields
                                            // NaN, so any following values are read from the wrong
                                            // offset.
                                            bytes = new byte[] { };
                                            break;
                                    }

                                    // Reverses bytes only when the file's byte order differs from
                                    // the host's. On a little-endian host, a big-endian float's
                                    // four bytes are flipped before ToSingle; single-byte values
                                    // are unaffected.
                                    if ((BitConverter.IsLittleEndian && format.Equals(_plyBigEndianFormat)) || (!BitConverter.IsLittleEndian && format.Equals(_plyLittleEndianFormat)))
                                    {
                                        //change endianness
                                        Array.Reverse(bytes);
                                    }

                                    // Converts the raw bytes to double; every listed type fits a
                                    // double without loss except that double itself is kept as is.
                                    // On a truncated file the short byte array makes these
                                    // conversions throw.
                                    switch (prop.Value)
                                    {
                                        case "char":
                                            values[i] = (sbyte)bytes[0];
                                            break;
                                        case "uchar":
                                            values[i] = bytes[0];
                                            break;
                                        case "short":
                                            values[i] = BitConverter.ToInt16(bytes, 0);
                                            break;
                                        case "ushort":
                                            values[i] = BitConverter.ToUInt16(bytes, 0);
                                            break;
                                        case "int":
                                            values[i] = BitConverter.ToInt32(bytes, 0);
                                            break;
                                        case "uint":
                                            values[i] = BitConverter.ToUInt32(bytes, 0);
                                            break;
                                        case "float":
                                            values[i] = BitConverter.ToSingle(bytes, 0);
                                            break;
                                        case "double":
                                            values[i] = BitConverter.ToDouble(bytes, 0);
                                            break;
                                        case "int8":
                                            values[i] = (sbyte)bytes[0];
                                            break;
                                        case "uint8":
                                            values[i] = bytes[0];
                                            break;
                                        case "int16":
                                            values[i] = BitConverter.ToInt16(bytes, 0);
                                            break;
                                        case "uint16":
                                            values[i] = BitConverter.ToUInt16(bytes, 0);
                                            break;
                                        case "int32":
                                            values[i] = BitConverter.ToInt32(bytes, 0);
                                            break;
                                        case "uint32":
                                            values[i] = BitConverter.ToUInt32(bytes, 0);
                                            break;
                                        case "float32":
                                            values[i] = BitConverter.ToSingle(bytes, 0);
                                            break;
                                        case "float64":
                                            values[i] = BitConverter.ToDouble(bytes, 0);
                                            break;
                                        default:
                                            values[i] = double.NaN;
                                            break;
                                    }
                                }


                            }

                            // Only vertex records are turned into points; values read for other
                            // elements are discarded.
                            if (e.Name.Equals("vertex"))
                            {
                                // Properties absent from the header leave their value at zero, so
                                // a file without color properties produces black points.
                                double x = 0.0, y = 0.0, z = 0.0, red = 0.0, green = 0.0, blue = 0.0;

                                // Maps values by property name, accepting both "r" and "red" style
                                // color names; unrecognised names are ignored.
                                for (int i = 0; i < e.Properties.Count; i++)
                                {
                                    string prop = e.Properties[i].Key;

                                    switch (prop)
                                    {
                                        case "x":
                                            x = values[i];
                                            break;
                                        case "y":
                                            y = values[i];
                                            break;
                                        case "z":
                                            z = values[i];
                                            break;
                                        case "r":
                                        case "red":
                                            red = values[i];
                                            break;
                                        case "g":
                                        case "green":
                                            green = values[i];
                                            break;
                                        case "b":
                                        case "blue":
                                            blue = values[i];
                                            break;
                                    }
                                }

                                // Uses MathNet's Precision.AlmostEqual with its default tolerance,
                                // so points very close to the origin are dropped too; this check
                                // happens before scaling.
                                if (discardZeroPoints && Precision.AlmostEqual(x, 0.0) && Precision.AlmostEqual(y, 0.0) && Precision.AlmostEqual(z, 0.0))
                                {
                                    //discard any points at [0,0,0] if requested
                                    continue;
                                }

                                // Scale multiplies only the positions, not the colors.
                                vertices.Add(new Vector3D(x * scale, y * scale, z * scale));

                                // Color components are truncated to int, so a float color of 0.8
                                // becomes 0 while a uchar 200 stays 200; values outside 0 to 255
                                // make Color.FromArgb throw.
                                colors.Add(Color.FromArgb((int)red, (int)green, (int)blue));
                            }
                        }
                    }

                    // The middle constructor argument is passed as null; positions and colors are
                    // passed as arrays of equal length.
                    return new PointCloud(vertices.ToArray(), null, colors.ToArray());
                }
            }
        }

        /// <summary>
        /// Header description of one element: its name, declared record count and ordered (name,
        /// type) property pairs.
        /// </summary>
        public class PLYElement
        {
            public string Name { get; set; }

            public int Count { get; set; }

            public List<KeyValuePair<string, string>> Properties { get; } = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Reads single bytes up to and including the delimiter, or until the end of the stream, in
        /// which case it may return fewer bytes or an empty array. Reading byte by byte leaves the
        /// stream position exactly after the delimiter, which the binary body reading depends on.
        /// </summary>
        static byte[] ReadTo(BinaryReader reader, byte delimiter)
        {
            //Read byte by byte from the reader and return a byte array in case a delimiter is encountered
            //The delimiter itself is part of the byte array before it's returned

            List<byte> buffer = new List<byte>();

            long length = reader.BaseStream.Length;

            while (reader.BaseStream.Position < length)
            {
                byte b = reader.ReadByte();
                buffer.Add(b);

                if (b == delimiter)
                { break; }
            }

            return buffer.ToArray();
        }
    }
}
