// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: geometry objects, points and point clouds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Rhino.Geometry
{
    [Serializable]
    public abstract class GeometryBase : CommonObject
    {
        public virtual ObjectType ObjectType => ObjectType.None;
        public ComponentIndex ComponentIndex => ComponentIndex.Unset;

        public abstract bool Transform(Transform xform);
        public abstract BoundingBox GetBoundingBox(bool accurate);
        public BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(GetBoundingBox(true).GetCorners() ?? new Point3d[0], xform);
        public BoundingBox GetBoundingBox(Plane plane)
        {
            var xform = Geometry.Transform.ChangeBasis(Plane.WorldXY, plane);
            return GetBoundingBox(xform);
        }
        public abstract GeometryBase Duplicate();
        public virtual bool MakeDeformable() => true;

        public bool Translate(Vector3d translationVector) => Transform(Geometry.Transform.Translation(translationVector));
        public bool Translate(double x, double y, double z) => Translate(new Vector3d(x, y, z));
        public bool Rotate(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter) => Transform(Geometry.Transform.Rotation(angleRadians, rotationAxis, rotationCenter));
        public bool Scale(double scaleFactor) => Transform(Geometry.Transform.Scale(Point3d.Origin, scaleFactor));
    }

    [Serializable]
    public struct ComponentIndex
    {
        public ComponentIndex(ComponentIndexType type, int index) { ComponentIndexType = type; Index = index; }
        public ComponentIndexType ComponentIndexType { get; }
        public int Index { get; }
        public static ComponentIndex Unset => new ComponentIndex(ComponentIndexType.InvalidType, -1);
    }

    public enum ComponentIndexType
    {
        InvalidType = 0,
        BrepVertex = 1,
        BrepEdge = 2,
        BrepFace = 3,
        BrepTrim = 4,
        BrepLoop = 5,
        MeshVertex = 11,
        MeshTopologyVertex = 12,
        MeshTopologyEdge = 13,
        MeshFace = 14,
        PolycurveSegment = 31,
        PointCloudPoint = 41
    }

    [Serializable]
    public class Point : GeometryBase
    {
        public Point(Point3d location) { Location = location; }

        public Point3d Location { get; set; }
        public override ObjectType ObjectType => ObjectType.Point;
        public override bool IsValid => Location.IsValid;
        public override bool Transform(Transform xform) { Location = xform * Location; return true; }
        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Location, Location);
        public override GeometryBase Duplicate() => new Point(Location);
    }

    [Serializable]
    public class PointCloudItem
    {
        internal PointCloudItem(Point3d location, Vector3d normal, System.Drawing.Color color) { Location = location; Normal = normal; Color = color; }

        public Point3d Location { get; set; }
        public Vector3d Normal { get; set; }
        public System.Drawing.Color Color { get; set; }
        public double X => Location.X;
        public double Y => Location.Y;
        public double Z => Location.Z;
    }

    [Serializable]
    public class PointCloud : GeometryBase, IEnumerable<PointCloudItem>
    {
        readonly List<PointCloudItem> _items = new List<PointCloudItem>();

        public PointCloud() { }
        public PointCloud(IEnumerable<Point3d> points) { AddRange(points); }
        public PointCloud(PointCloud other) { foreach (var item in other._items) _items.Add(new PointCloudItem(item.Location, item.Normal, item.Color)); }

        public override ObjectType ObjectType => ObjectType.PointSet;
        public int Count => _items.Count;
        public PointCloudItem this[int index] => _items[index];
        public bool ContainsNormals => _items.Any(i => !i.Normal.IsZero);
        public bool ContainsColors => _items.Any(i => !i.Color.IsEmpty);

        public void Add(Point3d point) => _items.Add(new PointCloudItem(point, Vector3d.Zero, System.Drawing.Color.Empty));
        public void Add(Point3d point, Vector3d normal) => _items.Add(new PointCloudItem(point, normal, System.Drawing.Color.Empty));
        public void Add(Point3d point, System.Drawing.Color color) => _items.Add(new PointCloudItem(point, Vector3d.Zero, color));
        public void Add(Point3d point, Vector3d normal, System.Drawing.Color color) => _items.Add(new PointCloudItem(point, normal, color));
        public void AddRange(IEnumerable<Point3d> points) { foreach (var p in points) Add(p); }
        public void AddRange(IEnumerable<Point3d> points, IEnumerable<Vector3d> normals) { foreach (var pair in points.Zip(normals, (p, n) => (p, n))) Add(pair.p, pair.n); }
        public void AddRange(IEnumerable<Point3d> points, IEnumerable<System.Drawing.Color> colors) { foreach (var pair in points.Zip(colors, (p, c) => (p, c))) Add(pair.p, pair.c); }
        public void Clear() => _items.Clear();
        public Point3d[] GetPoints() => _items.Select(i => i.Location).ToArray();
        public Point3d PointAt(int index) => _items[index].Location;
        public int ClosestPoint(Point3d testPoint) => Rhino.Collections.Point3dList.ClosestIndexInList(GetPoints(), testPoint);

        public override bool Transform(Transform xform)
        {
            foreach (var item in _items)
            {
                item.Location = xform * item.Location;
                var n = item.Normal;
                n.Transform(xform);
                item.Normal = n;
            }
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(GetPoints());
        public override GeometryBase Duplicate() => new PointCloud(this);
        public IEnumerator<PointCloudItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
