using System;
using System.Collections.Generic;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Spatial;

namespace RENDALOR.Linguistics.Import.GCode
{
    public partial class GCodeVisitor
    {
        /// <summary>Position of the last motion target, in the motion space.</summary>
        private Vector3D _lastPosition;

        /// <summary>
        /// A visitor that places its targets on the reference, in the motion space given by the
        /// orientation (the reference itself when null).
        /// </summary>
        public GCodeVisitor(Reference reference, MatrixFrame orientation)
        {
            Reference = reference;
            Orientation = orientation;

            TargetState = new Dictionary<string, double>
            {
                { "X", 0 }, { "Y", 0 }, { "Z", 0 },
                { "U", 0 }, { "V", 0 }, { "W", 0 },
                { "A", 0 }, { "B", 0 }, { "C", 0 },
            };
            ArcCenterState = new Dictionary<string, double> { { "I", 0 }, { "J", 0 }, { "K", 0 }, { "R", 0 } };
            Arguments = new Dictionary<string, double>();

            // No G or M code is active before the first word; arc centres are incremental, as
            // most controllers read I, J and K by default.
            G = -1;
            M = -1;
            IsArcCenterRelative = true;
            SetGlobalScaleFactor(1);
        }

        /// <summary>Orientation of the motion space in the reference.</summary>
        protected MatrixFrame Orientation { get; }

        /// <summary>
        /// Builds the target of the current motion from the axis states: a frame at X, Y, Z; an arc
        /// (G2, G3) also passes through the middle of its arc in the XY plane.
        /// </summary>
        protected virtual Target CreateTarget(string alias)
        {
            var end = new Vector3D(TargetState["X"], TargetState["Y"], TargetState["Z"]);
            var start = _lastPosition;
            _lastPosition = end;

            MatrixFrame through = null;
            if ((IsArcCW || IsArcCCW) && TryGetArcMiddle(start, end, IsArcCW, out Vector3D middle))
                through = ToFrame(middle);

            return new Target(through, ToFrame(end), Reference, alias);
        }

        private MatrixFrame ToFrame(Vector3D position)
        {
            var frame = new MatrixFrame(position, new RotationMatrix());
            return Orientation == null ? frame : Orientation * frame;
        }

        private bool TryGetArcMiddle(Vector3D start, Vector3D end, bool clockwise, out Vector3D middle)
        {
            middle = default;
            double cx, cy;

            if (IsArcRadiusDefined)
            {
                // The centre lies on the bisector of the chord; a positive radius gives the arc of at
                // most half a turn, a negative one the longer arc.
                double radius = ArcCenterState["R"];
                double dx = end.X - start.X, dy = end.Y - start.Y;
                double chord = Math.Sqrt(dx * dx + dy * dy);
                if (chord <= 0 || Math.Abs(radius) < chord / 2)
                    return false;

                double h = Math.Sqrt(radius * radius - chord * chord / 4);
                double side = (clockwise ? -1 : 1) * Math.Sign(radius);
                cx = (start.X + end.X) / 2 - side * h * dy / chord;
                cy = (start.Y + end.Y) / 2 + side * h * dx / chord;
            }
            else
            {
                cx = ArcCenterState["I"] + (IsArcCenterRelative ? start.X : 0);
                cy = ArcCenterState["J"] + (IsArcCenterRelative ? start.Y : 0);
            }

            double r = Math.Sqrt((start.X - cx) * (start.X - cx) + (start.Y - cy) * (start.Y - cy));
            if (r <= 0)
                return false;

            double a0 = Math.Atan2(start.Y - cy, start.X - cx);
            double a1 = Math.Atan2(end.Y - cy, end.X - cx);
            // The sweep runs in the direction of the arc, in (0, 2π]; equal ends make a full circle.
            double sweep = clockwise ? a0 - a1 : a1 - a0;
            while (sweep <= 0)
                sweep += 2 * Math.PI;

            double am = a0 + (clockwise ? -sweep : sweep) / 2;
            middle = new Vector3D(cx + r * Math.Cos(am), cy + r * Math.Sin(am), (start.Z + end.Z) / 2);
            return true;
        }
    }
}
