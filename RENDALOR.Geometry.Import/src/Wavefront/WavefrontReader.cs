using RENDALOR.Display;
using RENDALOR.Spatial;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace RENDALOR.Geometry.Import.Wavefront
{
    /// <summary>
    /// Class that supports reading Wavefront OBJ files.
    /// </summary>
    public class WavefrontReader
    {
        /// <summary>
        /// Gets a scaling factor to use when projecting any vertex geometry.
        /// </summary>
        /// <remarks>Useful for converting units from file to the units used internally by RENDALOR.</remarks>
        public double Scaling { get; set; } = 1.0;

        /// <summary>
        /// Gets a list of geometry and appearance from an OBJ file.
        /// </summary>
        /// <param name="path">Path to OBJ file.</param>
        /// <returns>List of meshes.</returns>
        /// <remarks>Does not support normal and texture coordinates.</remarks>
        public List<Mesh> GetMeshes(string path)
        {
            using (StreamReader streamReader = new StreamReader(path))
            {
                if (streamReader is null)
                { throw new ArgumentNullException("Null stream reader whilst trying to read " + path + " as an ASCII OBJ file."); }

                List<Mesh> meshes = new List<Mesh>();
                Dictionary<string, MeshDisplayStyle> materials = new Dictionary<string, MeshDisplayStyle>();
                MeshDisplayStyle activeMaterial = null;
                List<Vector3D> vertices = new List<Vector3D>();
                List<MeshFace> faces = new List<MeshFace>();
                char[] separator = new char[] { ' ' };

                string line;
                while ((line = streamReader.ReadLine()) is not null)
                {
                    line = line.Trim();

                    if (!line.StartsWith("#"))
                    {
                        if (line.StartsWith("mtllib"))
                        {
                            //mtllib materialLibrary.mtl
                            string relativePath = ReadMaterialValue(line);

                            string absolutePath = relativePath;

                            if (!Path.IsPathRooted(relativePath))
                            {
                                //edit absolute path to actually be in the same directory as the object
                                absolutePath = Path.Combine(Path.GetDirectoryName(path), relativePath);

                                if (!File.Exists(absolutePath))
                                {
                                    //check if the material file is named like the object file
                                    string alternativePath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".mtl");

                                    if (File.Exists(alternativePath))
                                    { absolutePath = alternativePath; }
                                    else
                                    { absolutePath = null; }//no material library found
                                }
                            }

                            if (absolutePath is not null)
                            {
                                var loadedMaterials = LoadMaterials(absolutePath).ToList();

                                foreach (var material in loadedMaterials)
                                {
                                    materials[material.Key] = material.Value;
                                }
                            }
                        }
                        else if (line.StartsWith("usemtl"))
                        {
                            //usemtl greenMat

                            //there is a break between different graphics, if we already have vertices and faces, we are now starting a new mesh
                            if (vertices.Count > 0 && faces.Count > 0)
                            {
                                Mesh mesh = new Mesh(vertices.ToArray(), faces.ToArray(), activeMaterial);
                                meshes.Add(mesh);
                            }

                            //change active material
                            string materialName = ReadMaterialValue(line);
                            if (!String.IsNullOrEmpty(materialName)) { materials.TryGetValue(materialName, out activeMaterial); }

                            //face indexes refer to all vertices of the file, so only the previous faces get "deleted"!
                            faces.Clear();
                        }
                        else if (!line.StartsWith("vt") && !line.StartsWith("vn"))
                        {
                            //!vt = vertex texture coordinates, vn = vertex normals

                            if (line.StartsWith("v"))
                            {
                                //geometric vertices: v 0.123 1.023 2.12
                                var values = line.Substring(2).Split(separator, StringSplitOptions.RemoveEmptyEntries);
                                double x = double.Parse(values[0], NumberStyles.Any, CultureInfo.InvariantCulture) * Scaling;
                                double y = double.Parse(values[1], NumberStyles.Any, CultureInfo.InvariantCulture) * Scaling;
                                double z = double.Parse(values[2], NumberStyles.Any, CultureInfo.InvariantCulture) * Scaling;
                                vertices.Add(new Vector3D(x, y, z));
                            }
                            else if (line.StartsWith("f"))
                            {
                                //face: f 1 2 3 4
                                var values = line.Substring(2).Split(separator, StringSplitOptions.RemoveEmptyEntries);
                                int[] vertexIndices = new int[values.Length];

                                for (int i=0; i < values.Length; i++)
                                {
                                    //f 6/4/1 3/5/3 7/6/5 
                                    //Face vertex indices have to be decremented because the counting in an OBJ file starts at 1
                                    //Split a by / because we want to ignore texture coordinates and normals for now!
                                    int index = int.Parse(values[i].Split(new char[] { '/' })[0], NumberStyles.Any);

                                    //A negative index means that it is an index relative to the current vertex count.
                                    //E.g. "4" is the fourth vertex, "-1" is the latest vertex and "-4" the fourth from latest vertex.
                                    if (index < 0)
                                    { vertexIndices[i] = vertices.Count + index; }
                                    else
                                    { vertexIndices[i] = index - 1; }
                                }

                                for (int i = 1; i + 1 < vertexIndices.Length; i++)
                                { faces.Add(new MeshFace(vertexIndices[0], vertexIndices[i], vertexIndices[i + 1])); }
                            }
                        }
                    }
                }

                if (vertices.Count > 0 && faces.Count > 0)
                {
                    Mesh mesh = new Mesh(vertices.ToArray(), faces.ToArray(), activeMaterial);
                    meshes.Add(mesh);
                }

                return meshes;
            }
        }

        private Color ParseColor(string line, float alpha) 
        {
            // e.g. "Kd 0.4 0.2 0.4"
            var values = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            if (values.Length >= 4)
            {
                int a = System.Convert.ToInt32(255.0f * alpha);
                a = a < 0 ? 0 : a > 255 ? 255 : a;

                int r = System.Convert.ToInt32(255 * float.Parse(values[1], CultureInfo.InvariantCulture));
                r = r < 0 ? 0 : r > 255 ? 255 : r;

                int g = System.Convert.ToInt32(255 * float.Parse(values[2], CultureInfo.InvariantCulture));
                g = g < 0 ? 0 : g > 255 ? 255 : g;

                int b = System.Convert.ToInt32(255 * float.Parse(values[3], CultureInfo.InvariantCulture));
                b = b < 0 ? 0 : b > 255 ? 255 : b;

                return Color.FromArgb(a, r, g, b);
            }

            return Color.White;
        }

        private void SetAlphaForMaterial(MeshDisplayStyle material, float alpha) 
        {
            int a = System.Convert.ToInt32(255.0f * alpha);
            material.AmbientColor = Color.FromArgb(a, material.AmbientColor);
            material.Color = Color.FromArgb(a, material.Color);
            material.SpecularColor = Color.FromArgb(a, material.SpecularColor);
            material.EmissiveColor = Color.FromArgb(a, material.EmissiveColor);
        }

        private string ReadMaterialValue(string line)
        {
            //newmtl greenMat
            //Parse everything after the first space
            int spaceIndex = line.IndexOf(' ');

            if (spaceIndex == -1 || spaceIndex + 1 >= line.Length)
            { return string.Empty; }

            return line.Substring(spaceIndex + 1).Trim();
        }

        private Dictionary<string, MeshDisplayStyle> LoadMaterials(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            { throw new FileNotFoundException("The specified material library was not found: " + path); }

            using (StreamReader reader = new StreamReader(path))
            {
                Dictionary<string, MeshDisplayStyle> materials = new Dictionary<string, MeshDisplayStyle>();
                string materialName = string.Empty;
                MeshDisplayStyle displayStyle = null;
                float alpha = 1.0f;

                string line;
                while ((line = reader.ReadLine()) is not null)
                {
                    line = line.Trim();

                    if (!line.StartsWith("#"))
                    {
                        //we found a new material!
                        if (line.StartsWith("newmtl"))
                        {
                            displayStyle = new MeshDisplayStyle(Color.White, null, null, null, 30, 0, 0);

                            materialName = ReadMaterialValue(line);
                            alpha = 1.0f;

                            materials[materialName] = displayStyle;
                        }

                        if (displayStyle is not null)
                        {
                            //color ambient
                            if (line.StartsWith("Ka"))
                            {
                                //e.g. Ka 0.4 0.2 0.4
                                displayStyle.AmbientColor = ParseColor(line, alpha);
                            }
                            //color diffuse
                            else if (line.StartsWith("Kd"))
                            {
                                //e.g. Kd 0.4 0.2 0.4
                                displayStyle.Color = ParseColor(line, alpha);
                            }
                            //specular color
                            else if (line.StartsWith("Ks"))
                            {
                                //e.g. Ks 0.4 0.2 0.4
                                displayStyle.SpecularColor = ParseColor(line, alpha);
                            }
                            //emissive color
                            else if (line.StartsWith("Ke"))
                            {
                                //e.g. Ke 0.4 0.2 0.4
                                displayStyle.EmissiveColor = ParseColor(line, alpha);
                            }
                            //specular exponent
                            else if (line.StartsWith("Ns"))
                            {
                                //e.g. Ns 50.24
                                displayStyle.Gloss = System.Convert.ToByte(Math.Min(255.0f, Math.Max(0.0f, float.Parse(ReadMaterialValue(line), NumberStyles.Any))));
                            }
                            //texture maps
                            else if (line.StartsWith("map_Ka") || line.StartsWith("map_Kd") || line.StartsWith("map_Ks"))
                            {
                                //texture maps are not supported
                            }
                            //alpha of the entire mesh, setting one resets all vertex alphas that were set before!
                            else if (line.StartsWith("d") || line.StartsWith("Tr"))
                            {
                                //NOTE: d 0.0 is 100% transparent, d 1.0 is 100% opaque
                                //d 0.88
                                //Tr is the inverse of d
                                float value = float.Parse(ReadMaterialValue(line), CultureInfo.InvariantCulture);
                                alpha = line.StartsWith("Tr") ? 1.0f - value : value;
                                SetAlphaForMaterial(displayStyle, alpha);
                            }
                        }
                    }
                }

                return materials;
            }
        }
    }
}
