// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: document objects, their attributes,
// layers, materials and block (instance) definitions, and the document's object events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    [Flags]
    public enum ObjectType : uint
    {
        None = 0,
        Point = 1,
        PointSet = 2,
        Curve = 4,
        Surface = 8,
        Brep = 0x10,
        Mesh = 0x20,
        Light = 0x100,
        Annotation = 0x200,
        InstanceDefinition = 0x800,
        InstanceReference = 0x1000,
        TextDot = 0x2000,
        Grip = 0x4000,
        Detail = 0x8000,
        Hatch = 0x10000,
        MorphControl = 0x20000,
        SubD = 0x40000,
        BrepLoop = 0x80000,
        PolysrfFilter = 0x200000,
        EdgeFilter = 0x400000,
        PolyedgeFilter = 0x800000,
        MeshVertex = 0x1000000,
        MeshEdge = 0x2000000,
        MeshFace = 0x4000000,
        Cage = 0x8000000,
        Phantom = 0x10000000,
        ClipPlane = 0x20000000,
        Extrusion = 0x40000000,
        AnyObject = 0xFFFFFFFF
    }

    public enum ObjectColorSource { ColorFromLayer = 0, ColorFromObject = 1, ColorFromMaterial = 2, ColorFromParent = 3 }
    public enum ObjectMode { Normal = 0, Hidden = 1, Locked = 2, InstanceDefinitionObject = 3 }

    public class ObjectAttributes
    {
        public string Name { get; set; }
        public int LayerIndex { get; set; }
        public Color ObjectColor { get; set; } = Color.Black;
        public ObjectColorSource ColorSource { get; set; }
        public int MaterialIndex { get; set; } = -1;
        public ObjectMode Mode { get; set; }
        public bool Visible { get; set; } = true;
        public Guid ObjectId { get; set; }
        public Dictionary<string, string> UserStrings { get; } = new Dictionary<string, string>();

        public ObjectAttributes Duplicate()
        {
            var copy = (ObjectAttributes)MemberwiseClone();
            foreach (var kv in UserStrings) copy.UserStrings[kv.Key] = kv.Value;
            return copy;
        }
    }

    /// <summary>An object of a document: its geometry, id and attributes.</summary>
    public class RhinoObject
    {
        internal RhinoObject(RhinoDoc document, GeometryBase geometry, ObjectAttributes attributes)
        {
            Document = document;
            Geometry = geometry;
            Id = Guid.NewGuid();
            Attributes = attributes ?? new ObjectAttributes();
            Attributes.ObjectId = Id;
            if (geometry != null) geometry.IsDocumentControlled = true;
        }

        public Guid Id { get; internal set; }
        public RhinoDoc Document { get; }
        public GeometryBase Geometry { get; internal set; }
        public ObjectAttributes Attributes { get; set; }
        public ObjectType ObjectType => Geometry?.ObjectType ?? ObjectType.None;
        public string Name { get => Attributes.Name; set => Attributes.Name = value; }
        public bool IsDeleted { get; internal set; }
        public bool IsHidden => Attributes.Mode == ObjectMode.Hidden;
        public bool Visible => !IsHidden;
        public uint RuntimeSerialNumber { get; } = (uint)Guid.NewGuid().GetHashCode();

        internal int SelectionState;
        public int IsSelected(bool checkSubObjects) => SelectionState;

        public int Select(bool on) => Select(on, true);
        public int Select(bool on, bool syncHighlight)
        {
            SelectionState = on ? 1 : 0;
            Document?.RaiseSelect(new[] { this }, on);
            return SelectionState;
        }

        public GeometryBase DuplicateGeometry() => Geometry?.Duplicate();
        public BoundingBox GetBoundingBox() => Geometry?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public Mesh[] GetMeshes(MeshType meshType) => Geometry is Mesh m ? new[] { m } : Geometry is Brep b ? Mesh.CreateFromBrep(b) : new Mesh[0];
        public Material GetMaterial(bool frontMaterial) => Attributes.MaterialIndex >= 0 && Document != null && Attributes.MaterialIndex < Document.Materials.Count ? Document.Materials[Attributes.MaterialIndex] : Material.DefaultMaterial;
        public override string ToString() => $"{ObjectType} {Id}";
    }

    public class PointObject : RhinoObject
    {
        internal PointObject(RhinoDoc d, Geometry.Point g, ObjectAttributes a) : base(d, g, a) { }
        public Geometry.Point PointGeometry => (Geometry.Point)Geometry;
    }

    public class CurveObject : RhinoObject
    {
        internal CurveObject(RhinoDoc d, Curve g, ObjectAttributes a) : base(d, g, a) { }
        public Curve CurveGeometry => (Curve)Geometry;
    }

    public class MeshObject : RhinoObject
    {
        internal MeshObject(RhinoDoc d, Mesh g, ObjectAttributes a) : base(d, g, a) { }
        public Mesh MeshGeometry => (Mesh)Geometry;
    }

    public class BrepObject : RhinoObject
    {
        internal BrepObject(RhinoDoc d, Brep g, ObjectAttributes a) : base(d, g, a) { }
        public Brep BrepGeometry => (Brep)Geometry;
    }

    public class ExtrusionObject : RhinoObject
    {
        internal ExtrusionObject(RhinoDoc d, Extrusion g, ObjectAttributes a) : base(d, g, a) { }
        public Extrusion ExtrusionGeometry => (Extrusion)Geometry;
    }

    public class PointCloudObject : RhinoObject
    {
        internal PointCloudObject(RhinoDoc d, PointCloud g, ObjectAttributes a) : base(d, g, a) { }
        public PointCloud PointCloudGeometry => (PointCloud)Geometry;
    }

    /// <summary>The geometry of a block instance: the definition's index and where it is placed.</summary>
    [Serializable]
    public class InstanceReferenceGeometry : GeometryBase
    {
        public InstanceReferenceGeometry(Guid instanceDefinitionId, Transform transform) { ParentIdefId = instanceDefinitionId; Xform = transform; }
        public Guid ParentIdefId { get; }
        public Transform Xform { get; private set; }
        public override ObjectType ObjectType => ObjectType.InstanceReference;
        public override bool Transform(Transform xform) { Xform = xform * Xform; return true; }
        public override BoundingBox GetBoundingBox(bool accurate) => BoundingBox.Empty;
        public override GeometryBase Duplicate() => new InstanceReferenceGeometry(ParentIdefId, Xform);
    }

    /// <summary>A placed block: its definition and the transform from the definition to the document.</summary>
    public class InstanceObject : RhinoObject
    {
        internal InstanceObject(RhinoDoc d, InstanceDefinition definition, Transform xform, ObjectAttributes a) : base(d, new InstanceReferenceGeometry(definition.Id, xform), a)
        {
            InstanceDefinition = definition;
        }

        public InstanceDefinition InstanceDefinition { get; }
        public Transform InstanceXform => ((InstanceReferenceGeometry)Geometry).Xform;

        public void Explode(bool explodeNestedInstances, out RhinoObject[] pieces, out ObjectAttributes[] pieceAttributes, out Transform[] pieceTransforms)
        {
            pieces = InstanceDefinition.GetObjects();
            pieceAttributes = pieces.Select(p => p.Attributes).ToArray();
            var xform = InstanceXform;
            pieceTransforms = pieces.Select(p => xform).ToArray();
        }
    }

    /// <summary>A block definition: named objects kept out of the document's model space.</summary>
    public class InstanceDefinition
    {
        internal readonly List<RhinoObject> Objects = new List<RhinoObject>();
        internal RhinoDoc Document;

        public Guid Id { get; } = Guid.NewGuid();
        public int Index { get; internal set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; internal set; }
        public int ObjectCount => Objects.Count;
        public RhinoObject Object(int index) => Objects[index];
        public RhinoObject[] GetObjects() => Objects.ToArray();
        public InstanceObject[] GetReferences(int wheretoLook) => Document?.Objects.OfType<InstanceObject>().Where(o => o.InstanceDefinition == this && !o.IsDeleted).ToArray() ?? new InstanceObject[0];
    }

    public class Layer
    {
        public Layer() { }

        public string Name { get; set; }
        public string FullPath => ParentLayerId == Guid.Empty ? Name : $"{RhinoDoc.ActiveDoc.Layers.FindId(ParentLayerId)?.FullPath}::{Name}";
        public Guid Id { get; internal set; } = Guid.NewGuid();
        public int Index { get; internal set; } = -1;
        public Guid ParentLayerId { get; set; }
        public Color Color { get; set; } = Color.Black;
        public bool IsVisible { get; set; } = true;
        public bool IsDeleted { get; internal set; }
        public static Layer GetDefaultLayerProperties() => new Layer { Name = "Default" };
        public override string ToString() => Name;
    }

    public class Material
    {
        public static Material DefaultMaterial => new Material { Name = "Default" };
        public string Name { get; set; }
        public int Index { get; internal set; } = -1;
        public Guid Id { get; } = Guid.NewGuid();
        public Color DiffuseColor { get; set; } = Color.White;
        public Color SpecularColor { get; set; } = Color.White;
        public Color AmbientColor { get; set; } = Color.Black;
        public Color EmissionColor { get; set; } = Color.Black;
        public double Transparency { get; set; }
        public double Shine { get; set; }
    }

    public class ObjRef : IDisposable
    {
        readonly RhinoObject _object;
        readonly GeometryBase _geometry;

        public ObjRef(Guid id) : this(RhinoDoc.ActiveDoc, id) { }
        public ObjRef(RhinoDoc doc, Guid id) { _object = doc.Objects.FindId(id); ObjectId = id; }
        public ObjRef(RhinoObject rhinoObject) { _object = rhinoObject; ObjectId = rhinoObject?.Id ?? Guid.Empty; }
        internal ObjRef(RhinoObject rhinoObject, GeometryBase geometry, ComponentIndex index, Point3d selectionPoint) : this(rhinoObject)
        {
            _geometry = geometry;
            GeometryComponentIndex = index;
            SelectionPoint = selectionPoint;
        }

        public Guid ObjectId { get; }
        public ComponentIndex GeometryComponentIndex { get; } = ComponentIndex.Unset;
        public Point3d SelectionPoint { get; } = Point3d.Unset;
        public RhinoObject Object() => _object;
        public GeometryBase Geometry() => _geometry ?? _object?.Geometry;
        public Geometry.Point Point() => Geometry() as Geometry.Point;
        public Curve Curve() => Geometry() as Curve;
        public Surface Surface() => Geometry() as Surface ?? (Geometry() as Brep)?.Faces.FirstOrDefault();
        public Brep Brep() => Geometry() as Brep ?? (Geometry() is Extrusion e ? e.ToBrep() : null);
        public Mesh Mesh() => Geometry() as Mesh;
        public BrepFace Face() => Geometry() as BrepFace;
        public BrepEdge Edge() => Geometry() as BrepEdge;
        public PointCloud PointCloud() => Geometry() as PointCloud;
        public void Dispose() { }
    }

    public class RhinoObjectEventArgs : EventArgs
    {
        public RhinoObjectEventArgs(RhinoObject rhinoObject) { TheObject = rhinoObject; }
        public RhinoObject TheObject { get; }
        public Guid ObjectId => TheObject?.Id ?? Guid.Empty;
    }

    public class RhinoReplaceObjectEventArgs : EventArgs
    {
        public RhinoReplaceObjectEventArgs(RhinoObject oldObject, RhinoObject newObject) { OldRhinoObject = oldObject; NewRhinoObject = newObject; }
        public RhinoObject OldRhinoObject { get; }
        public RhinoObject NewRhinoObject { get; }
        public Guid ObjectId => NewRhinoObject?.Id ?? OldRhinoObject?.Id ?? Guid.Empty;
        public RhinoDoc Document => NewRhinoObject?.Document;
    }

    public class RhinoObjectSelectionEventArgs : EventArgs
    {
        public RhinoObjectSelectionEventArgs(RhinoDoc document, RhinoObject[] objects, bool selected) { Document = document; RhinoObjects = objects; Selected = selected; }
        public RhinoDoc Document { get; }
        public RhinoObject[] RhinoObjects { get; }
        public bool Selected { get; }
    }

    public class RhinoDeselectAllObjectsEventArgs : EventArgs
    {
        public RhinoDeselectAllObjectsEventArgs(RhinoDoc document, int count) { Document = document; ObjectCount = count; }
        public RhinoDoc Document { get; }
        public int ObjectCount { get; }
    }

    public class RhinoModifyObjectAttributesEventArgs : EventArgs
    {
        public RhinoModifyObjectAttributesEventArgs(RhinoDoc document, RhinoObject rhinoObject, ObjectAttributes oldAttributes) { Document = document; RhinoObject = rhinoObject; OldAttributes = oldAttributes; NewAttributes = rhinoObject.Attributes; }
        public RhinoDoc Document { get; }
        public RhinoObject RhinoObject { get; }
        public ObjectAttributes OldAttributes { get; }
        public ObjectAttributes NewAttributes { get; }
    }
}
