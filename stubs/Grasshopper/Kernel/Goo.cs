// Stand-in for Grasshopper (the host program), not the real one: goo, the wrappers that carry data through parameters,
// with the casts the host makes between them.
using System;
using System.Drawing;
using System.Globalization;
using GH_IO.Serialization;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo : GH_ISerializable
    {
        bool IsValid { get; }
        string IsValidWhyNot { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        IGH_GooProxy EmitProxy();
        bool CastFrom(object source);
        bool CastTo<T>(out T target);
        object ScriptVariable();
        string ToString();
    }

    public interface IGH_GooProxy { }

    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox Boundingbox { get; }
        Guid ReferenceID { get; set; }
        bool IsReferencedGeometry { get; }
        bool IsGeometryLoaded { get; }
        BoundingBox GetBoundingBox(Transform xform);
        IGH_GeometricGoo Transform(Transform xform);
        IGH_GeometricGoo Morph(SpaceMorph xmorph);
        IGH_GeometricGoo DuplicateGeometry();
        bool LoadGeometry();
        bool LoadGeometry(Rhino.RhinoDoc doc);
        void ClearCaches();
    }

    public interface IGH_BakeAwareData
    {
        bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid objGuid);
    }

    public interface IGH_PreviewData
    {
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(GH_PreviewWireArgs args);
        void DrawViewportMeshes(GH_PreviewMeshArgs args);
    }

    public class GH_PreviewWireArgs
    {
        public GH_PreviewWireArgs(RhinoViewport viewport, DisplayPipeline pipeline, Color color, int thickness) { Viewport = viewport; Pipeline = pipeline; Color = color; Thickness = thickness; }
        public RhinoViewport Viewport { get; }
        public DisplayPipeline Pipeline { get; }
        public Color Color { get; }
        public int Thickness { get; }
    }

    public class GH_PreviewMeshArgs
    {
        public GH_PreviewMeshArgs(RhinoViewport viewport, DisplayPipeline pipeline, DisplayMaterial material, MeshingParameters meshing) { Viewport = viewport; Pipeline = pipeline; Material = material; MeshingParameters = meshing; }
        public RhinoViewport Viewport { get; }
        public DisplayPipeline Pipeline { get; }
        public DisplayMaterial Material { get; }
        public MeshingParameters MeshingParameters { get; }
    }

    /// <summary>A morph of space; a function from points to points.</summary>
    public abstract class SpaceMorph
    {
        public abstract Point3d MorphPoint(Point3d point);
    }

    /// <summary>The base of goo: holds a value of type T.</summary>
    [Serializable]
    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        protected GH_Goo() { }
        protected GH_Goo(T internal_data) { m_value = internal_data; }
        protected GH_Goo(GH_Goo<T> other) { if (other != null) m_value = other.m_value; }

        public virtual T Value { get => m_value; set => m_value = value; }
        public abstract bool IsValid { get; }
        public virtual string IsValidWhyNot => IsValid ? string.Empty : $"This {TypeName} is not valid.";
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();
        public virtual IGH_GooProxy EmitProxy() => null;
        public virtual object ScriptVariable() => Value;

        public virtual bool CastFrom(object source)
        {
            if (source is T t)
            {
                Value = t;
                return true;
            }
            return false;
        }

        /// <summary>Succeeds when the target type can hold the value as it is.</summary>
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (Value is Q q)
            {
                target = q;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(GetType()))
            {
                target = (Q)(object)this;
                return true;
            }
            return false;
        }

        bool IGH_Goo.CastTo<Q>(out Q target)
        {
            target = default(Q);
            return CastTo(ref target);
        }

        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
    }

    [Serializable]
    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo() { }
        protected GH_GeometricGoo(T internal_data) : base(internal_data) { }
        protected GH_GeometricGoo(GH_GeometricGoo<T> other) : base(other) { ReferenceID = other?.ReferenceID ?? Guid.Empty; }

        public virtual Guid ReferenceID { get; set; }
        public virtual bool IsReferencedGeometry => ReferenceID != Guid.Empty;
        public virtual bool IsGeometryLoaded => Value != null;
        public abstract BoundingBox Boundingbox { get; }
        public abstract BoundingBox GetBoundingBox(Transform xform);
        public abstract IGH_GeometricGoo Transform(Transform xform);
        public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);
        public abstract IGH_GeometricGoo DuplicateGeometry();
        public override IGH_Goo Duplicate() => DuplicateGeometry();
        public virtual bool LoadGeometry() => LoadGeometry(Rhino.RhinoDoc.ActiveDoc);
        public virtual bool LoadGeometry(Rhino.RhinoDoc doc) => IsGeometryLoaded;
        public virtual void ClearCaches() { }
    }

    /// <summary>Goo around any object.</summary>
    [Serializable]
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object data) : base(data) { }
        public GH_ObjectWrapper(GH_ObjectWrapper other) : base(other) { }

        public override bool IsValid => Value != null;
        public override string TypeName => Value == null ? "Null" : Value.GetType().Name;
        public override string TypeDescription => "A wrapped object.";
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(Value);
        public override string ToString() => Value?.ToString() ?? "<null>";

        public override bool CastFrom(object source)
        {
            Value = source is IGH_Goo goo ? goo.ScriptVariable() : source;
            return true;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (Value is Q q) { target = q; return true; }
            if (Value is IGH_Goo goo && goo.CastTo(out Q inner)) { target = inner; return true; }
            return false;
        }
    }

    [Serializable]
    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double number) : base(number) { }
        public GH_Number(GH_Number other) : base(other) { }

        public override bool IsValid => Rhino.RhinoMath.IsValidDouble(Value);
        public override string TypeName => "Number";
        public override string TypeDescription => "A double precision floating point number";
        public override bool Write(GH_IWriter writer) { writer.SetDouble("number", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetDouble("number"); return true; }
        public override IGH_Goo Duplicate() => new GH_Number(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            if (GH_Convert.ToDouble(source, out var d, GH_Conversion.Both)) { Value = d; return true; }
            return false;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q).IsAssignableFrom(typeof(GH_Integer)) && Math.Abs(Value - Math.Round(Value)) < 1e-12) { target = (Q)(object)new GH_Integer((int)Math.Round(Value)); return true; }
            if (typeof(Q) == typeof(int)) { target = (Q)(object)(int)Math.Round(Value); return true; }
            if (typeof(Q) == typeof(float)) { target = (Q)(object)(float)Value; return true; }
            if (typeof(Q) == typeof(bool)) { target = (Q)(object)(Value != 0); return true; }
            if (typeof(Q) == typeof(GH_Boolean)) { target = (Q)(object)new GH_Boolean(Value != 0); return true; }
            if (typeof(Q) == typeof(string)) { target = (Q)(object)ToString(); return true; }
            if (typeof(Q) == typeof(GH_String)) { target = (Q)(object)new GH_String(ToString()); return true; }
            if (typeof(Q) == typeof(Interval) || typeof(Q) == typeof(GH_Interval))
            {
                var interval = new Interval(0, Value);
                target = typeof(Q) == typeof(Interval) ? (Q)(object)interval : (Q)(object)new GH_Interval(interval);
                return true;
            }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int number) : base(number) { }
        public GH_Integer(GH_Integer other) : base(other) { }

        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit signed integer";
        public override bool Write(GH_IWriter writer) { writer.SetInt32("number", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetInt32("number"); return true; }
        public override IGH_Goo Duplicate() => new GH_Integer(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        public override bool CastFrom(object source)
        {
            if (GH_Convert.ToInt32(source, out var i, GH_Conversion.Both)) { Value = i; return true; }
            return false;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(double)) { target = (Q)(object)(double)Value; return true; }
            if (typeof(Q).IsAssignableFrom(typeof(GH_Number))) { target = (Q)(object)new GH_Number(Value); return true; }
            if (typeof(Q) == typeof(bool)) { target = (Q)(object)(Value != 0); return true; }
            if (typeof(Q) == typeof(GH_Boolean)) { target = (Q)(object)new GH_Boolean(Value != 0); return true; }
            if (typeof(Q) == typeof(string)) { target = (Q)(object)ToString(); return true; }
            if (typeof(Q) == typeof(GH_String)) { target = (Q)(object)new GH_String(ToString()); return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public GH_Boolean(GH_Boolean other) : base(other) { }

        public override bool IsValid => true;
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A boolean (true or false)";
        public override bool Write(GH_IWriter writer) { writer.SetBoolean("bool", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetBoolean("bool"); return true; }
        public override IGH_Goo Duplicate() => new GH_Boolean(Value);
        public override string ToString() => Value ? "True" : "False";

        public override bool CastFrom(object source)
        {
            if (GH_Convert.ToBoolean(source, out var b, GH_Conversion.Both)) { Value = b; return true; }
            return false;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(double)) { target = (Q)(object)(Value ? 1.0 : 0.0); return true; }
            if (typeof(Q) == typeof(int)) { target = (Q)(object)(Value ? 1 : 0); return true; }
            if (typeof(Q) == typeof(GH_Number)) { target = (Q)(object)new GH_Number(Value ? 1 : 0); return true; }
            if (typeof(Q) == typeof(GH_Integer)) { target = (Q)(object)new GH_Integer(Value ? 1 : 0); return true; }
            if (typeof(Q) == typeof(string)) { target = (Q)(object)ToString(); return true; }
            if (typeof(Q) == typeof(GH_String)) { target = (Q)(object)new GH_String(ToString()); return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_String : GH_Goo<string>
    {
        public GH_String() { m_value = string.Empty; }
        public GH_String(string value) : base(value) { }
        public GH_String(GH_String other) : base(other) { }

        public override bool IsValid => Value != null;
        public override string TypeName => "Text";
        public override string TypeDescription => "A line of text";
        public override bool Write(GH_IWriter writer) { writer.SetString("string", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetString("string"); return true; }
        public override IGH_Goo Duplicate() => new GH_String(Value);
        public override string ToString() => Value ?? string.Empty;

        public override bool CastFrom(object source)
        {
            if (GH_Convert.ToString(source, out var s, GH_Conversion.Both)) { Value = s; return true; }
            return false;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(double) && GH_Convert.ToDouble(Value, out var d, GH_Conversion.Both)) { target = (Q)(object)d; return true; }
            if (typeof(Q) == typeof(GH_Number) && GH_Convert.ToDouble(Value, out var dn, GH_Conversion.Both)) { target = (Q)(object)new GH_Number(dn); return true; }
            if (typeof(Q) == typeof(int) && GH_Convert.ToInt32(Value, out var i, GH_Conversion.Both)) { target = (Q)(object)i; return true; }
            if (typeof(Q) == typeof(GH_Integer) && GH_Convert.ToInt32(Value, out var gi, GH_Conversion.Both)) { target = (Q)(object)new GH_Integer(gi); return true; }
            if (typeof(Q) == typeof(bool) && GH_Convert.ToBoolean(Value, out var b, GH_Conversion.Both)) { target = (Q)(object)b; return true; }
            if (typeof(Q) == typeof(GH_Boolean) && GH_Convert.ToBoolean(Value, out var gb, GH_Conversion.Both)) { target = (Q)(object)new GH_Boolean(gb); return true; }
            if (typeof(Q) == typeof(Guid) && Guid.TryParse(Value, out var g)) { target = (Q)(object)g; return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Guid : GH_Goo<Guid>
    {
        public GH_Guid() { }
        public GH_Guid(Guid id) : base(id) { }
        public GH_Guid(GH_Guid other) : base(other) { }
        public override bool IsValid => true;
        public override string TypeName => "Guid";
        public override string TypeDescription => "A globally unique identifier";
        public override bool Write(GH_IWriter writer) { writer.SetGuid("guid", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetGuid("guid"); return true; }
        public override IGH_Goo Duplicate() => new GH_Guid(Value);
        public override string ToString() => Value.ToString();
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Guid g: Value = g; return true;
                case GH_Guid gg: Value = gg.Value; return true;
                case string s when Guid.TryParse(s, out var p): Value = p; return true;
                case GH_String gs when Guid.TryParse(gs.Value, out var q): Value = q; return true;
                case IGH_GeometricGoo geo when geo.IsReferencedGeometry: Value = geo.ReferenceID; return true;
                default: return false;
            }
        }
    }

    [Serializable]
    public class GH_Time : GH_Goo<DateTime>
    {
        public GH_Time() { }
        public GH_Time(DateTime time) : base(time) { }
        public GH_Time(GH_Time other) : base(other) { }
        public override bool IsValid => true;
        public override string TypeName => "Time";
        public override string TypeDescription => "A date and time";
        public override bool Write(GH_IWriter writer) { writer.SetDate("date", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetDate("date"); return true; }
        public override IGH_Goo Duplicate() => new GH_Time(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case DateTime t: Value = t; return true;
                case GH_Time gt: Value = gt.Value; return true;
                case string s when DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var p): Value = p; return true;
                case GH_String gs when DateTime.TryParse(gs.Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var q): Value = q; return true;
                default: return false;
            }
        }
    }

    [Serializable]
    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color colour) : base(colour) { }
        public GH_Colour(GH_Colour other) : base(other) { }
        public override bool IsValid => true;
        public override string TypeName => "Colour";
        public override string TypeDescription => "An RGBA colour";
        public override bool Write(GH_IWriter writer) { writer.SetDrawingColor("color", Value); return true; }
        public override bool Read(GH_IReader reader) { m_value = reader.GetDrawingColor("color"); return true; }
        public override IGH_Goo Duplicate() => new GH_Colour(Value);
        public override string ToString() => $"{Value.R},{Value.G},{Value.B}";
        public override bool CastFrom(object source)
        {
            if (GH_Convert.ToColor(source, out var c, GH_Conversion.Both)) { Value = c; return true; }
            return false;
        }
    }

    [Serializable]
    public class GH_Interval : GH_Goo<Interval>
    {
        public GH_Interval() { }
        public GH_Interval(Interval interval) : base(interval) { }
        public GH_Interval(GH_Interval other) : base(other) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Domain";
        public override string TypeDescription => "A numeric interval";
        public override bool Write(GH_IWriter writer) { writer.SetDouble("t0", Value.T0); writer.SetDouble("t1", Value.T1); return true; }
        public override bool Read(GH_IReader reader) { m_value = new Interval(reader.GetDouble("t0"), reader.GetDouble("t1")); return true; }
        public override IGH_Goo Duplicate() => new GH_Interval(Value);
        public override string ToString() => $"{Value.T0.ToString(CultureInfo.InvariantCulture)} To {Value.T1.ToString(CultureInfo.InvariantCulture)}";
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Interval i: Value = i; return true;
                case GH_Interval gi: Value = gi.Value; return true;
                default:
                    if (GH_Convert.ToDouble(source, out var d, GH_Conversion.Both)) { Value = new Interval(0, d); return true; }
                    return false;
            }
        }
    }

    [Serializable]
    public class GH_Matrix : GH_Goo<Rhino.Geometry.Matrix>
    {
        public GH_Matrix() { }
        public GH_Matrix(Rhino.Geometry.Matrix matrix) : base(matrix) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Matrix";
        public override string TypeDescription => "A two-dimensional matrix";
        public override IGH_Goo Duplicate() => new GH_Matrix(Value?.Duplicate());
        public override string ToString() => Value == null ? "Null matrix" : $"Matrix ({Value.RowCount}×{Value.ColumnCount})";
    }

    [Serializable]
    public class GH_Material : GH_Goo<DisplayMaterial>
    {
        public GH_Material() { m_value = new DisplayMaterial(); }
        public GH_Material(DisplayMaterial material) : base(material) { }
        public GH_Material(Color colour) : base(new DisplayMaterial(colour)) { }
        public GH_Material(GH_Material other) : base(other) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Shader";
        public override string TypeDescription => "A display material";
        public override IGH_Goo Duplicate() => new GH_Material(Value == null ? null : new DisplayMaterial(Value));
        public override string ToString() => Value == null ? "Null shader" : $"Shader (Diffuse: {Value.Diffuse.Name})";
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case DisplayMaterial m: Value = m; return true;
                case GH_Material gm: Value = gm.Value; return true;
                default:
                    if (GH_Convert.ToColor(source, out var c, GH_Conversion.Both)) { Value = new DisplayMaterial(c); return true; }
                    return false;
            }
        }
    }

    [Serializable]
    public class GH_MeshFace : GH_Goo<MeshFace>
    {
        public GH_MeshFace() { }
        public GH_MeshFace(MeshFace face) : base(face) { }
        public override bool IsValid => Value.IsValid();
        public override string TypeName => "Mesh Face";
        public override string TypeDescription => "A triangular or quadrangular mesh face";
        public override IGH_Goo Duplicate() => new GH_MeshFace(Value);
        public override string ToString() => Value.ToString();
    }

    [Serializable]
    public class GH_Transform : GH_Goo<Transform>
    {
        public GH_Transform() { m_value = Rhino.Geometry.Transform.Identity; }
        public GH_Transform(Transform transform) : base(transform) { }
        public GH_Transform(GH_Transform other) : base(other) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Transform";
        public override string TypeDescription => "A transformation matrix";
        public override bool Write(GH_IWriter writer) { writer.SetDoubleArray("xform", Value.ToDoubleArray(true)); return true; }
        public override bool Read(GH_IReader reader) { var a = reader.GetDoubleArray("xform"); var x = new Transform(); for (int i = 0; i < 16; i++) x[i / 4, i % 4] = a[i]; m_value = x; return true; }
        public override IGH_Goo Duplicate() => new GH_Transform(Value);
        public override string ToString() => Value.IsIdentity ? "Identity Transform" : "Transform";
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Transform t: Value = t; return true;
                case GH_Transform gt: Value = gt.Value; return true;
                default: return false;
            }
        }
    }
}
