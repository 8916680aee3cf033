// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: the document's tables. The object table
// holds what is added to it; transforms and replacements act on the stored geometry and raise the document's events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        readonly RhinoDoc _doc;
        readonly List<RhinoObject> _objects = new List<RhinoObject>();

        internal ObjectTable(RhinoDoc doc) { _doc = doc; }

        public RhinoDoc Document => _doc;
        public int Count => _objects.Count(o => !o.IsDeleted);

        RhinoObject Create(GeometryBase geometry, ObjectAttributes attributes)
        {
            switch (geometry)
            {
                case Geometry.Point p: return new PointObject(_doc, p, attributes);
                case Curve c: return new CurveObject(_doc, c, attributes);
                case Mesh m: return new MeshObject(_doc, m, attributes);
                case Brep b: return new BrepObject(_doc, b, attributes);
                case Extrusion e: return new ExtrusionObject(_doc, e, attributes);
                case PointCloud pc: return new PointCloudObject(_doc, pc, attributes);
                default: return new RhinoObject(_doc, geometry, attributes);
            }
        }

        Guid Add(RhinoObject rhinoObject)
        {
            _objects.Add(rhinoObject);
            _doc.Modified = true;
            _doc.RaiseAdd(rhinoObject);
            return rhinoObject.Id;
        }

        public Guid Add(GeometryBase geometry) => Add(geometry, null);
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes) => geometry == null ? Guid.Empty : Add(Create(geometry.Duplicate(), attributes?.Duplicate()));
        public Guid AddPoint(Point3d point) => Add(new Geometry.Point(point));
        public Guid AddPoint(Point3d point, ObjectAttributes attributes) => Add(new Geometry.Point(point), attributes);
        public Guid AddMesh(Mesh mesh) => Add(mesh);
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);

        public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform) => AddInstanceObject(instanceDefinitionIndex, instanceXform, null);
        public Guid AddInstanceObject(int instanceDefinitionIndex, Transform instanceXform, ObjectAttributes attributes)
        {
            var definition = _doc.InstanceDefinitions[instanceDefinitionIndex];
            return definition == null ? Guid.Empty : Add(new InstanceObject(_doc, definition, instanceXform, attributes?.Duplicate()));
        }

        internal RhinoObject CreateDefinitionObject(GeometryBase geometry, ObjectAttributes attributes) => Create(geometry.Duplicate(), attributes?.Duplicate());

        public RhinoObject Find(Guid objectId) => _objects.FirstOrDefault(o => o.Id == objectId && !o.IsDeleted);
        public RhinoObject FindId(Guid id) => Find(id);
        public RhinoObject Find(uint runtimeSerialNumber) => _objects.FirstOrDefault(o => o.RuntimeSerialNumber == runtimeSerialNumber && !o.IsDeleted);
        public RhinoObject[] FindByObjectType(ObjectType filter) => _objects.Where(o => !o.IsDeleted && (o.ObjectType & filter) != 0).ToArray();
        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips) => _objects.Where(o => !o.IsDeleted && o.SelectionState > 0).ToList();

        public bool Delete(Guid objectId, bool quiet)
        {
            var o = Find(objectId);
            if (o == null) return false;
            o.IsDeleted = true;
            _objects.Remove(o);
            _doc.RaiseDelete(o);
            return true;
        }

        public bool Delete(RhinoObject obj, bool quiet) => obj != null && Delete(obj.Id, quiet);
        public bool Delete(ObjRef objref, bool quiet) => objref != null && Delete(objref.ObjectId, quiet);
        public int Delete(IEnumerable<Guid> objectIds, bool quiet) => objectIds.Count(id => Delete(id, quiet));

        public bool Select(Guid objectId) => Select(objectId, true);
        public bool Select(Guid objectId, bool select)
        {
            var o = Find(objectId);
            if (o == null) return false;
            o.Select(select);
            return true;
        }
        public bool Select(ObjRef objref) => objref != null && Select(objref.ObjectId, true);
        public bool Select(ObjRef objref, bool select) => objref != null && Select(objref.ObjectId, select);
        public int Select(IEnumerable<Guid> objectIds) => objectIds.Count(id => Select(id, true));
        public int Select(IEnumerable<Guid> objectIds, bool select) => objectIds.Count(id => Select(id, select));
        public int Select(IEnumerable<ObjRef> objRefs) => objRefs.Count(r => Select(r.ObjectId, true));
        public int Select(IEnumerable<ObjRef> objRefs, bool select) => objRefs.Count(r => Select(r.ObjectId, select));

        public int UnselectAll() => UnselectAll(false);
        public int UnselectAll(bool ignorePersistentSelections)
        {
            var selected = _objects.Where(o => o.SelectionState > 0).ToList();
            foreach (var o in selected) o.SelectionState = 0;
            _doc.RaiseDeselectAll(selected.Count);
            return selected.Count;
        }

        public bool Hide(Guid objectId, bool ignoreLayerMode) { var o = Find(objectId); if (o == null) return false; o.Attributes.Mode = ObjectMode.Hidden; return true; }
        public bool Show(Guid objectId, bool ignoreLayerMode) { var o = Find(objectId); if (o == null) return false; o.Attributes.Mode = ObjectMode.Normal; return true; }
        public bool Lock(Guid objectId, bool ignoreLayerMode) { var o = Find(objectId); if (o == null) return false; o.Attributes.Mode = ObjectMode.Locked; return true; }
        public bool Unlock(Guid objectId, bool ignoreLayerMode) { var o = Find(objectId); if (o == null) return false; o.Attributes.Mode = ObjectMode.Normal; return true; }

        public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet)
        {
            var o = Find(objectId);
            if (o == null) return false;
            var old = o.Attributes;
            o.Attributes = newAttributes.Duplicate();
            o.Attributes.ObjectId = o.Id;
            _doc.RaiseModifyAttributes(o, old);
            return true;
        }

        public bool ModifyAttributes(RhinoObject obj, ObjectAttributes newAttributes, bool quiet) => obj != null && ModifyAttributes(obj.Id, newAttributes, quiet);

        /// <summary>Replaces the object's geometry: the old object is left as deleted and a new one with the same id takes its place.</summary>
        public bool Replace(Guid objectId, GeometryBase geometry)
        {
            var old = Find(objectId);
            if (old == null || geometry == null) return false;
            var replacement = Create(geometry.Duplicate(), old.Attributes);
            replacement.Id = old.Id;
            _objects[_objects.IndexOf(old)] = replacement;
            old.IsDeleted = true;
            _doc.RaiseReplace(old, replacement);
            return true;
        }

        public bool Replace(Guid objectId, Point3d point) => Replace(objectId, new Geometry.Point(point));
        public bool Replace(Guid objectId, Curve curve) => Replace(objectId, (GeometryBase)curve);
        public bool Replace(Guid objectId, Mesh mesh) => Replace(objectId, (GeometryBase)mesh);
        public bool Replace(Guid objectId, Brep brep) => Replace(objectId, (GeometryBase)brep);
        public bool Replace(ObjRef objref, GeometryBase geometry) => objref != null && Replace(objref.ObjectId, geometry);

        public Guid Transform(Guid objectId, Transform xform, bool deleteOriginal)
        {
            var o = Find(objectId);
            if (o == null) return Guid.Empty;
            var geometry = o.Geometry.Duplicate();
            geometry.Transform(xform);
            if (deleteOriginal)
            {
                Replace(objectId, geometry);
                return objectId;
            }
            return Add(geometry, o.Attributes);
        }

        public Guid Transform(RhinoObject obj, Transform xform, bool deleteOriginal) => obj == null ? Guid.Empty : Transform(obj.Id, xform, deleteOriginal);
        public Guid Transform(ObjRef objref, Transform xform, bool deleteOriginal) => objref == null ? Guid.Empty : Transform(objref.ObjectId, xform, deleteOriginal);

        public IEnumerator<RhinoObject> GetEnumerator() => _objects.Where(o => !o.IsDeleted).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTable : IEnumerable<Layer>
    {
        readonly RhinoDoc _doc;
        readonly List<Layer> _layers = new List<Layer>();

        internal LayerTable(RhinoDoc doc)
        {
            _doc = doc;
            Add(Layer.GetDefaultLayerProperties());
        }

        public int Count => _layers.Count;
        public int CurrentLayerIndex { get; set; }
        public Layer this[int index] => _layers[index];

        public int Add(Layer layer)
        {
            if (layer == null || string.IsNullOrEmpty(layer.Name)) return -1;
            if (_layers.Any(l => !l.IsDeleted && l.Name == layer.Name && l.ParentLayerId == layer.ParentLayerId)) return -1;
            var stored = layer;
            stored.Index = _layers.Count;
            _layers.Add(stored);
            return stored.Index;
        }

        public int Add(string layerName, System.Drawing.Color layerColor) => Add(new Layer { Name = layerName, Color = layerColor });
        public Layer FindIndex(int index) => index >= 0 && index < _layers.Count ? _layers[index] : null;
        public Layer FindId(Guid id) => _layers.FirstOrDefault(l => l.Id == id);
        public int Find(string layerName, bool ignoreDeletedLayers) => _layers.FindIndex(l => l.Name == layerName && (!ignoreDeletedLayers || !l.IsDeleted));
        public bool Purge(int layerIndex, bool quiet)
        {
            var l = FindIndex(layerIndex);
            if (l == null || _doc.Objects.Any(o => o.Attributes.LayerIndex == layerIndex)) return false;
            l.IsDeleted = true;
            return true;
        }

        public bool Delete(int layerIndex, bool quiet) { var l = FindIndex(layerIndex); if (l == null) return false; l.IsDeleted = true; return true; }
        public IEnumerator<Layer> GetEnumerator() => _layers.Where(l => !l.IsDeleted).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InstanceDefinitionTable : IEnumerable<InstanceDefinition>
    {
        readonly RhinoDoc _doc;
        readonly List<InstanceDefinition> _definitions = new List<InstanceDefinition>();

        internal InstanceDefinitionTable(RhinoDoc doc) { _doc = doc; }

        public int Count => _definitions.Count;
        public InstanceDefinition this[int index] => index >= 0 && index < _definitions.Count ? _definitions[index] : null;

        public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry) => Add(name, description, basePoint, geometry, null);

        public int Add(string name, string description, Point3d basePoint, IEnumerable<GeometryBase> geometry, IEnumerable<ObjectAttributes> attributes)
        {
            if (Find(name, true) != null) return -1;
            var definition = new InstanceDefinition { Name = name, Description = description, Index = _definitions.Count, Document = _doc };
            var toBase = Transform.Translation(Point3d.Origin - basePoint);
            var attributeList = attributes?.ToList();
            int i = 0;
            foreach (var g in geometry)
            {
                var copy = g.Duplicate();
                copy.Transform(toBase);
                definition.Objects.Add(_doc.Objects.CreateDefinitionObject(copy, attributeList != null && i < attributeList.Count ? attributeList[i] : null));
                i++;
            }
            _definitions.Add(definition);
            return definition.Index;
        }

        public InstanceDefinition Find(string instanceDefinitionName, bool ignoreDeletedInstanceDefinitions) => _definitions.FirstOrDefault(d => d.Name == instanceDefinitionName && (!ignoreDeletedInstanceDefinitions || !d.IsDeleted));
        public InstanceDefinition Find(string instanceDefinitionName) => Find(instanceDefinitionName, true);
        public InstanceDefinition Find(Guid instanceId, bool ignoreDeletedInstanceDefinitions) => _definitions.FirstOrDefault(d => d.Id == instanceId && (!ignoreDeletedInstanceDefinitions || !d.IsDeleted));
        public InstanceDefinition FindId(Guid id) => Find(id, true);
        public bool Delete(int idefIndex, bool deleteReferences, bool quiet) { var d = this[idefIndex]; if (d == null) return false; d.IsDeleted = true; return true; }
        public InstanceDefinition[] GetList(bool ignoreDeleted) => _definitions.Where(d => !ignoreDeleted || !d.IsDeleted).ToArray();
        public IEnumerator<InstanceDefinition> GetEnumerator() => _definitions.Where(d => !d.IsDeleted).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MaterialTable : IEnumerable<Material>
    {
        readonly RhinoDoc _doc;
        readonly List<Material> _materials = new List<Material>();

        internal MaterialTable(RhinoDoc doc) { _doc = doc; }

        public int Count => _materials.Count;
        public Material this[int index] => _materials[index];
        public int Add() => Add(new Material());
        public int Add(Material material) { material.Index = _materials.Count; _materials.Add(material); return material.Index; }
        public int Find(string materialName, bool ignoreDeletedMaterials) => _materials.FindIndex(m => m.Name == materialName);
        public bool Modify(Material newSettings, int materialIndex, bool quiet) { if (materialIndex < 0 || materialIndex >= _materials.Count) return false; newSettings.Index = materialIndex; _materials[materialIndex] = newSettings; return true; }
        public IEnumerator<Material> GetEnumerator() => _materials.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The document's views. Without a window there are none until one is added.</summary>
    public class ViewTable : IEnumerable<Display.RhinoView>
    {
        readonly RhinoDoc _doc;
        readonly List<Display.RhinoView> _views = new List<Display.RhinoView>();

        internal ViewTable(RhinoDoc doc) { _doc = doc; }

        public RhinoDoc Document => _doc;
        public Display.RhinoView ActiveView { get; set; }
        public bool RedrawEnabled { get; set; } = true;

        /// <summary>Redraws the views: each view's conduits are asked to draw into a pipeline that draws nothing.</summary>
        public void Redraw()
        {
            if (!RedrawEnabled) return;
            foreach (var view in _views) view.Redraw();
        }

        public Display.RhinoView Add(string title, Display.DefinedViewportProjection projection, System.Drawing.Rectangle position, bool floating)
        {
            var view = new Display.RhinoView(_doc, title, projection, position);
            _views.Add(view);
            if (ActiveView == null) ActiveView = view;
            return view;
        }

        public Display.RhinoView Find(string mainViewportName, bool compareCase) => _views.FirstOrDefault(v => string.Equals(v.MainViewport.Name, mainViewportName, compareCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        public Display.RhinoView Find(Guid mainViewportId) => _views.FirstOrDefault(v => v.MainViewport.Id == mainViewportId);
        public IEnumerator<Display.RhinoView> GetEnumerator() => _views.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
