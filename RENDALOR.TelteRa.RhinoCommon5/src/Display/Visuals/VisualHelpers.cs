/*
 * Static extension helpers for drawing in a Rhino display pipeline. Alert severities map to
 * colours and emphasis levels read from the current UI settings. A curve can become arrow tails
 * with polyline heads (ToArrow, then Arrow, then ArrowHead), or be cut into dashes; Dashed is
 * reused by DrawDashedLine and the dashed branch of DrawFrameAxes. ScalableSpiral builds a growing
 * spiral over an angular range, using FixBounds, Limit and CylindricalToCartesian.
 * DrawRelativeText places a label on a frame's diagonal and hands it to DrawJustified3DText.
 * Besides the constants below, the only shared state is the settings objects read through their
 * Current properties.
 */
using RENDALOR.Alerts;
using RENDALOR.Display;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.UI.Display;
using RENDALOR.UI.Runtime;
using Length = RENDALOR.Units.Length;
using RENDALOR.Units;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    public static class VisualHelpers
    {
        /// <summary>
        /// About the square root of three, the length of the vector (1,1,1); DrawRelativeText
        /// divides by it so that a step along all three unit axes together covers the requested
        /// distance.
        /// </summary>
        private const double DiagonalDistanceFactor = 1.73205;

        /// <summary>
        /// Default leader length in metres for DrawRelativeText; it is divided by the Rhino length
        /// factor before drawing.
        /// </summary>
        private static readonly Length.m DefaultTextDistance = (Length.m)0.15;
        /// <summary>
        /// Default text height in metres for DrawRelativeText, converted the same way as the
        /// distance.
        /// </summary>
        private static readonly Length.m DefaultTextSize = (Length.m)0.013;
        private static readonly Length.m TypicalFrameSize = (Length.m)0.08;



        /// <summary>
        /// The direct cast throws InvalidCastException if the visual's Mapper is not a
        /// RhinoVisualMapper.
        /// </summary>
        public static void FinalizeReferencedVisualRemoval(this IRhinoReferencedVisual referencedVisual)
            => ((RhinoVisualMapper)referencedVisual.Mapper).ReferencedVisuals.Remove(referencedVisual);

        /// <summary>
        /// Settings are read on every call, so a changed display setting applies to the next
        /// lookup; any level not listed falls back to FaintColor.
        /// </summary>
        public static Color GetColor(this AlertLevel severity)
        {
            Color color;
            var settings = UIDefaultSettings.Current.Display;
            switch (severity)
            {
                case AlertLevel.Info:
                    color = settings.InformationColor;
                    break;
                case AlertLevel.Remark:
                    color = settings.RemarkColor;
                    break;
                case AlertLevel.Warning:
                    color = settings.WarningColor;
                    break;
                case AlertLevel.Error:
                    color = settings.ErrorColor;
                    break;

                default:
                    color = settings.FaintColor;
                    break;
            }
            return color;
        }

        /// <summary>
        /// Warning and Error share Emphasized; any value not listed, including ones added to
        /// AlertLevel later, gives None.
        /// </summary>
        public static Emphasis GetEmphasis(this AlertLevel severity)
        {
            switch (severity)
            {
                case AlertLevel.Info:
                    return Emphasis.Faint;
                case AlertLevel.Remark:
                    return Emphasis.Regular;
                case AlertLevel.Warning:
                case AlertLevel.Error:
                    return Emphasis.Emphasized;

                default:
                    return Emphasis.None;
            }
        }




        /// <summary>
        /// Returns the input curve itself; every result comes through the out parameters. Each tail
        /// in tails is paired with the arrowhead(s) that Arrow adds to heads for it.
        /// </summary>
        public static Curve ToArrow(this Curve curve, Plane frame, double headSize, double gapSize, bool closeHeads, out Point3d[] locations, out double[] parameters, out List<Curve> tails, out List<Polyline> heads, int amount = 1)
        {
            heads = new List<Polyline>();
            tails = new List<Curve>();
            Curve[] split;
            int iterator;
            Curve piece;
            Curve end;
            // DivideByCount with ends included gives amount + 1 parameters and their points; for
            // amount of 1 or less these are replaced below by the curve end alone.
            parameters = curve.DivideByCount(amount, true, out locations);
            if (amount <= 1)
            {
                // A copy is arrowed because Arrow re-parameterises and trims its curve through
                // ref, which would otherwise change the caller's curve.
                end = curve.DuplicateCurve();
                locations = new[] { end.PointAtEnd };
                parameters = new[] { end.Domain.T1 };
                heads.AddRange(Arrow(ref end, frame, headSize, gapSize, closeHeads));
                tails.Add(end);
                return curve;
            }
            // When division gives no parameters, the method returns with empty tails and heads.
            if (parameters.Length < 1) return curve;
            else
            {
                // Each piece between division parameters becomes its own tail, so with amount 3 a
                // curve gets three arrows, each pointing along the curve at the end of its piece.
                split = curve.Split(parameters);
                for (iterator = 0; iterator < split.Length; iterator++)
                {
                    piece = split[iterator];
                    heads.AddRange(Arrow(ref piece, frame, headSize, gapSize, closeHeads));
                    tails.Add(piece);
                }
                return curve;
            }
        }


        /// <summary>
        /// Re-parameterises the curve by arc length, so gap and head size are lengths, trims the
        /// gap, and returns the head(s). The trimmed curve is handed back through ref and becomes
        /// the caller's tail.
        /// </summary>
        private static IEnumerable<Polyline> Arrow(ref Curve curve, Plane frame, double headSize, double gap, bool closedHeads = false, bool doubleHeads = false)
        {
            
            var heads = new List<Polyline>(); 
            double min = 0; 
            double max = 0;
            // With the domain equal to [0, length], a parameter equals the distance along the
            // curve.
            curve.Domain = new Interval(0, curve.GetLength());

            if (Math.Abs(gap) > 0)
            {
                if (doubleHeads)
                    curve.Trim(curve.Domain.T0 + gap / 2, curve.Domain.T1 - gap / 2);
                else
                {
                    min = curve.Domain.T0;
                    max = curve.Domain.T1;
                    // A positive gap trims the start and a negative one trims the end: on a curve
                    // 10 long, a gap of 0.5 keeps [0.5, 10] and -0.5 keeps [0, 9.5].
                    if (gap > 0) min += gap;
                    else max += gap;
                    curve = curve.Trim(min, max);
                }
            }
            heads.Add(curve.ArrowHead(headSize, frame, closedHeads));
            // The curve is reversed to put a second head at its start, then reversed back so the
            // returned tail keeps its original direction.
            if (doubleHeads) { curve.Reverse(); heads.Add(curve.ArrowHead(headSize, frame, closedHeads)); curve.Reverse(); }
            return heads;

        }

        /// <summary>
        /// Builds a V whose tip is the curve end. The base sits size back along the arc, and the
        /// two barbs stand size/2 to each side along the normal of the plane spanned by the tangent
        /// and the frame's Z axis. A curve 10 long with size 1 puts the base at length 9 and the
        /// barbs 0.5 either side. A head longer than the curve gives an empty polyline, and a null
        /// curve gives null.
        /// </summary>
        private static Polyline ArrowHead(this Curve curve, double size, Plane frame, bool closed = false)
        {
            if (curve == null) return null;
            var heads = new Polyline();
            double length = curve.GetLength();
            double para;
            if (size > length)
                return heads;

            // LengthParameter finds the parameter at a distance measured along the curve, so this
            // works whatever the curve's domain is.
            curve.LengthParameter(length - size, out para);
            var position = curve.PointAt(para);
            var tangent = curve.TangentAt(para);



            // Plane orthogonalises frame.ZAxis against the tangent; its Z axis, tangent cross
            // frame Z, is the sideways direction for the barbs.
            var plane = new Plane(position,tangent, frame.ZAxis);
            var right = new Point3d(position);
            var left = new Point3d(position);

            right.Transform(Transform.Translation(-plane.ZAxis * size / 2));
            left.Transform(Transform.Translation(plane.ZAxis * size / 2));


            heads.AddRange(new[] { right, curve.PointAtEnd, left });
            // Repeating the first point closes the V into a triangle.
            if(closed) heads.Add(right);
            return heads;
        }


        #region Rendering Visuals

        /// <summary>
        /// Each circle lies in a plane whose normal is the camera direction, so it shows as a true
        /// circle from the current view. Nothing is drawn for a null or empty position or colour
        /// list, or for a thickness below 1.
        /// </summary>
        public static void DrawCirclesTowardsScreen(this DisplayPipeline pipeline, List<Point3d> positions, double radius, List<Color> colors, int thickness)
        {
            if (pipeline == null || positions == null || positions.Count < 1) return;
            if (colors == null || colors.Count < 1) return;
            if (thickness < 1) return;
            var view = pipeline.Viewport.CameraDirection;
            // Colours are brought to the positions' count before indexing, so colors[iterator] is
            // used for each position.
            colors = CollectionHelpers.GetSimilarLength(positions, colors);
            for (int iterator = 0; iterator < positions.Count; iterator++)
            {
                var center = positions[iterator];

                var circle = new Circle(new Plane(center, view), radius);

                // Thickness is scaled by DPI and truncated: 1 at a scaling of 1.5 gives 1, and 2
                // gives 3.
                pipeline.DrawCircle(circle, colors[iterator], (int)(thickness * RhinoDisplaySettings.DpiScaling));
            }
        }

        /// <summary>
        /// Single-point form of DrawCirclesTowardsScreen, with the same camera-facing plane,
        /// thickness check and DPI scaling.
        /// </summary>
        public static void DrawCircleTowardsScreen(this DisplayPipeline pipeline, Point3d position, double radius, Color color, int thickness)
        {
            if (pipeline == null) return;

            if (thickness < 1) return;
            var view = pipeline.Viewport.CameraDirection;

            //Work-A-Round: draw a 360 circle towards the screen
            var circle = new Circle(new Plane(position, view), radius);

            pipeline.DrawCircle(circle, color, (int)(thickness * RhinoDisplaySettings.DpiScaling));
        }




        /// <summary>
        /// Returns the dashes it drew so that a caller can pass them back as preComputedDashes and
        /// skip re-dashing. In that case from and to are only used for the validity check. A
        /// degenerate line draws nothing and returns null. Dash and gap both equal dashLength, and
        /// thickness is DPI-scaled only when scaleThickness is set.
        /// </summary>
        public static List<Curve> DrawDashedLine(this DisplayPipeline pipeline, Point3d from, Point3d to, double dashLength, Color color, List<Curve> preComputedDashes = null, int thickness = 1, bool scaleThickness = false)
        {
            Line line = new Line(from, to);
            if (line.IsValid == false) return null;

            List<Curve> dashes = (preComputedDashes != null) ? preComputedDashes : line.ToNurbsCurve().Dashed(dashLength, dashLength);
            int currentThickness = (scaleThickness) ? (int)(RhinoDisplaySettings.DpiScaling * thickness) : thickness;

            foreach (Curve d in dashes)
                pipeline.DrawCurve(d, color, currentThickness);

            return dashes;

        }

        /// <summary>
        /// Cuts a curve into pieces of length dash separated by gap. The curve's domain is switched
        /// to arc length for the duration and then restored. A non-positive dash or gap returns a
        /// list holding the input curve itself.
        /// </summary>
        public static List<Curve> Dashed(this Curve curve, double dash, double gap, bool round = true)
        {
            if (dash > 0 && gap > 0)
            {
                Interval old = curve.Domain;
                curve.Domain = new Interval(0, curve.GetLength());
                double start = 0;
                List<Curve> dashed = new List<Curve>();
                Curve piece;
                double end;
                if (round)
                {
                    // Round mode spreads the dashes evenly. For length 10 with dash 1 and gap 1,
                    // the step is 2, quantity is 5 and the breaks are 0, 2, 4, 6, 8 and 10, so
                    // dashes start every 2 units. The break at the very end asks for a piece past
                    // the domain, and that piece is kept only if Trim returns a valid curve.
                    double step = dash + gap;
                    int quantity = (int)Math.Ceiling(curve.Domain.T1 / step);
                    var breaks = curve.DivideByCount(quantity, true);
                    for (int iterator = 0; iterator < breaks.Length; iterator++)
                    {
                        start = breaks[iterator];
                        end = start + dash;

                        piece = curve.Trim(start, end);

                        if (piece != null)
                            if (piece.IsValid)
                                dashed.Add(piece);
                    }
                }
                else
                {
                    // Exact mode walks from the start in steps of dash + gap and clips the last
                    // dash to the end: length 5 with dash 1 and gap 1 gives [0,1], [2,3] and
                    // [4,5].
                    while (start < curve.Domain.T1)
                    {
                        end = start + dash;
                        if (end > curve.Domain.T1)
                            end = curve.Domain.T1;

                        piece = curve.Trim(start, end);

                        if (piece != null)
                            if (piece.IsValid)
                                dashed.Add(piece);
                        start += dash + gap;
                    }
                }
                // Restoring the domain matters because the caller's curve object was changed in
                // place above.
                curve.Domain = old;

                return dashed;
            }
            else return new List<Curve> { curve };
        }




        /// <summary>
        /// screenSize is divided by the pixel scale at the frame origin to turn it into a model
        /// length, and each axis is drawn that long. Null colours fall back to the display
        /// settings' axis colours. Lines use the pipeline's default thickness.
        /// </summary>
        public static void DrawFrameAxes(this DisplayPipeline pipeline, Plane frame, double screenSize, Color? xColor = null, Color? yColor = null, Color? zColor = null)
        {
            double pixels = DisplayHelpers.GetPixelScale(pipeline.Viewport, frame.Origin);
            double size = (screenSize / pixels);
            Point3d x = frame.PointAt(size, 0);
            Point3d y = frame.PointAt(0, size);
            Point3d z = frame.PointAt(0, 0, size);
            if (xColor == null) xColor = DisplaySettings.Current.XAxisColor;
            if (yColor == null) yColor = DisplaySettings.Current.YAxisColor;
            if (zColor == null) zColor = DisplaySettings.Current.ZAxisColor;
            Line xLine = new Line(frame.Origin, x);
            Line yLine = new Line(frame.Origin, y);
            Line zLine = new Line(frame.Origin, z);
            pipeline.DrawLine(xLine, xColor.Value);
            pipeline.DrawLine(yLine, yColor.Value);
            pipeline.DrawLine(zLine, zColor.Value);

        }


        /// <summary>
        /// Uses one thickness for all three axes, with default colours and solid lines.
        /// </summary>
        public static void DrawFrameAxes(this DisplayPipeline pipeline, Plane frame, double size, int thickness)
        {
            DrawFrameAxes(pipeline, frame, size, thickness, thickness, thickness);
        }

        /// <summary>
        /// Draws each axis size long from the origin and returns the three axis end points in X, Y,
        /// Z order. In dashed mode dashes and gaps are both size/10, so each axis gets about five
        /// dashes. Thickness is DPI-scaled in both modes.
        /// </summary>
        public static Point3d[] DrawFrameAxes(this DisplayPipeline pipeline, Plane frame, double size, int xThickness, int yThickness, int zThickness,
            Color? xColor = null, Color? yColor = null, Color? zColor = null, bool dashed = false)
        {
            Point3d x = frame.PointAt(size, 0);
            Point3d y = frame.PointAt(0, size);
            Point3d z = frame.PointAt(0, 0, size);

            if (xColor == null) xColor = DisplaySettings.Current.XAxisColor;
            if (yColor == null) yColor = DisplaySettings.Current.YAxisColor;
            if (zColor == null) zColor = DisplaySettings.Current.ZAxisColor;
            Line xLine = new Line(frame.Origin, x);
            Line yLine = new Line(frame.Origin, y);
            Line zLine = new Line(frame.Origin, z);
            double dash = size / 10;
            if (dashed)
            {
                foreach (Curve d in xLine.ToNurbsCurve().Dashed(dash, dash))
                {
                    pipeline.DrawCurve(d, xColor.Value, (int)(xThickness * RhinoDisplaySettings.DpiScaling));
                }
                foreach (Curve d in yLine.ToNurbsCurve().Dashed(dash, dash))
                {
                    pipeline.DrawCurve(d, yColor.Value, (int)(yThickness * RhinoDisplaySettings.DpiScaling));
                }
                foreach (Curve d in zLine.ToNurbsCurve().Dashed(dash, dash))
                {
                    pipeline.DrawCurve(d, zColor.Value, (int)(zThickness * RhinoDisplaySettings.DpiScaling));
                }
            }
            else
            {
                pipeline.DrawLine(frame.Origin, x, xColor.Value, (int)(xThickness * RhinoDisplaySettings.DpiScaling));
                pipeline.DrawLine(frame.Origin, y, yColor.Value, (int)(yThickness * RhinoDisplaySettings.DpiScaling));
                pipeline.DrawLine(frame.Origin, z, zColor.Value, (int)(zThickness * RhinoDisplaySettings.DpiScaling));
            }
            return new Point3d[] { x, y, z };
        }


        /// <summary>
        /// The angular range is in radians. It is put in order and clipped to displayRange, and the
        /// clipped range is returned as safeRange. The distance from the frame origin grows with
        /// angle as radius + scale·angle/π, so radius 1 and scale 0.2 reach 1.4 at 2π. definition
        /// is the number of points per full turn, at least 8. The returned frames mark the range
        /// start, the range end and, when the range includes 0, the zero angle.
        /// </summary>
        public static Curve ScalableSpiral(Plane frame, Interval range, Interval displayRange, double radius, double scale, out Interval safeRange, out Plane zeroFrame, out Plane minFrame, out Plane maxFrame, int definition = 36)
        {
            range = range.FixBounds();
            safeRange = range.Limit(displayRange);

            Curve spiral = null;
            if (definition < (8)) definition = 8;
            // Range 0..π with definition 36 gives a step of 2π/36 ≈ 0.175 and 18 steps. A range
            // shorter than one step divides by its own length, which gives one step.
            int steps = (int)Math.Ceiling(safeRange.Length / Math.Min(safeRange.Length, ((2 * Math.PI) / definition)));
            var increment = safeRange.Length / steps;
            var points = new List<Point3d>();

            for (int iterator = 0; iterator <= steps; iterator++)
            {
                var angle = safeRange.T0 + (increment * iterator);
                var distance = radius + (scale * (angle / Math.PI));

                points.Add(CylindricalToCartesian(frame, distance, angle, 0));
            }

            if (points.Count > 0)
            {
                spiral = new Polyline(points).ToNurbsCurve();
                // Two points stay a straight polyline; three or more are interpolated by a
                // degree-3 curve through all the points.
                if (points.Count > 2) spiral = Curve.CreateInterpolatedCurve(points, 3);
            }
            if (spiral != null)
            {
                // The zero marker sits 5% outside the base radius at angle 0, with its X axis
                // along -frame.Y and its Y axis along frame.X.
                zeroFrame = safeRange.IncludesParameter(0) ? new Plane(CylindricalToCartesian(frame, radius * 1.05, 0, 0), -frame.YAxis, frame.XAxis) : Plane.Unset;
                // The end frames take their X axis pointing outward from the frame origin through
                // the spiral end, and are then passed through ToZX.
                minFrame = new Plane(spiral.PointAtStart, spiral.PointAtStart - frame.Origin, frame.ZAxis).ToZX();
                maxFrame = new Plane(spiral.PointAtEnd, spiral.PointAtEnd - frame.Origin, frame.ZAxis).ToZX();
            }
            else
            {
                // With no spiral all frames are Unset and null is returned, so callers must check
                // both.
                zeroFrame = Plane.Unset;
                minFrame = Plane.Unset;
                maxFrame = Plane.Unset;
                return null;
            }

            return spiral;
        }


        /// <summary>
        /// The angle is in radians, measured from the frame's X axis toward its Y axis, and height
        /// runs along its Z axis. Radius 2 at angle π/2 gives about frame.PointAt(0, 2, height).
        /// </summary>
        public static Point3d CylindricalToCartesian(Plane frame, double radius, double angle, double height)
        {
            return frame.PointAt(radius * Math.Cos(angle), radius * Math.Sin(angle), height);
        }


        /// <summary>
        /// A reversed interval is swapped, so (3, 1) becomes (1, 3).
        /// </summary>
        public static Interval FixBounds(this Interval interval)
            => (interval.T0 <= interval.T1) ? interval : new Interval(interval.T1, interval.T0);

        /// <summary>
        /// Each end is clamped on its own, so an interval lying wholly outside the limit comes back
        /// reversed: (5, 6) limited to (0, 2) gives (5, 2).
        /// </summary>
        public static Interval Limit(this Interval interval, Interval limit)
        {
            Interval safeRange = new Interval(interval);
            if (interval.T0 < limit.T0) safeRange.T0 = limit.T0;
            if (interval.T1 > limit.T1)  safeRange.T1 = limit.T1;
            return safeRange;
        }


        #endregion

        /// <summary>
        /// Measures the text in WorldXY to pick an anchor point on its box, then maps that anchor
        /// onto the frame origin, either in the frame's own plane or facing the camera. Empty or
        /// null text draws nothing.
        /// </summary>
        public static void DrawJustified3DText(this DisplayPipeline pipeline, string text, Color color, Plane frame, double size, string font, bool alignToScreen, TextJustification justification = TextJustification.Centered)
        {
            if (string.IsNullOrEmpty(text)) return;

            Plane textPlane = new Plane(frame);
            // Corners 0 to 3 of the bounding box are its bottom rectangle: 0 is min X and min Y, 1
            // is +X, 2 is max X and max Y, and 3 is +Y, so each case takes a corner or a side
            // midpoint.
            var corners = new Text3d(text, Plane.WorldXY, size).BoundingBox.GetCorners();
            Plane drawPlane = Plane.WorldXY;
            Point3d origin; Line side;
            switch (justification)
            {
                case TextJustification.Centered:
                    side = new Line(corners[0], corners[2]);
                    origin = side.PointAt(0.5);
                    break;
                case TextJustification.TopLeft:
                    origin = corners[3];
                    break;
                case TextJustification.CenteredLeft:
                    side = new Line(corners[0], corners[3]);
                    origin = side.PointAt(0.5);
                    break;
                case TextJustification.BottomLeft:
                    origin = corners[0];
                    break;
                case TextJustification.TopCentered:
                    side = new Line(corners[2], corners[3]);
                    origin = side.PointAt(0.5);
                    break;
                case TextJustification.BottomCentered:
                    side = new Line(corners[0], corners[1]);
                    origin = side.PointAt(0.5);
                    break;
                case TextJustification.TopRight:
                    origin = corners[2];
                    break;
                case TextJustification.CenteredRight:
                    side = new Line(corners[1], corners[2]);
                    origin = side.PointAt(0.5);
                    break;
                case TextJustification.BottomRight:
                    origin = corners[1];
                    break;

                default:
                    // For any other justification the anchor is the frame origin's own
                    // coordinates, not a point on the text box.
                    origin = textPlane.Origin;
                    break;

            }
            Transform xForm;
            if (alignToScreen)
            {
                // The target plane uses the camera's X and Y axes, so the text faces the viewer
                // while staying anchored at the frame origin.
                xForm = Transform.PlaneToPlane(new Plane(origin, Vector3d.ZAxis), new Plane(textPlane.Origin, pipeline.Viewport.CameraX, pipeline.Viewport.CameraY));

            }
            else
                xForm = Transform.PlaneToPlane(new Plane(origin, Vector3d.ZAxis), textPlane);
            // Moving WorldXY by the same transform carries the measured anchor exactly onto the
            // frame origin.
            drawPlane.Transform(xForm);


            pipeline.Draw3dText(text, color, drawPlane, size, font);
        }

        /// <summary>
        /// Writes a label beside a frame: the text stands on the frame's diagonal, the given distance
        /// away from its origin, and a leader line of the given thickness joins it to the origin.
        /// Distance and size are in metres (the defaults when null) and drawn in document units.
        /// </summary>
        public static void DrawRelativeText(this DisplayPipeline pipeline, string text, Plane frame, Color? emphasisColor = null, double? distance = null, double? size = null,
            TextJustification justification = TextJustification.Centered, bool alignToScreen = true, int thickness = 1)
        {
            if (string.IsNullOrEmpty(text)) return;

            var color = emphasisColor ?? DisplaySettings.Current.StrongColor;
            // Both values are in metres and are divided by LengthFactor; if that factor were
            // 0.001, the default 0.15 would become 150.
            var offset = (distance ?? DefaultTextDistance.Value) / Compatibility.RhinoConverters.LengthFactor;
            var height = (size ?? DefaultTextSize.Value) / Compatibility.RhinoConverters.LengthFactor;
            // The sum of the three unit axes is DiagonalDistanceFactor long.
            var textFrame = new Plane(frame);
            // Each axis gets offset/√3, so the default 0.15 gives about 0.0866 per axis and a
            // total distance of 0.15.
            textFrame.Origin = frame.Origin + (frame.XAxis + frame.YAxis + frame.ZAxis) * (offset / DiagonalDistanceFactor);

            // The leader thickness is passed as given, without DPI scaling.
            pipeline.DrawLine(frame.Origin, textFrame.Origin, color, thickness);
            // The font comes from the current Rhino display settings on every call.
            pipeline.DrawJustified3DText(text, color, textFrame, height, RhinoDisplaySettings.Current.Font.Name, alignToScreen, justification);
        }
    }
}
