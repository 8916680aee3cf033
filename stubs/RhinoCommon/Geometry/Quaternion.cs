// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: a rotation quaternion.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Quaternion
    {
        public double A, B, C, D;

        public Quaternion(double a, double b, double c, double d) { A = a; B = b; C = c; D = d; }

        /// <summary>The rotation that turns the axes of plane0 onto those of plane1.</summary>
        public static Quaternion Rotation(Plane plane0, Plane plane1)
        {
            // R = [x1 y1 z1] * [x0 y0 z0]^T, then the unit quaternion of R.
            Vector3d[] from = { plane0.XAxis, plane0.YAxis, plane0.ZAxis }, to = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            var m = new double[3, 3];
            for (int k = 0; k < 3; k++)
            {
                double[] f = { from[k].X, from[k].Y, from[k].Z }, t = { to[k].X, to[k].Y, to[k].Z };
                for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) m[i, j] += t[i] * f[j];
            }
            double trace = m[0, 0] + m[1, 1] + m[2, 2];
            Quaternion q;
            if (trace > 0)
            {
                var s = Math.Sqrt(trace + 1) * 2;
                q = new Quaternion(s / 4, (m[2, 1] - m[1, 2]) / s, (m[0, 2] - m[2, 0]) / s, (m[1, 0] - m[0, 1]) / s);
            }
            else if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                var s = Math.Sqrt(1 + m[0, 0] - m[1, 1] - m[2, 2]) * 2;
                q = new Quaternion((m[2, 1] - m[1, 2]) / s, s / 4, (m[0, 1] + m[1, 0]) / s, (m[0, 2] + m[2, 0]) / s);
            }
            else if (m[1, 1] > m[2, 2])
            {
                var s = Math.Sqrt(1 + m[1, 1] - m[0, 0] - m[2, 2]) * 2;
                q = new Quaternion((m[0, 2] - m[2, 0]) / s, (m[0, 1] + m[1, 0]) / s, s / 4, (m[1, 2] + m[2, 1]) / s);
            }
            else
            {
                var s = Math.Sqrt(1 + m[2, 2] - m[0, 0] - m[1, 1]) * 2;
                q = new Quaternion((m[1, 0] - m[0, 1]) / s, (m[0, 2] + m[2, 0]) / s, (m[1, 2] + m[2, 1]) / s, s / 4);
            }
            return q;
        }

        /// <summary>The angle (radians) and unit axis of the rotation; a zero rotation gives the Z axis.</summary>
        public bool GetRotation(out double angle, out Vector3d axis)
        {
            var sin = Math.Sqrt(B * B + C * C + D * D);
            angle = 2 * Math.Atan2(sin, A);
            axis = sin > RhinoMath.ZeroTolerance ? new Vector3d(B / sin, C / sin, D / sin) : Vector3d.ZAxis;
            return true;
        }
    }
}
