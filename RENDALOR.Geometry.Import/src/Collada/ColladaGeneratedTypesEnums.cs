using System;
using System.CodeDom.Compiler;

using System.Xml.Schema;
using System.Xml.Serialization;

namespace RENDALOR.Geometry.Import.Collada
{
    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public enum gles_texcombiner_source_enums
    {

        TEXTURE,

        CONSTANT,

        PRIMARY,

        PREVIOUS,

    }

    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public enum gles_texenv_mode_enums
    {

        REPLACE,

        MODULATE,

        DECAL,

        BLEND,

        ADD,

    }

    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public enum glsl_pipeline_stage
    {

        VERTEXPROGRAM,

        FRAGMENTPROGRAM,

    }

    [SerializableAttribute()]
    [XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public enum UpAxisType
    {

        X_UP,

        Y_UP,

        Z_UP,

    }

    [SerializableAttribute()]
    [XmlType(Namespace = "http://www.collada.org/2005/11/COLLADASchema")]
    public enum VersionType
    {

        [XmlEnum("1.4.0")]
        Item140,

        [XmlEnum("1.4.1")]
        Item141,

    }

}
