using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;
using RENDALOR.Display;
using RENDALOR.Spatial;

// The elements of the Collada 1.4 schema that the reader walks, as XmlSerializer classes named like
// the schema's elements, with only the members the reader uses; elements without members are read
// and skipped.
namespace RENDALOR.Geometry.Import.Collada
{
    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class asset
    {
        public assetUnit unit { get; set; }

        [DefaultValue(UpAxisType.Y_UP)]
        public UpAxisType up_axis { get; set; } = UpAxisType.Y_UP;
    }

    [Serializable, XmlType(AnonymousType = true, Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class assetUnit
    {
        [XmlAttribute, DefaultValue(1.0)]
        public double meter { get; set; } = 1.0;
    }

    [Serializable, XmlType(AnonymousType = true, Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class COLLADAScene { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class extra { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_animation_clips { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_animations { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_cameras { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_controllers { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_force_fields { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_images { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_lights { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_nodes { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_physics_materials { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_physics_models { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_physics_scenes { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_geometries
    {
        [XmlElement("geometry")]
        public geometry[] geometry { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class geometry
    {
        [XmlElement("convex_mesh", typeof(convex_mesh))]
        [XmlElement("mesh", typeof(mesh))]
        public object Item { get; set; }

        [XmlAttribute]
        public string id { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class mesh : collada_mesh, IColladaMeshable
    {
        public IEnumerable<Mesh> GetMeshes(Dictionary<string, string> materialTargetbyMaterialSource, Dictionary<string, string> effectIDByMaterialID, Dictionary<string, MeshDisplayStyle> effectByEffectId)
        {
            return GetMeshes(source, vertices, Items, materialTargetbyMaterialSource, effectIDByMaterialID, effectByEffectId);
        }

        [XmlElement("source")]
        public source[] source { get; set; }

        public vertices vertices { get; set; }

        [XmlElement("lines", typeof(lines))]
        [XmlElement("linestrips", typeof(linestrips))]
        [XmlElement("polygons", typeof(polygons))]
        [XmlElement("polylist", typeof(polylist))]
        [XmlElement("triangles", typeof(triangles))]
        [XmlElement("trifans", typeof(trifans))]
        [XmlElement("tristrips", typeof(tristrips))]
        public object[] Items { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class source
    {
        [XmlElement("float_array", typeof(float_array))]
        [XmlElement("int_array", typeof(int_array))]
        public object Item { get; set; }

        [XmlAttribute]
        public string id { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true, Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class int_array
    {
        private int[] _values;

        [XmlIgnore]
        public int[] Values => _values ?? (_values = Helpers.SplitToIntArray(Text));

        [XmlAttribute]
        public ulong count { get; set; }

        [XmlText]
        public string Text { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class vertices
    {
        [XmlElement("input")]
        public InputLocal[] input { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class InputLocal
    {
        [XmlAttribute]
        public string semantic { get; set; }

        [XmlAttribute]
        public string source { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class InputLocalOffset : InputLocal
    {
        [XmlAttribute]
        public ulong offset { get; set; }
    }

    /// <summary>
    /// A primitive element with its material symbol, its primitive count, its inputs and the index
    /// list p.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class primitives
    {
        private int[] _values;

        [XmlIgnore]
        public int[] Values => _values ?? (_values = Helpers.SplitToIntArray(p));

        [XmlAttribute]
        public string material { get; set; }

        [XmlAttribute]
        public ulong count { get; set; }

        [XmlElement("input")]
        public InputLocalOffset[] input { get; set; }

        public string p { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class triangles : primitives { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class polylist : primitives
    {
        /// <summary>
        /// The vertex count of each polygon, e.g. "4 3" for a quad then a triangle.
        /// </summary>
        public string vcount { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class polygons { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class lines { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class linestrips { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class trifans { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class tristrips { }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_visual_scenes
    {
        [XmlElement("visual_scene")]
        public visual_scene[] visual_scene { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class visual_scene
    {
        [XmlElement("node")]
        public node[] node { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class node
    {
        [XmlElement("matrix", typeof(matrix))]
        public object[] Items { get; set; }

        [XmlElement("instance_geometry")]
        public instance_geometry[] instance_geometry { get; set; }
    }

    /// <summary>
    /// A node's 4x4 transformation, written row by row.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class matrix
    {
        [XmlText]
        public string Text { get; set; }

        public MatrixFrame ToRENDALOR()
        {
            return new MatrixFrame(Helpers.SplitToDoubleArray(Text), false);
        }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class instance_geometry
    {
        public bind_material bind_material { get; set; }

        [XmlAttribute]
        public string url { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class bind_material
    {
        [XmlArrayItem("instance_material", IsNullable = false)]
        public instance_material[] technique_common { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class instance_material
    {
        [XmlAttribute]
        public string symbol { get; set; }

        [XmlAttribute]
        public string target { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_materials
    {
        [XmlElement("material")]
        public material[] material { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class material
    {
        public instance_effect instance_effect { get; set; }

        [XmlAttribute]
        public string id { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class instance_effect
    {
        [XmlAttribute]
        public string url { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class library_effects
    {
        [XmlElement("effect")]
        public effect[] effect { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class effect
    {
        public profile_COMMON profile_COMMON { get; set; }

        [XmlAttribute]
        public string id { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class profile_COMMON
    {
        public profile_COMMONTechnique technique { get; set; }
    }

    /// <summary>
    /// Holds the one shading model the technique names.
    /// </summary>
    [Serializable, XmlType(AnonymousType = true, Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class profile_COMMONTechnique
    {
        public common_shading blinn { get; set; }
        public common_shading constant { get; set; }
        public common_shading lambert { get; set; }
        public common_shading phong { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class common_shading
    {
        public common_color_or_texture_type emission { get; set; }
        public common_color_or_texture_type ambient { get; set; }
        public common_color_or_texture_type diffuse { get; set; }
        public common_color_or_texture_type specular { get; set; }
    }

    [Serializable, XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class common_color_or_texture_type
    {
        public common_color_or_texture_typeColor color { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true, Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public class common_color_or_texture_typeColor
    {
        [XmlText]
        public string Text { get; set; }
    }
}
