// Stand-in for Grasshopper (the host program), not the real one: goo around Rhino geometry, with the casts between them.
using System;
using System.Globalization;
using GH_IO.Serialization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    [Serializable]
    public class GH_Point : GH_GeometricGoo<Point3d>, IGH_BakeAwareData, IGH_PreviewData
    {
        public GH_Point() { m_value = Point3d.Origin; }
        public GH_Point(Point3d point) : base(point) { }
        public GH_Point(GH_Point other) : base(other) { }
        public GH_Point(Guid id) { ReferenceID = id; LoadGeometry(); }

        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            if (ReferenceID == Guid.Empty || doc == null) return false;
            if (!(doc.Objects.Find(ReferenceID)?.Geometry is Point point)) return false;
            m_value = point.Location;
            return true;
        }

        public override bool IsValid => Value.IsValid;
        public override bool Write(GH_IWriter writer) { writer.SetDoubleArray("point", new[] { Value.X, Value.Y, Value.Z }); return true; }
        public override bool Read(GH_IReader reader) { var a = reader.GetDoubleArray("point"); m_value = new Point3d(a[0], a[1], a[2]); return true; }
        public override string TypeName => "Point";
        public override string TypeDescription => "A 3D point";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{{0}, {1}, {2}}}", Value.X, Value.Y, Value.Z);
        public override BoundingBox Boundingbox => new BoundingBox(Value, Value);
        public virtual BoundingBox ClippingBox => Boundingbox;
        public override BoundingBox GetBoundingBox(Transform xform) { var p = xform * Value; return new BoundingBox(p, p); }
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Point(xform * Value);
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => new GH_Point(xmorph.MorphPoint(Value));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Point(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Point3d p: Value = p; return true;
                case Point3f pf: Value = pf; return true;
                case GH_Point gp: Value = gp.Value; return true;
                case Vector3d v: Value = new Point3d(v); return true;
                case GH_Vector gv: Value = new Point3d(gv.Value); return true;
                case Plane pl: Value = pl.Origin; return true;
                case GH_Plane gpl: Value = gpl.Value.Origin; return true;
                case Point pt: Value = pt.Location; return true;
                case string s: return TryParse(s);
                case GH_String gs: return TryParse(gs.Value);
                default: return false;
            }
        }

        bool TryParse(string text)
        {
            var parts = text.Trim('{', '}', '(', ')', ' ').Split(',');
            if (parts.Length != 3) return false;
            if (!double.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var x) || !double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out var y) || !double.TryParse(parts[2], NumberStyles.Any, CultureInfo.InvariantCulture, out var z)) return false;
            Value = new Point3d(x, y, z);
            return true;
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Vector3d)) { target = (Q)(object)new Vector3d(Value); return true; }
            if (typeof(Q) == typeof(GH_Vector)) { target = (Q)(object)new GH_Vector(new Vector3d(Value)); return true; }
            if (typeof(Q) == typeof(Plane)) { target = (Q)(object)new Plane(Value, Vector3d.XAxis, Vector3d.YAxis); return true; }
            if (typeof(Q) == typeof(GH_Plane)) { target = (Q)(object)new GH_Plane(new Plane(Value, Vector3d.XAxis, Vector3d.YAxis)); return true; }
            if (typeof(Q) == typeof(Point)) { target = (Q)(object)new Point(Value); return true; }
            return base.CastTo(ref target);
        }

        public virtual bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid objGuid) { objGuid = doc.Objects.AddPoint(Value, att); return true; }
        public virtual void DrawViewportWires(GH_PreviewWireArgs args) { }
        public virtual void DrawViewportMeshes(GH_PreviewMeshArgs args) { }
    }

    [Serializable]
    public class GH_Vector : GH_GeometricGoo<Vector3d>
    {
        public GH_Vector() { m_value = Vector3d.Zero; }
        public GH_Vector(Vector3d vector) : base(vector) { }
        public GH_Vector(GH_Vector other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override bool Write(GH_IWriter writer) { writer.SetDoubleArray("vector", new[] { Value.X, Value.Y, Value.Z }); return true; }
        public override bool Read(GH_IReader reader) { var a = reader.GetDoubleArray("vector"); m_value = new Vector3d(a[0], a[1], a[2]); return true; }
        public override string TypeName => "Vector";
        public override string TypeDescription => "A 3D vector";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{{0}, {1}, {2}}}", Value.X, Value.Y, Value.Z);
        public override BoundingBox Boundingbox => new BoundingBox(Point3d.Origin, new Point3d(Value));
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(new[] { Point3d.Origin, new Point3d(Value) }, xform);
        public override IGH_GeometricGoo Transform(Transform xform) { var v = Value; v.Transform(xform); return new GH_Vector(v); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Vector(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Vector3d v: Value = v; return true;
                case Vector3f vf: Value = vf; return true;
                case GH_Vector gv: Value = gv.Value; return true;
                case Point3d p: Value = new Vector3d(p); return true;
                case GH_Point gp: Value = new Vector3d(gp.Value); return true;
                case Plane pl: Value = pl.ZAxis; return true;
                case GH_Plane gpl: Value = gpl.Value.ZAxis; return true;
                case Line l: Value = l.Direction; return true;
                case GH_Line gl: Value = gl.Value.Direction; return true;
                default: return false;
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Point3d)) { target = (Q)(object)new Point3d(Value); return true; }
            if (typeof(Q) == typeof(GH_Point)) { target = (Q)(object)new GH_Point(new Point3d(Value)); return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Plane : GH_GeometricGoo<Plane>
    {
        public GH_Plane() { m_value = Plane.WorldXY; }
        public GH_Plane(Plane plane) : base(plane) { }
        public GH_Plane(GH_Plane other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override bool Write(GH_IWriter writer) { var p = Value; writer.SetDoubleArray("plane", new[] { p.OriginX, p.OriginY, p.OriginZ, p.XAxis.X, p.XAxis.Y, p.XAxis.Z, p.YAxis.X, p.YAxis.Y, p.YAxis.Z }); return true; }
        public override bool Read(GH_IReader reader) { var a = reader.GetDoubleArray("plane"); m_value = new Plane(new Point3d(a[0], a[1], a[2]), new Vector3d(a[3], a[4], a[5]), new Vector3d(a[6], a[7], a[8])); return true; }
        public override string TypeName => "Plane";
        public override string TypeDescription => "A 3D plane";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "O({0}) Z({1})", Value.Origin, Value.ZAxis);
        public override BoundingBox Boundingbox => new BoundingBox(Value.Origin, Value.Origin);
        public override BoundingBox GetBoundingBox(Transform xform) { var p = xform * Value.Origin; return new BoundingBox(p, p); }
        public override IGH_GeometricGoo Transform(Transform xform) { var p = Value; p.Transform(xform); return new GH_Plane(p); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Plane(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Plane p: Value = p; return true;
                case GH_Plane gp: Value = gp.Value; return true;
                case Point3d pt: Value = new Plane(pt, Vector3d.XAxis, Vector3d.YAxis); return true;
                case GH_Point gpt: Value = new Plane(gpt.Value, Vector3d.XAxis, Vector3d.YAxis); return true;
                case Vector3d v: Value = new Plane(Point3d.Origin, v); return true;
                case GH_Vector gv: Value = new Plane(Point3d.Origin, gv.Value); return true;
                case Circle c: Value = c.Plane; return true;
                case GH_Circle gc: Value = gc.Value.Plane; return true;
                case Arc a: Value = a.Plane; return true;
                case GH_Arc ga: Value = ga.Value.Plane; return true;
                case Rectangle3d r: Value = r.Plane; return true;
                case Box b: Value = b.Plane; return true;
                default: return false;
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(Point3d)) { target = (Q)(object)Value.Origin; return true; }
            if (typeof(Q) == typeof(GH_Point)) { target = (Q)(object)new GH_Point(Value.Origin); return true; }
            if (typeof(Q) == typeof(Vector3d)) { target = (Q)(object)Value.ZAxis; return true; }
            if (typeof(Q) == typeof(GH_Vector)) { target = (Q)(object)new GH_Vector(Value.ZAxis); return true; }
            if (typeof(Q) == typeof(Transform)) { target = (Q)(object)Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, Value); return true; }
            if (typeof(Q) == typeof(GH_Transform)) { target = (Q)(object)new GH_Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, Value)); return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Line : GH_GeometricGoo<Line>
    {
        public GH_Line() { }
        public GH_Line(Line line) : base(line) { }
        public GH_Line(GH_Line other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override bool Write(GH_IWriter writer) { writer.SetDoubleArray("line", new[] { Value.FromX, Value.FromY, Value.FromZ, Value.ToX, Value.ToY, Value.ToZ }); return true; }
        public override bool Read(GH_IReader reader) { var a = reader.GetDoubleArray("line"); m_value = new Line(a[0], a[1], a[2], a[3], a[4], a[5]); return true; }
        public override string TypeName => "Line";
        public override string TypeDescription => "A line segment";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Line (L:{0})", Value.Length);
        public override BoundingBox Boundingbox => Value.BoundingBox;
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(new[] { Value.From, Value.To }, xform);
        public override IGH_GeometricGoo Transform(Transform xform) { var l = Value; l.Transform(xform); return new GH_Line(l); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => new GH_Line(new Line(xmorph.MorphPoint(Value.From), xmorph.MorphPoint(Value.To)));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Line(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Line l: Value = l; return true;
                case GH_Line gl: Value = gl.Value; return true;
                case LineCurve lc: Value = lc.Line; return true;
                case Curve c when c.IsLinear(): Value = new Line(c.PointAtStart, c.PointAtEnd); return true;
                case GH_Curve gc when gc.Value != null && gc.Value.IsLinear(): Value = new Line(gc.Value.PointAtStart, gc.Value.PointAtEnd); return true;
                default: return false;
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(GH_Curve)) { target = (Q)(object)new GH_Curve(new LineCurve(Value)); return true; }
            if (typeof(Q).IsAssignableFrom(typeof(LineCurve))) { target = (Q)(object)new LineCurve(Value); return true; }
            if (typeof(Q) == typeof(GH_Vector)) { target = (Q)(object)new GH_Vector(Value.Direction); return true; }
            if (typeof(Q) == typeof(Vector3d)) { target = (Q)(object)Value.Direction; return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Circle : GH_GeometricGoo<Circle>
    {
        public GH_Circle() { }
        public GH_Circle(Circle circle) : base(circle) { }
        public GH_Circle(GH_Circle other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Circle";
        public override string TypeDescription => "A circle";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Circle (R:{0})", Value.Radius);
        public override BoundingBox Boundingbox => Value.BoundingBox;
        public override BoundingBox GetBoundingBox(Transform xform) { var c = Value; c.Transform(xform); return c.BoundingBox; }
        public override IGH_GeometricGoo Transform(Transform xform) { var c = Value; c.Transform(xform); return new GH_Circle(c); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Circle(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Circle c: Value = c; return true;
                case GH_Circle gc: Value = gc.Value; return true;
                case ArcCurve ac when ac.IsCompleteCircle: Value = new Circle(ac.Arc.Plane, ac.Radius); return true;
                case Curve curve when curve.TryGetCircle(out var cc): Value = cc; return true;
                case GH_Curve gcurve when gcurve.Value != null && gcurve.Value.TryGetCircle(out var gcc): Value = gcc; return true;
                default: return false;
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(GH_Curve)) { target = (Q)(object)new GH_Curve(new ArcCurve(Value)); return true; }
            if (typeof(Q).IsAssignableFrom(typeof(ArcCurve))) { target = (Q)(object)new ArcCurve(Value); return true; }
            if (typeof(Q) == typeof(GH_Plane)) { target = (Q)(object)new GH_Plane(Value.Plane); return true; }
            if (typeof(Q) == typeof(Plane)) { target = (Q)(object)Value.Plane; return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Arc : GH_GeometricGoo<Arc>
    {
        public GH_Arc() { }
        public GH_Arc(Arc arc) : base(arc) { }
        public GH_Arc(GH_Arc other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Arc";
        public override string TypeDescription => "A circular arc";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Arc (R:{0} A:{1})", Value.Radius, Value.Angle);
        public override BoundingBox Boundingbox => Value.BoundingBox();
        public override BoundingBox GetBoundingBox(Transform xform) { var a = Value; a.Transform(xform); return a.BoundingBox(); }
        public override IGH_GeometricGoo Transform(Transform xform) { var a = Value; a.Transform(xform); return new GH_Arc(a); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Arc(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Arc a: Value = a; return true;
                case GH_Arc ga: Value = ga.Value; return true;
                case Circle c: Value = new Arc(c, 2 * Math.PI); return true;
                case ArcCurve ac: Value = ac.Arc; return true;
                case Curve curve when curve.TryGetArc(out var ca): Value = ca; return true;
                case GH_Curve gcurve when gcurve.Value != null && gcurve.Value.TryGetArc(out var gca): Value = gca; return true;
                default: return false;
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(GH_Curve)) { target = (Q)(object)new GH_Curve(new ArcCurve(Value)); return true; }
            if (typeof(Q).IsAssignableFrom(typeof(ArcCurve))) { target = (Q)(object)new ArcCurve(Value); return true; }
            return base.CastTo(ref target);
        }
    }

    /// <summary>Goo holding a Rhino geometry object, or the id of a document object that holds it.</summary>
    [Serializable]
    public abstract class GH_RhinoGeometryGoo<T> : GH_GeometricGoo<T> where T : GeometryBase
    {
        protected GH_RhinoGeometryGoo() { }
        protected GH_RhinoGeometryGoo(T geometry) : base(geometry) { }
        protected GH_RhinoGeometryGoo(Guid id) { ReferenceID = id; LoadGeometry(); }
        protected GH_RhinoGeometryGoo(GH_RhinoGeometryGoo<T> other) : base(other) { if (other?.Value != null) m_value = (T)other.Value.Duplicate(); }

        public override bool IsValid => Value != null && Value.IsValid;
        public override BoundingBox Boundingbox => Value?.GetBoundingBox(true) ?? BoundingBox.Empty;
        public override BoundingBox GetBoundingBox(Transform xform) => Value?.GetBoundingBox(xform) ?? BoundingBox.Empty;

        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            if (Value != null) return true;
            if (ReferenceID == Guid.Empty || doc == null) return false;
            m_value = doc.Objects.Find(ReferenceID)?.Geometry?.Duplicate() as T;
            return m_value != null;
        }

        protected T TransformedCopy(Transform xform)
        {
            var copy = (T)Value?.Duplicate();
            copy?.Transform(xform);
            return copy;
        }

        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();

        /// <summary>Only a reference to a document object is written: the host's geometry format is not available here.</summary>
        public override bool Write(GH_IWriter writer)
        {
            if (IsReferencedGeometry) writer.SetGuid("RefID", ReferenceID);
            return true;
        }

        public override bool Read(GH_IReader reader)
        {
            var id = Guid.Empty;
            if (reader.TryGetGuid("RefID", ref id)) { ReferenceID = id; m_value = null; LoadGeometry(); }
            return true;
        }

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case T t: Value = t; return true;
                case GH_RhinoGeometryGoo<T> g: Value = g.Value; ReferenceID = g.ReferenceID; return true;
                case Guid id: ReferenceID = id; m_value = null; return LoadGeometry();
                case GH_Guid gid: ReferenceID = gid.Value; m_value = null; return LoadGeometry();
                case Rhino.DocObjects.RhinoObject o when o.Geometry is T og: Value = (T)og.Duplicate(); ReferenceID = o.Id; return true;
                case Rhino.DocObjects.ObjRef r when r.Geometry() is T rg: Value = (T)rg.Duplicate(); ReferenceID = r.ObjectId; return true;
                default: return false;
            }
        }

        public virtual bool BakeGeometry(Rhino.RhinoDoc doc, Rhino.DocObjects.ObjectAttributes att, out Guid objGuid)
        {
            objGuid = Value == null ? Guid.Empty : doc.Objects.Add(Value, att);
            return objGuid != Guid.Empty;
        }
    }

    [Serializable]
    public class GH_Curve : GH_RhinoGeometryGoo<Curve>, IGH_BakeAwareData
    {
        public GH_Curve() { }
        public GH_Curve(Curve curve) : base(curve) { }
        public GH_Curve(Guid id) : base(id) { }
        public GH_Curve(GH_Curve other) : base(other) { }

        public override string TypeName => "Curve";
        public override string TypeDescription => "A curve";
        public override string ToString() => Value == null ? "Null Curve" : Value is LineCurve ? "Line-like Curve" : Value.IsClosed ? "Closed Curve" : "Curve";
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Curve(TransformedCopy(xform));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Curve(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Line l: Value = new LineCurve(l); return true;
                case GH_Line gl: Value = new LineCurve(gl.Value); return true;
                case Arc a: Value = new ArcCurve(a); return true;
                case GH_Arc ga: Value = new ArcCurve(ga.Value); return true;
                case Circle c: Value = new ArcCurve(c); return true;
                case GH_Circle gc: Value = new ArcCurve(gc.Value); return true;
                case Polyline p: Value = new PolylineCurve(p); return true;
                case Rectangle3d r: Value = r.ToNurbsCurve(); return true;
                default: return base.CastFrom(source);
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (Value != null)
            {
                if (typeof(Q) == typeof(Line) && Value.IsLinear()) { target = (Q)(object)new Line(Value.PointAtStart, Value.PointAtEnd); return true; }
                if (typeof(Q) == typeof(GH_Line) && Value.IsLinear()) { target = (Q)(object)new GH_Line(new Line(Value.PointAtStart, Value.PointAtEnd)); return true; }
                if (typeof(Q) == typeof(Arc) && Value.TryGetArc(out var a)) { target = (Q)(object)a; return true; }
                if (typeof(Q) == typeof(GH_Arc) && Value.TryGetArc(out var ga)) { target = (Q)(object)new GH_Arc(ga); return true; }
                if (typeof(Q) == typeof(Circle) && Value.TryGetCircle(out var c)) { target = (Q)(object)c; return true; }
                if (typeof(Q) == typeof(GH_Circle) && Value.TryGetCircle(out var gc)) { target = (Q)(object)new GH_Circle(gc); return true; }
            }
            if (typeof(Q) == typeof(Guid) && IsReferencedGeometry) { target = (Q)(object)ReferenceID; return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Mesh : GH_RhinoGeometryGoo<Mesh>, IGH_BakeAwareData
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh mesh) : base(mesh) { }
        public GH_Mesh(Guid id) : base(id) { }
        public GH_Mesh(GH_Mesh other) : base(other) { }

        public override string TypeName => "Mesh";
        public override string TypeDescription => "A polygon mesh";
        public override string ToString() => Value == null ? "Null Mesh" : $"Mesh (V:{Value.Vertices.Count} F:{Value.Faces.Count})";
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Mesh(TransformedCopy(xform));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Mesh(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Brep b: Value = Mesh.CreateFromBrep(b)?[0]; return Value != null;
                case GH_Brep gb when gb.Value != null: Value = Mesh.CreateFromBrep(gb.Value)?[0]; return Value != null;
                case Box box: Value = Mesh.CreateFromBox(box, 1, 1, 1); return true;
                case GH_Box gbox: Value = Mesh.CreateFromBox(gbox.Value, 1, 1, 1); return true;
                default: return base.CastFrom(source);
            }
        }
    }

    [Serializable]
    public class GH_Brep : GH_RhinoGeometryGoo<Brep>, IGH_BakeAwareData
    {
        public GH_Brep() { }
        public GH_Brep(Brep brep) : base(brep) { }
        public GH_Brep(Guid id) : base(id) { }
        public GH_Brep(GH_Brep other) : base(other) { }

        public override string TypeName => "Brep";
        public override string TypeDescription => "A boundary representation";
        public override string ToString() => Value == null ? "Null Brep" : Value.IsSolid ? "Closed Brep" : "Open Brep";
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Brep(TransformedCopy(xform));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Brep(this);

        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            if (Value != null) return true;
            var geometry = ReferenceID == Guid.Empty ? null : doc?.Objects.Find(ReferenceID)?.Geometry;
            m_value = geometry == null ? null : Brep.TryConvertBrep(geometry);
            return m_value != null;
        }

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Surface s: Value = Brep.CreateFromSurface((Surface)s.Duplicate()); return true;
                case GH_Surface gs when gs.Value != null: Value = gs.Value.DuplicateBrep(); return true;
                case Box box: Value = box.ToBrep(); return true;
                case GH_Box gbox: Value = gbox.Value.ToBrep(); return true;
                default: return base.CastFrom(source);
            }
        }

        public override bool CastTo<Q>(ref Q target)
        {
            if (typeof(Q) == typeof(GH_Surface) && Value != null && Value.IsSurface) { target = (Q)(object)new GH_Surface(Value.DuplicateBrep()); return true; }
            if (typeof(Q) == typeof(GH_Mesh) && Value != null) { target = (Q)(object)new GH_Mesh(Mesh.CreateFromBrep(Value)[0]); return true; }
            return base.CastTo(ref target);
        }
    }

    [Serializable]
    public class GH_Surface : GH_RhinoGeometryGoo<Brep>, IGH_BakeAwareData
    {
        public GH_Surface() { }
        public GH_Surface(Brep brep) : base(brep) { }
        public GH_Surface(Surface surface) : base(surface == null ? null : Brep.CreateFromSurface(surface)) { }
        public GH_Surface(Guid id) : base(id) { }
        public GH_Surface(GH_Surface other) : base(other) { }

        public Surface Face => Value?.Faces.Count > 0 ? Value.Faces[0] : null;
        public override bool IsValid => Value != null && Value.IsSurface;
        public override string TypeName => "Surface";
        public override string TypeDescription => "A surface";
        public override string ToString() => Value == null ? "Null Surface" : "Surface";
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Surface(TransformedCopy(xform));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Surface(this);

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Surface s: Value = Brep.CreateFromSurface((Surface)s.Duplicate()); return true;
                case Brep b when b.IsSurface: Value = b.DuplicateBrep(); return true;
                case GH_Brep gb when gb.Value != null && gb.Value.IsSurface: Value = gb.Value.DuplicateBrep(); return true;
                default: return base.CastFrom(source);
            }
        }
    }

    [Serializable]
    public class GH_Box : GH_GeometricGoo<Box>
    {
        public GH_Box() { }
        public GH_Box(Box box) : base(box) { }
        public GH_Box(BoundingBox box) : base(new Box(box)) { }
        public GH_Box(GH_Box other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Box";
        public override string TypeDescription => "A box";
        public override string ToString() => "Box";
        public override BoundingBox Boundingbox => Value.BoundingBox;
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(Value.GetCorners(), xform);
        public override IGH_GeometricGoo Transform(Transform xform) { var b = Value; b.Transform(xform); return new GH_Box(b); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Box(this);
        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case Box b: Value = b; return true;
                case BoundingBox bb: Value = new Box(bb); return true;
                case GH_Box gb: Value = gb.Value; return true;
                default: return false;
            }
        }
    }

    [Serializable]
    public class GH_Rectangle : GH_GeometricGoo<Rectangle3d>
    {
        public GH_Rectangle() { }
        public GH_Rectangle(Rectangle3d rectangle) : base(rectangle) { }
        public GH_Rectangle(GH_Rectangle other) : base(other) { }

        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Rectangle";
        public override string TypeDescription => "A rectangle";
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Rectangle ({0} x {1})", Value.Width, Value.Height);
        public override BoundingBox Boundingbox => Value.BoundingBox;
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(new[] { Value.Corner(0), Value.Corner(1), Value.Corner(2), Value.Corner(3) }, xform);
        public override IGH_GeometricGoo Transform(Transform xform) { var r = Value; r.Transform(xform); return new GH_Rectangle(r); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => DuplicateGeometry();
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Rectangle(this);
    }
}
