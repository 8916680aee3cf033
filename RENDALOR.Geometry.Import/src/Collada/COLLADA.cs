using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using RENDALOR.Display;
using RENDALOR.Helpers;
using RENDALOR.Spatial;
using System.Text; using System.Threading.Tasks;
using System.Xml.Schema;
using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Geometry.Import.Collada
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true, Namespace="http://www.collada.org/2005/11/COLLADASchema")]
    [XmlRootAttribute(Namespace="http://www.collada.org/2005/11/COLLADASchema", IsNullable=false)]
    public class COLLADA : IMeshable
    {
        public static void MeshFromCollada(string path, [Rendered] out List<Mesh> meshes)
        {
            meshes = FromPath(path).GetMeshes().ToList();
        }

        public static COLLADA FromPath(string path)
        {
            return SerializationHelpers.DeserializeXML<COLLADA>(path, true);
        }
        public static COLLADA FromText(string text)
        {
            return SerializationHelpers.DeserializeXMLString<COLLADA>(text, true);
        }

        private asset assetField;
        
        private object[] itemsField;
        
        private COLLADAScene sceneField;
        
        private extra[] extraField;
        
        private VersionType versionField;
        
        private string baseField;

        [XmlIgnore()]
        private readonly Dictionary<string, MeshDisplayStyle> _effectByEffectId = new Dictionary<string, MeshDisplayStyle>();

        public IEnumerable<Mesh> GetMeshes(Dictionary<string, MeshDisplayStyle> effectById)
        {
            if(effectById == null)
                return GetMeshes();

            foreach (var keyValue in effectById)
            {
                _effectByEffectId[keyValue.Key] = keyValue.Value;
            }

            return GetMeshes();
        }

        public IEnumerable<Mesh> GetMeshes()
        {
            var meshes = new List<Mesh>();

            var unit = asset.unit?.meter ?? 1;
            var doUnitScale = !MathNet.Numerics.Precision.AlmostEqual(unit, 1);

            var libraryGeometries = Items.OfType<library_geometries>().FirstOrDefault();
            if (libraryGeometries?.geometry == null)
                yield break;

            var nodes =  Items.OfType<library_visual_scenes>().FirstOrDefault()?.visual_scene.FirstOrDefault()?.node;
            var effectById = Items.OfType<library_effects>().FirstOrDefault()?.effect;
            var materials = Items.OfType<library_materials>().FirstOrDefault()?.material;

            // Collect material targets by source to be able to seperate mesh faces by material and display style by effect.
            // Colladas only have effect refrences by mesh (trianlges/polylist) as primitive and it does not gurarantee that
            // all primitives seperated by distinct material have to use the same effect thats why the material.
            
            var materialTargetbyMaterialSource = (nodes?.SelectMany(c => c.instance_geometry?.FirstOrDefault()?.bind_material?.technique_common ?? Enumerable.Empty<instance_material>())
                .Where(m => m != null)?.GroupBy(m => m.symbol)?.Select(j => j.First()))?.ToDictionary(k => k.symbol, n => n.target) ?? new Dictionary<string, string>();

            var effectIDByMaterialID = new Dictionary<string, string>();


            if (materials != null && effectById != null)
            {
                foreach (var material in materials)
                {
                    var effect = effectById.First(x => x.id.Equals(material.instance_effect.url.Trim('#'), StringComparison.InvariantCultureIgnoreCase)); 
                    effectIDByMaterialID[material.id] = effect.id;
                    if (!_effectByEffectId.ContainsKey(effect.id))
                    {
                        _effectByEffectId[effect.id] = Helpers.ToMeshDisplayStyle(effect);
                    }
                }
            }

            MatrixFrame _frame;
            switch (asset.up_axis)
            {
                case UpAxisType.X_UP:
                    _frame = new MatrixFrame(Vector3D.Default, new RotationMatrix(-Vector3D.ZAxis, Vector3D.YAxis, Vector3D.XAxis)).Inverse();
                    break;
                case UpAxisType.Y_UP:
                    _frame = new MatrixFrame(Vector3D.Default, new RotationMatrix(Vector3D.XAxis, -Vector3D.ZAxis, Vector3D.YAxis)).Inverse();
                    break;
                case UpAxisType.Z_UP:
                    _frame = MatrixFrame.Identity; 
                    break;
                default:
                    throw new Exception("Colada orientation not implemented.");
            }
            
            foreach (var geometry in libraryGeometries.geometry)
            {
                if (!(geometry.Item is IColladaMeshable meshable))
                    continue;
                var geometryMeshes = meshable.GetMeshes(materialTargetbyMaterialSource, effectIDByMaterialID, _effectByEffectId)?.ToList();

                if(geometryMeshes == null)
                    continue;

                var instanceMatrix = nodes?.FirstOrDefault(c => c.instance_geometry?.FirstOrDefault(x => geometry.id.Equals(x.url.Trim('#'))) != null)?.Items?.OfType<matrix>().FirstOrDefault()?.ToRENDALOR();
                var associatedFrame = instanceMatrix != null ? _frame.Multiply(instanceMatrix) : _frame;

                for (int i = 0; i < geometryMeshes.Count; i++)
                {
                    geometryMeshes[i].TransformSelf(associatedFrame);
                    if (doUnitScale)
                        geometryMeshes[i].Vertices.ScaleSelf(unit);
                    yield return geometryMeshes[i];
                }
            }
        }
        

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("library_animation_clips", typeof(library_animation_clips))]
        [System.Xml.Serialization.XmlElementAttribute("library_animations", typeof(library_animations))]
        [System.Xml.Serialization.XmlElementAttribute("library_cameras", typeof(library_cameras))]
        [System.Xml.Serialization.XmlElementAttribute("library_controllers", typeof(library_controllers))]
        [System.Xml.Serialization.XmlElementAttribute("library_effects", typeof(library_effects))]
        [System.Xml.Serialization.XmlElementAttribute("library_force_fields", typeof(library_force_fields))]
        [System.Xml.Serialization.XmlElementAttribute("library_geometries", typeof(library_geometries))]
        [System.Xml.Serialization.XmlElementAttribute("library_images", typeof(library_images))]
        [System.Xml.Serialization.XmlElementAttribute("library_lights", typeof(library_lights))]
        [System.Xml.Serialization.XmlElementAttribute("library_materials", typeof(library_materials))]
        [System.Xml.Serialization.XmlElementAttribute("library_nodes", typeof(library_nodes))]
        [System.Xml.Serialization.XmlElementAttribute("library_physics_materials", typeof(library_physics_materials))]
        [System.Xml.Serialization.XmlElementAttribute("library_physics_models", typeof(library_physics_models))]
        [System.Xml.Serialization.XmlElementAttribute("library_physics_scenes", typeof(library_physics_scenes))]
        [System.Xml.Serialization.XmlElementAttribute("library_visual_scenes", typeof(library_visual_scenes))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        public asset asset {
            get {
                return this.assetField;
            }
            set {
                this.assetField = value;
            }
        }
        
        /// <remarks/>
        public COLLADAScene scene {
            get {
                return this.sceneField;
            }
            set {
                this.sceneField = value;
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
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VersionType version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.w3.org/XML/1998/namespace")]
        public string @base {
            get {
                return this.baseField;
            }
            set {
                this.baseField = value;
            }
        }
    }
}
