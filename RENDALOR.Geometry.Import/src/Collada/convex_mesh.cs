using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using RENDALOR.Display;
using RENDALOR.Spatial;
using System.Text; using System.Threading.Tasks;

namespace RENDALOR.Geometry.Import.Collada
{
    
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.collada.org/2005/11/COLLADASchema")]
    [XmlRootAttribute(Namespace="http://www.collada.org/2005/11/COLLADASchema", IsNullable=false)]
    public class convex_mesh: collada_mesh, IColladaMeshable
    {

        public IEnumerable<Mesh> GetMeshes(Dictionary<string, string> materialTargetbyMaterialSource, Dictionary<string, string> effectIDByMaterialID, Dictionary<string, MeshDisplayStyle> effectByEffectId)
        {
            return GetMeshes(source, vertices, Items, materialTargetbyMaterialSource, effectIDByMaterialID, effectByEffectId);
        }
        
        private source[] sourceField;
        
        private vertices verticesField;
        
        private object[] itemsField;
        
        private extra[] extraField;
        
        private string convex_hull_ofField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("source")]
        public source[] source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public vertices vertices {
            get {
                return this.verticesField;
            }
            set {
                this.verticesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("lines", typeof(lines))]
        [System.Xml.Serialization.XmlElementAttribute("linestrips", typeof(linestrips))]
        [System.Xml.Serialization.XmlElementAttribute("polygons", typeof(polygons))]
        [System.Xml.Serialization.XmlElementAttribute("polylist", typeof(polylist))]
        [System.Xml.Serialization.XmlElementAttribute("triangles", typeof(triangles))]
        [System.Xml.Serialization.XmlElementAttribute("trifans", typeof(trifans))]
        [System.Xml.Serialization.XmlElementAttribute("tristrips", typeof(tristrips))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("extra")]
        public extra[] extra {
            get {
                return this.extraField;
            }
            set {
                this.extraField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="anyURI")]
        public string convex_hull_of {
            get {
                return this.convex_hull_ofField;
            }
            set {
                this.convex_hull_ofField = value;
            }
        }
    }
}
