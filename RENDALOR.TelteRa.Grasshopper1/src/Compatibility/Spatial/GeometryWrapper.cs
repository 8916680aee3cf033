/*
 * Casts many Grasshopper and RhinoCommon inputs into one GeometryBase value. Real geometry and its
 * goo are stored directly. Points become Point objects, while planes and vectors become a flat
 * square Brep. Strings are parsed as coordinates. Anything else goes to the base Wrapper cast.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
    public class GeometryWrapper : Wrapper<GeometryBase>
    {
        public GeometryWrapper() : base("Geometry", "Geometric object.") { }

        public override bool CastFrom(object source)
        {
            switch (source)
            {
                case GeometryWrapper wrapper:
                    return FromGeometry(wrapper.Value);
                case GeometryBase geometry:
                    return FromGeometry(geometry);
                
                case Point3d point:
                    return FromPoint(point);
                case Plane plane:
                    return FromPlane(plane);
                // A vector is treated as the normal of a plane through the world origin, so it
                // yields the same square patch as a plane input.
                case Vector3d vector:
                    return FromPlane(new Plane(Point3d.Origin, vector));

                case GH_Surface gSurface:
                    return FromGeometry(gSurface.Value);
                case GH_Brep gBrep:
                    return FromGeometry(gBrep.Value);
                case GH_Mesh gMesh:
                    return FromGeometry(gMesh.Value);
                case GH_Curve gCurve:
                    return FromCurve(gCurve.Value);
                case GH_Plane plane:
                    return FromPlane(plane.Value);
                case GH_Point point:
                    return FromPoint(point.Value);
                case GH_Vector vector:
                    return FromPlane(new Plane(Point3d.Origin, vector.Value));
                
                case GH_String gString:
                    return FromString(gString.Value);
                case string @string:
                    return FromString(@string);

                default:
                    // Types not listed here, including non-geometry goo, are left to the base
                    // Wrapper's rules.
                    return base.CastFrom(source);
            }
        }

        private bool FromGeometry(GeometryBase geometry)
        {
            Value = geometry;
            return true;
        }

        private bool FromCurve(Curve curve)
        {
            Value = curve;
            return true;
        }

        private bool FromPoint(Point3d point)
        {
            Value = new Point(point);
            return true;
        }

        /// <summary>
        /// The 100 by 100 rectangle starts at the plane origin and extends along the plane's X and
        /// Y axes. Its four edge segments are used to build an edge surface, and Flip reverses that
        /// surface's orientation before it is stored.
        /// </summary>
        private bool FromPlane(Plane plane)
        {
            var rect = new Rectangle3d(plane, 100, 100);
            var brep = Brep.CreateEdgeSurface(rect.ToNurbsCurve().DuplicateSegments());

            brep.Flip();

            Value = brep;

            return true;
        }

        private bool FromString(string @string)
        {
            // On a successful parse, the first three numbers are used as X, Y and Z. A failed
            // parse returns false and keeps the previous Value.
            if (!PointWrapper.TryParse(@string, false, out double[] doubles))
                return false;

            Value = new Point(new Point3d(doubles[0], doubles[1], doubles[2]));

            return true;
        }
    }
}
