/*
 * Draws a joint of the object graph in a Rhino viewport: a small shaded sphere at the joint, a
 * dashed link to the parent frame, the joint's alias and, by joint type, either a straight ticked
 * travel axis with arrows and limit labels (prismatic) or a dashed rotation axis, arrowed circle
 * and ticked spiral with angle limits (revolute). TrySetRepresentedObject records the parent frame
 * and gives the mapper a clipping mesh sized to the joint's motion. Cache fills the locations, the
 * widget mesh and the per-type axis geometry, and the render methods draw from those fields,
 * rebuilding some of them lazily. ClearCache empties them so the next Cache and render pass start
 * again from scratch.
 */
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.Numerics;
using RENDALOR.Objects;
using RENDALOR.Spatial;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Runtime.Converters;
using Rhino.Display;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JointBase = RENDALOR.Objects.Joint;
using RhinoDoc = Rhino.RhinoDoc;
using TransformObject = Rhino.Geometry.Transform;
using LengthConverter = RENDALOR.Runtime.Converters.Converter<RENDALOR.Units.Length.m, double>;
using FrameConverter = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.MatrixFrame, Rhino.Geometry.Plane>;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
    /// <summary>
    /// Visual for joints. Geometry is held in fields shared by the prismatic and revolute paths,
    /// and the joint type decides which of them get filled.
    /// </summary>
    [Visual(typeof (JointBase))]
    public class JointVisual : ObjectGraphEdgeVisual<JointBase>
    {
        /// <summary>
        /// World frame of the edge's source object, set in TrySetRepresentedObject. ClearCache does
        /// not reset it.
        /// </summary>
        protected Plane ParentLocation { get; set; }
        /// <summary>
        /// Joint travel limits: metres for prismatic joints, radians for revolute ones. Null while
        /// nothing is represented.
        /// </summary>
        protected IInterval Range => base.Represented?.Position.Range;
        protected JointType? Type => base.Represented?.Type;

        /// <summary>
        /// Dash curves from the last DrawDashedLine call. They are passed back in on each frame so
        /// the call can reuse them.
        /// </summary>
        private List<Curve> _dashesToParent;

        /// <summary>
        /// Arrow parts from ToArrow. Prismatic caching and every revolute render overwrite them.
        /// </summary>
        protected List<Polyline> _heads;
        protected List<Curve> _tails;
        /// <summary>
        /// Travel-limit marks. Recomputed on every prismatic render, but built only once for
        /// revolute joints until the cache is cleared.
        /// </summary>
        protected List<Line> _boundTicks;
        /// <summary>
        /// Range in model units along the prismatic axis; for revolute joints, the range reported
        /// back by ScalableSpiral.
        /// </summary>
        protected Interval _safeRange;
        /// <summary>
        /// Text planes for the zero glyph and the min and max labels.
        /// </summary>
        protected Plane _zeroFrame;
        protected Plane _minFrame;
        protected Plane _maxFrame;

        /// <summary>
        /// Sphere at the joint origin. Cache uses whether it is null as part of its test for being
        /// already cached.
        /// </summary>
        private Mesh _widgetMesh;

        #region Prismatic axis

        private Line _pjAxisLine;
        private Point3d _pjAxisStart;
        private Point3d _pjAxisEnd;
        private List<Line> _pjMinorTicks;
        private List<Line> _pjMajorTicks;
        private List<Line> _pjUnitTicks;
        /// <summary>
        /// With 10 minor steps per major step and 10 major steps per metre, a metre holds 100 minor
        /// ticks.
        /// </summary>
        internal int PrismaticMinorSteps { get; } = 10;
        internal int PrismaticMajorSteps { get; } = 10;
        /// <summary>
        /// NaN means not yet cached; ClearCache puts it back to NaN.
        /// </summary>
        private double _pjAxisLength = double.NaN;

        #endregion Prismatic axis

        #region Revolute axis

        /// <summary>
        /// Lower end of the dashed rotation axis, half its length below the joint origin.
        /// </summary>
        private Point3d _rjAxisOrigin;
        private List<Curve> _rjDashes;
        private Curve _rjSpiral;
        private List<Line> _rjRegularTicks;
        private List<Line> _rjQuadTicks;

        #endregion Revolute axis

        public override bool CanBeOptimized { get; protected set; }

        /// <summary>
        /// Binds the joint, then sizes a clipping mesh to its motion. The mapper is cast to
        /// RhinoVisualMapper, so it must be one.
        /// </summary>
        public override bool TrySetRepresentedObject(IVisualMapper mapper, JointBase represented)
        {
            var success = base.TrySetRepresentedObject(mapper, represented);
            if (!success) return false;
            // The joint is treated as a graph edge whose Source is locatable; the parent frame is
            // that source's world location.
            ParentLocation = FrameConverter.From(((ILocatable) ((ObjectGraphEdgeBase) represented).Source).LocationInWorld(false));

            var clippingMeshes = new List<Mesh>();
            if (Type == JointType.Prismatic)
            {
                // One metre in model units, used as the half-width of the clipping box across the
                // axis.
                var oneMetre = LengthConverter.From((m) 1d);
                // Box in the joint's initial frame: 2 m square across, and spanning the travel
                // range along Z. For a range of -0.2..0.5 m it reaches 0.2 m below and 0.5 m above
                // the joint.
                var clipper = Mesh.CreateFromBox(
                    new Box(
                        InitialLocation,
                        new Interval(-oneMetre, +oneMetre),
                        new Interval(-oneMetre, +oneMetre),
                        new Interval(LengthConverter.From(base.Represented.Position.Range.Min), LengthConverter.From(base.Represented.Position.Range.Max))
                    ),
                    1, 1, 1);
                clippingMeshes.Add(clipper);
            }
            else if (Type == JointType.Revolute)
            {
                // Revolute joints get a 1 m sphere, with coarse 6 by 6 tessellation, around the
                // joint.
                clippingMeshes.Add(Mesh.CreateFromSphere(new Sphere(InitialLocation, LengthConverter.From((m) 1d)), 6, 6));
            }

            ((RhinoVisualMapper) mapper).UpdateClippingBox(clippingMeshes);

            return true;
        }

        /// <summary>
        /// Resets all cached axis, tick, label and widget geometry. The null widget mesh makes the
        /// next Cache call rebuild everything.
        /// </summary>
        public override void ClearCache()
        {
            _pjAxisLength = double.NaN;
            _pjAxisLine = default(Line);
            _rjRegularTicks = null;
            _rjQuadTicks = null;
            _dashesToParent = null;
            _heads = null;
            _tails = null;
            _boundTicks = null;
            _rjAxisOrigin = default(Point3d);
            _rjDashes = null;
            _rjSpiral = null;
            _safeRange = default(Interval);
            _zeroFrame = default(Plane);
            _minFrame = default(Plane);
            _maxFrame = default(Plane);
            _pjMinorTicks = null;
            _pjMajorTicks = null;
            _pjUnitTicks = null;
            _pjAxisStart = default(Point3d);
            _pjAxisEnd = default(Point3d);
            _widgetMesh = null;

            base.ClearCache();
        }
        /// <summary>
        /// Returns true at once when both frames and the widget exist. Otherwise it fills whatever
        /// is missing and reports whether every part succeeded.
        /// </summary>
        public override bool Cache()
        {
            var hasInitialLocation = InitialLocation != default(Plane);
            var hasLocation = Location != default(Plane);
            var hasWidget = _widgetMesh != null;
            if (hasInitialLocation & hasLocation & hasWidget) return true;

            var frameSize = GetFrameSize();
            // A size of zero or less yields an empty widget mesh instead of a sphere.
            var invalidSize = frameSize <= 0;
            if (!hasLocation) Location = FrameConverter.From(base.Represented.LocationInWorld(false));
            if (!hasInitialLocation) CacheInitialLocation();
            // The widget is built only after InitialLocation is known, because it sits at that
            // origin. With a frame size of 10, its radius is 0.7.
            if (!hasWidget && InitialLocation != default(Plane))
                _widgetMesh = invalidSize ? new Mesh() : Mesh.CreateFromSphere(new Sphere(InitialLocation.Origin, frameSize * 0.07), 12, 12);

            // False when either frame is still the default plane or the widget is still missing.
            // The axis results are then ANDed into it.
            var reCache = InitialLocation != default(Plane) && Location != default(Plane) && _widgetMesh != null;

            var type = Type;

            if (type == JointType.Prismatic)
                reCache &= CachePrismaticAxis(frameSize);
            if (type == JointType.Revolute)
                reCache &= CacheRevoluteAxis(frameSize * 2);
            
            return reCache;
        }
        public override void RenderWireframe(DisplayPipeline pipeline, bool neutral)
        {
            // Alias text sits at the joint, bottom-centred, and the last argument depends on
            // selection.
            pipeline.DrawRelativeText(base.Represented.Identity.Alias, InitialLocation, EmphasisColor, null, null,
                TextJustification.BottomCentered, true, base.IsSelected ? 3 : 1);

            var type = Type;

            if (type == JointType.Prismatic)
                RenderPrismaticWireframe(pipeline);
            
            if (type == JointType.Revolute)
                RenderRevoluteWireframe(pipeline);
        }

        /// <summary>
        /// Dashed line from the joint to the parent origin, then the parent's axes. The axes are
        /// skipped when DrawDashedLine returns null.
        /// </summary>
        protected void DrawParent(DisplayPipeline pipeline, double size)
        {
            _dashesToParent = pipeline.DrawDashedLine(
                InitialLocation.Origin, ParentLocation.Origin, size, EmphasisColor, _dashesToParent);

            if (_dashesToParent == null) return;

            pipeline.DrawFrameAxes(ParentLocation, size, 1, 1, 1, XColor, YColor, ZColor, false);
        }
        public override void RenderMeshes(DisplayPipeline pipeline, bool neutral, DisplayMaterial material = null)
        { 
            // Only the neutral pass draws the widget. A caller-supplied material takes priority
            // over the emphasis-coloured default.
            if (!neutral) return;

            pipeline.DrawMeshShaded(_widgetMesh,
                material ?? new DisplayMaterial(EmphasisColor)
                {
                    Shine = RhinoDisplaySettings.Current.MeshShine
                });
        }

        #region Prismatic axis

        /// <summary>
        /// Places the axis ends by moving the joint origin along its Z axis by the range bounds in
        /// model units. For a range of -200..500, the start is 200 below the origin and the end is
        /// 500 above it.
        /// </summary>
        private bool CachePrismaticAxis(double scaledFrameSize)
        {
            _safeRange = new Interval(LengthConverter.From(Range.Min), LengthConverter.From(Range.Max));

            var start = InitialLocation.Origin;
            var moveStart = InitialLocation.ZAxis * _safeRange.T0;
            start.Transform(TransformObject.Translation(moveStart));
            _pjAxisStart = start;

            var end = InitialLocation.Origin;
            var moveEnd = InitialLocation.ZAxis * _safeRange.T1;
            end.Transform(TransformObject.Translation(moveEnd));
            _pjAxisEnd = end;

            _pjAxisLength = LengthConverter.From(Range.Length);

            _pjAxisLine = new Line(_pjAxisStart, _pjAxisEnd);

            // Arrow frame whose X runs along the joint's Z, so arrows follow the travel axis.
            var arrowFrame = new Plane(InitialLocation.Origin, InitialLocation.ZAxis, InitialLocation.YAxis);

            // Arrow size is a fifth of the frame size. Only the tails and heads outputs are kept,
            // and the render pass draws from them.
            _pjAxisLine.ToNurbsCurve().ToArrow(
                arrowFrame,
                scaledFrameSize / 5,
                0,
                false,
                out _,
                out _,
                out _tails,
                out _heads);

            return true;
        }
        private void RenderPrismaticWireframe(DisplayPipeline pipeline)
        {
            var frameSize = GetFrameSize();

            DrawParent(pipeline, frameSize * 0.7);
            DrawPrismaticAxis(pipeline);
            DrawPrismaticTicks(pipeline);
        }
        private void DrawPrismaticAxis(DisplayPipeline pipeline)
        {
            // Assumes CachePrismaticAxis has filled _heads and _tails, because the lists
            // themselves are not null-checked.
            foreach (var head in _heads.Where(head => head != null))
                pipeline.DrawPolyline(head, EmphasisColor, 2);

            foreach (var tail in _tails.Where(tail => tail != null && tail.IsValid))
                pipeline.DrawCurve(tail, EmphasisColor, 2);
        }
        /// <summary>
        /// Builds the ruler ticks, zero label and limit labels on every call and draws them. Tick
        /// lengths come from a fixed 0.02 divided by RhinoConverters.LengthFactor.
        /// </summary>
        private void DrawPrismaticTicks(DisplayPipeline pipeline)
        {
            var minor = 0.02 / RhinoConverters.LengthFactor;
            var major = minor * 2;
            var unit = major;

            // Measured only for its width, so the Ø label can be centred on the zero mark.
            var zeroText = new Rhino.Display.Text3d("Ø", Plane.WorldXY, major);
            var zeroCorners = zeroText.BoundingBox.GetCorners();
            _zeroFrame = new Plane(InitialLocation.Origin, InitialLocation.ZAxis, InitialLocation.YAxis);

            // part of the axis below zero
            Line MinSegment;
            // When the range crosses zero, this segment runs from the origin to the lower bound.
            // When the whole range is at or below zero, it runs from the upper bound to the lower
            // bound, so counting starts at the end nearest zero.
            if (_safeRange.T0 < 0)
                MinSegment = _safeRange.T1 > 0 ? new Line(InitialLocation.Origin, _pjAxisStart) : new Line(_pjAxisEnd, _pjAxisStart);
            else
                MinSegment = Line.Unset;

            // part of the axis above zero
            Line MaxSegment;
            // Mirror of the segment below zero: from the origin, or from the lower bound, out to
            // the upper bound.
            if (_safeRange.T1 > 0)
                MaxSegment = _safeRange.T0 < 0 ? new Line(InitialLocation.Origin, _pjAxisEnd) : new Line(_pjAxisStart, _pjAxisEnd);
            else
                MaxSegment = Line.Unset;

            // Spacings in model units: 1 m for unit ticks, 0.1 m for major and 0.01 m for minor.
            // unitSteps is 100 minor points.
            var unitSpacing = LengthConverter.From((m) 1d);
            var majorSpacing = unitSpacing / PrismaticMajorSteps;
            var minorSpacing = majorSpacing / PrismaticMinorSteps;
            var unitSteps = PrismaticMajorSteps * PrismaticMinorSteps;

            // Initial capacities estimated from the axis length; the lists grow past them if
            // needed.
            _pjUnitTicks = new List<Line>((int)Math.Ceiling(_pjAxisLength / unitSpacing));
            _pjMajorTicks = new List<Line>((int)Math.Ceiling(_pjAxisLength / majorSpacing));
            _pjMinorTicks = new List<Line>((int)Math.Ceiling(_pjAxisLength / minorSpacing));

            var spanDirection = _zeroFrame.YAxis;
            var boundDirection = _zeroFrame.ZAxis;

            Point3d[] arr;

            if (MinSegment != Line.Unset)
            {
                // Points every minor spacing, ends included. Index 0 is the segment start, which
                // is why the loop begins at 1.
                var list = MinSegment.ToNurbsCurve().DivideByLength(minorSpacing, true, out arr)?.ToList();
                if (list != null) for (var i = 1; i < list.Count; i++)
                {
                    // Index 100 gives a unit tick, multiples of 10 give major ticks and the rest
                    // give minor ticks. On a 0.35 m segment, indices 10, 20 and 30 are major and
                    // no unit tick appears.
                    if (i % unitSteps == 0)
                        _pjUnitTicks.Add(new Line(arr[i], spanDirection, unit));
                    else if (i % PrismaticMajorSteps == 0)
                        _pjMajorTicks.Add(new Line(arr[i], spanDirection, major));
                    else
                        _pjMinorTicks.Add(new Line(arr[i], spanDirection, minor));
                }
            }

            if (MaxSegment != Line.Unset)
            {
                var list = MaxSegment.ToNurbsCurve().DivideByLength(minorSpacing, true, out arr)?.ToList();
                if (list != null) for (var i = 1; i < list.Count; i++)
                {
                    if (i % unitSteps == 0)
                        _pjUnitTicks.Add(new Line(arr[i], spanDirection, unit));
                    else if (i % PrismaticMajorSteps == 0)
                        _pjMajorTicks.Add(new Line(arr[i], spanDirection, major));
                    else
                        _pjMinorTicks.Add(new Line(arr[i], spanDirection, minor));
                }
            }

            _boundTicks = new List<Line>();
            // The zero mark is added as a major tick when Range.Contains reports zero inside the
            // range.
            if (Range.Contains((m) 0d, false, false))
                _pjMajorTicks.Add(new Line(InitialLocation.Origin, spanDirection, major));

            // zero label and travel bounds
            _zeroFrame.Transform(TransformObject.Translation(_zeroFrame.YAxis * major));
            // Lifts the label by the major tick length, then shifts it back by half the glyph's
            // width to centre it.
            _zeroFrame.Transform(TransformObject.Translation(-_zeroFrame.XAxis * zeroCorners[0].DistanceTo(zeroCorners[1]) / 2));
            // Limit marks run along the zero frame's normal, perpendicular to both the axis and
            // the span ticks.
            _boundTicks.Add(new Line(_pjAxisStart, boundDirection, unit));
            _boundTicks.Add(new Line(_pjAxisEnd, boundDirection, unit));

            // Limit labels share the zero frame's orientation and are lifted by the limit-mark
            // length so they sit at the mark tips.
            _minFrame = new Plane(_pjAxisStart, _zeroFrame.XAxis, _zeroFrame.YAxis);
            _maxFrame = new Plane(_pjAxisEnd, _zeroFrame.XAxis, _zeroFrame.YAxis);
            var lift = TransformObject.Translation(_zeroFrame.ZAxis * unit);
            _minFrame.Transform(lift);
            _maxFrame.Transform(lift);

            // Lighter ticks are drawn thinner, and unit ticks in the accent colour at width 3.
            if (_pjMinorTicks.Count > 0)
                pipeline.DrawLines(_pjMinorTicks, FaintColor, 1);
            if (_pjMajorTicks.Count > 0)
                pipeline.DrawLines(_pjMajorTicks, FaintColor, 2);
            if (_pjUnitTicks.Count > 0)
                pipeline.DrawLines(_pjUnitTicks, AccentColor, 3);

            if (_zeroFrame.IsValid)
                pipeline.Draw3dText(zeroText.Text, EmphasisColor, _zeroFrame, minor, RhinoDisplaySettings.Current.Font.Name);

            // boundary render
            if (_boundTicks.Count > 0)
                pipeline.DrawLines(_boundTicks, EmphasisColor, 3);

            // min and max numbers render
            if (_minFrame.IsValid && _maxFrame.IsValid)
            {
                // Labels show the limits in metres through the unit type's ToString, not in model
                // units.
                var minText = Range.Min.ToString();
                var maxText = Range.Max.ToString();
                pipeline.Draw3dText(minText, EmphasisColor, _minFrame, minor, RhinoDisplaySettings.Current.Font.Name);
                pipeline.Draw3dText(maxText, EmphasisColor, _maxFrame, minor, RhinoDisplaySettings.Current.Font.Name);
            }
        }

        #endregion Prismatic axis

        #region Revolute axis

        /// <summary>
        /// Dashed axis of length radius, centred on the joint origin. With radius 20, dashes and
        /// gaps are 3.33 long, and the line runs from 10 below to 10 above.
        /// </summary>
        private bool CacheRevoluteAxis(double radius)
        {
            var dash = radius / 6;
            var center = InitialLocation.Origin;
            var move = -InitialLocation.ZAxis * radius / 2;
            center.Transform(TransformObject.Translation(move));
            _rjAxisOrigin = center;
            _rjDashes = new Line(_rjAxisOrigin, InitialLocation.ZAxis, radius).ToNurbsCurve().Dashed(dash, dash, true);

            return true;
        }
        /// <summary>
        /// Draws at 1.5 times the frame size, so the spiral, circles and ticks scale with the
        /// view's frame size.
        /// </summary>
        private void RenderRevoluteWireframe(DisplayPipeline pipeline)
        {
            var frameSize = GetFrameSize();

            DrawParent(pipeline, frameSize * 0.7);
            var radius = frameSize * 1.5;
            DrawRevoluteAxis(pipeline, radius);
            DrawTickedSpiral(pipeline, radius);
        }
        private void DrawRevoluteAxis(DisplayPipeline pipeline, double radius)
        {
            if (_rjDashes != null && _rjDashes.Count > 0)
                foreach (var dash in _rjDashes)
                    pipeline.DrawCurve(dash, AccentColor, (int)RhinoDisplaySettings.DpiScaling);

            // The inner circle is a third of the radius; the arrow circle below is half of it.
            pipeline.DrawCircle(new Circle(InitialLocation, radius / 3), EmphasisColor);

            // Doubled DPI scaling, used as the thickness for the arrow heads and tails.
            var arrowOffset = 2 * (int)RhinoDisplaySettings.DpiScaling;
            var arc = new Circle(InitialLocation, radius / 2);
            // Rebuilds the circular arrow every frame and overwrites _heads and _tails with its
            // parts.
            arc.ToNurbsCurve().ToArrow(
                InitialLocation,
                radius / 8,
                radius / 8,
                false,
                out _,
                out _,
                out _tails,
                out _heads);

            if (_heads != null && _heads.Count > 0)
                foreach (var head in _heads.Where(head => head != null && head.IsValid))
                    pipeline.DrawPolyline(head, AccentColor, arrowOffset);

            if (_tails != null && _tails.Count > 0)
                foreach (var tail in _tails.Where(tail => tail != null && tail.IsValid))
                    pipeline.DrawCurve(tail, AccentColor, arrowOffset);
        }
        private void DrawTickedSpiral(DisplayPipeline pipeline, double radius)
        {
            // 1170 degrees each way from zero, so the spiral can show angle limits beyond one
            // turn. Label and tick sizes all derive from radius/15.
            var sweep = ((rad)(deg)1170d).Value;
            var offset = radius / 15;
            var size = offset * 1.5;
            var bound = size * 1.5;
            // Ten degrees in radians; 36 of them make a full turn.
            var tickSpacing = 0.17453292519943295;

            // The spiral and its frames are built once and kept until the cache is cleared. Label
            // frames are moved only on a rebuild, because moving cached frames every frame would
            // compound the offsets.
            var rebuild = _rjSpiral == null || !_rjSpiral.IsValid;
            if (rebuild)
            {
                _rjSpiral = VisualHelpers.ScalableSpiral(InitialLocation, new Interval(Range.T0.Value, Range.T1.Value),
                    new Interval(-sweep, sweep), radius, offset, out _safeRange, out _zeroFrame, out _minFrame,
                    out _maxFrame);
                // A degenerate range ends the pass before any ticks or labels are drawn.
                if (Math.Abs(_safeRange.T0 - _safeRange.T1) < 1e-7) return;

                // Moves the Ø label out along the joint's X and centres it on its own width.
                _zeroFrame.Transform(TransformObject.Translation(InitialLocation.XAxis * size));
                var zeroCorners = new Rhino.Display.Text3d("Ø", Plane.WorldXY, size).BoundingBox.GetCorners();
                _zeroFrame.Transform(TransformObject.Translation(-_zeroFrame.XAxis * zeroCorners[0].DistanceTo(zeroCorners[1]) / 2));
                // Raises the limit labels along the joint's Z to the top of the vertical limit
                // marks.
                var lift = TransformObject.Translation(InitialLocation.ZAxis * bound);
                _minFrame.Transform(lift);
                _maxFrame.Transform(lift);
            }

            if (_rjSpiral.IsValid) pipeline.DrawCurve(_rjSpiral, FaintColor, 1);

            if (_rjRegularTicks == null)
            {
                _rjRegularTicks = new List<Line>();
                // One short tick every 10 degrees, skipping the four right angles, which get the
                // longer quadrant ticks below.
                for (var p = 0; p < 36; p++)
                {
                    var angle = p * tickSpacing;
                    var v = (int)Math.Round(angle / (Math.PI / 2));
                    // The 0.001 rad tolerance absorbs rounding in p * tickSpacing. For example, p = 9
                    // gives 1.5707963..., which must be treated as exactly pi/2.
                    if (Math.Abs(angle - v * Math.PI / 2) > 0.001)
                        _rjRegularTicks.AddRange(CreateTicks(InitialLocation, angle, _rjSpiral, offset, false, false, false));
                }
            }

            if (_rjRegularTicks.Count >= 1)
                pipeline.DrawLines(_rjRegularTicks, FaintColor, 2);

            // Quadrant ticks at 0, 90, 180 and 270 degrees are 1.5 times longer and drawn in the
            // accent colour.
            if (_rjQuadTicks == null)
            {
                _rjQuadTicks = new List<Line>();
                for (var q = 0; q < 4; q++)
                    _rjQuadTicks.AddRange(CreateTicks(InitialLocation, q * 0.5 * Math.PI, _rjSpiral, size, false, false, false));
            }

            if (_rjQuadTicks.Count > 0)
                pipeline.DrawLines(_rjQuadTicks, AccentColor, 3);

            pipeline.Draw3dText("Ø", EmphasisColor, _zeroFrame, size, FontFamily.GenericSansSerif.Name);

            // Limit marks stand vertically at the spiral crossing for each range bound. The lower
            // bound uses the first crossing the ray finds and the upper bound uses the last.
            if ((_boundTicks == null || _boundTicks.Count < 1) && _safeRange.IsValid)
            {
                _boundTicks = new List<Line>();
                _boundTicks.AddRange(CreateTicks(InitialLocation, _safeRange.T0, _rjSpiral, bound, true, false, true));
                _boundTicks.AddRange(CreateTicks(InitialLocation, _safeRange.T1, _rjSpiral, bound, false, true, true));
            }

            if (_boundTicks != null && _boundTicks.Count > 0)
                pipeline.DrawLines(_boundTicks, EmphasisColor, 3);

            if (!_minFrame.IsValid || !_maxFrame.IsValid) return;

            // Limits converted from radians to degrees and formatted by ToString(2).
            var minText = ((deg)(rad)Range.T0).ToString(2);
            var maxText = ((deg)(rad)Range.T1).ToString(2);
            // Each label is centred on its own text width and raised by half the text size, only
            // when the frames were just rebuilt.
            if (rebuild)
            {
                var minCorners = new Rhino.Display.Text3d(minText, Plane.WorldXY, size).BoundingBox.GetCorners();
                _minFrame.Transform(TransformObject.Translation(-_minFrame.XAxis * minCorners[0].DistanceTo(minCorners[1]) / 2));
                _minFrame.Translate(_minFrame.YAxis / 2 * size);

                var maxCorners = new Rhino.Display.Text3d(maxText, Plane.WorldXY, size).BoundingBox.GetCorners();
                _maxFrame.Transform(TransformObject.Translation(-_maxFrame.XAxis * maxCorners[0].DistanceTo(maxCorners[1]) / 2));
                _maxFrame.Translate(_maxFrame.YAxis / 2 * size);
            }
            pipeline.Draw3dText(minText, EmphasisColor, _minFrame, size, FontFamily.GenericSansSerif.Name);
            pipeline.Draw3dText(maxText, EmphasisColor, _maxFrame, size, FontFamily.GenericSansSerif.Name);
        }
        /// <summary>
        /// Casts a ray from the frame origin at the given angle about its Z and puts a tick at each
        /// spiral crossing. The tick runs along the ray, or along Z when vertical is set, and has
        /// length size.
        /// </summary>
        private static IEnumerable<Line> CreateTicks(Plane frame, double angle, Curve curve, double size, bool onlyFirst, bool onlyLast, bool vertical)
        {
            var ticks = new List<Line>();
            // Rotates a copy so the caller's frame stays unchanged.
            var rotationAxis = new Plane(frame);
            rotationAxis.Rotate(angle, rotationAxis.ZAxis);
            // The ray is 10,000,000 long so it crosses every turn of the spiral. The active
            // document's absolute tolerance serves as both tolerances, so a document must be open.
            var curves = Intersection.CurveCurve(new LineCurve(new Line(rotationAxis.Origin, rotationAxis.XAxis, 10000000)), curve, 
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            var vector = vertical ? rotationAxis.ZAxis : rotationAxis.XAxis;
            // No crossing means no ticks, and the result is an empty list, never null.
            if (curves == null || curves.Count == 0)
                return ticks;
            // onlyFirst wins over onlyLast. With neither flag set, every crossing gets a tick,
            // each starting at the crossing's point on the ray.
            if (onlyFirst)
                ticks.Add(new Line(curves[0].PointA, vector, size));
            else if (onlyLast)
                ticks.Add(new Line(curves[curves.Count - 1].PointA, vector, size));
            else
                ticks.AddRange(curves.Select(e => new Line(e.PointA, vector, size)));
            return ticks;
        }

        #endregion Revolute axis
    }
}
