// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: list collections.
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Collections
{
    [System.Serializable]
    public class RhinoList<T> : List<T>
    {
        public RhinoList() { }
        public RhinoList(int initialCapacity) : base(initialCapacity) { }
        public RhinoList(IEnumerable<T> collection) : base(collection) { }

        public T First { get => this[0]; set => this[0] = value; }
        public T Last { get => this[Count - 1]; set => this[Count - 1] = value; }
        public RhinoList<T> Duplicate() => new RhinoList<T>(this);
    }

    [System.Serializable]
    public class Point3dList : RhinoList<Point3d>
    {
        public Point3dList() { }
        public Point3dList(int initialCapacity) : base(initialCapacity) { }
        public Point3dList(IEnumerable<Point3d> collection) : base(collection) { }
        public Point3dList(params Point3d[] initialPoints) : base(initialPoints) { }

        public BoundingBox BoundingBox => new BoundingBox(this);
        public void Add(double x, double y, double z) => Add(new Point3d(x, y, z));
        public void Transform(Transform xform)
        {
            for (int i = 0; i < Count; i++) this[i] = xform * this[i];
        }

        public int ClosestIndex(Point3d testPoint) => ClosestIndexInList(this, testPoint);
        public static int ClosestIndexInList(IList<Point3d> list, Point3d testPoint)
        {
            int best = -1;
            double distance = double.MaxValue;
            for (int i = 0; i < list.Count; i++)
            {
                var d = list[i].DistanceToSquared(testPoint);
                if (d < distance) { distance = d; best = i; }
            }
            return best;
        }
    }
}
