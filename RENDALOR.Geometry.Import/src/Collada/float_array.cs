using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using RENDALOR.Helpers;
using System.Text; using System.Threading.Tasks;

namespace RENDALOR.Geometry.Import.Collada
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.collada.org/2005/11/COLLADASchema")]
    [XmlRootAttribute(Namespace="http://www.collada.org/2005/11/COLLADASchema", IsNullable=false)]
    public class float_array
    {
        private double[] _values;

        public double[] Values
        {
            get
            {
                if (_values != null)
                    return _values;

                if (Text == null)
                    return _values = System.Array.Empty<double>();

                _values = Helpers.SplitToDoubleArray(Text);
                return _values;
            }
        }

        public float_array()
        {
            this.digitsField = ((short)(6));
            this.magnitudeField = ((short)(38));
        }

        private string idField;

        private string nameField;

        private ulong countField;
        
        private short digitsField;
        
        private short magnitudeField;
        
        private string textField;
        
        /// <remarks/>
        [XmlAttributeAttribute(DataType="ID")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute(DataType="NCName")]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        public ulong count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(short), "6")]
        public short digits {
            get {
                return this.digitsField;
            }
            set {
                this.digitsField = value;
            }
        }
        
        /// <remarks/>
        [XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(typeof(short), "38")]
        public short magnitude {
            get {
                return this.magnitudeField;
            }
            set {
                this.magnitudeField = value;
            }
        }
        
        /// <remarks/>
        [XmlTextAttribute()]
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
    }
}
