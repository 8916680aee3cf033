// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: views, viewports, display conduits and the
// display pipeline. There is no screen here: drawing calls draw nothing, conduits are called when a view redraws.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Display
{
    public enum DefinedViewportProjection { None = 0, Top = 1, Bottom = 2, Left = 3, Right = 4, Front = 5, Back = 6, Perspective = 7, TwoPointPerspective = 8, Parallel = 9 }
    public enum PointStyle { Simple = 0, ControlPoint = 1, ActivePoint = 2, X = 3, RoundSimple = 4, RoundControlPoint = 5, RoundActivePoint = 6, Square = 7, Circle = 8, Triangle = 9, Heart = 10, Chevron = 11, Clover = 12, Tag = 13, Asterisk = 14, Pin = 15, ArrowTail = 16, ArrowTip = 17, Default = 18 }

    public class DisplayMaterial
    {
        public DisplayMaterial() { }
        public DisplayMaterial(Color diffuse) { Diffuse = diffuse; }
        public DisplayMaterial(Color diffuse, double transparency) { Diffuse = diffuse; Transparency = transparency; }
        public DisplayMaterial(Color diffuse, Color specular, Color ambient, Color emission, double shine, double transparency)
        {
            Diffuse = diffuse; Specular = specular; Ambient = ambient; Emission = emission; Shine = shine; Transparency = transparency;
        }
        public DisplayMaterial(DisplayMaterial other) : this(other.Diffuse, other.Specular, other.Ambient, other.Emission, other.Shine, other.Transparency) { IsTwoSided = other.IsTwoSided; BackDiffuse = other.BackDiffuse; }
        public DisplayMaterial(DocObjects.Material material) : this(material.DiffuseColor, material.SpecularColor, material.AmbientColor, material.EmissionColor, material.Shine, material.Transparency) { }

        public Color Diffuse { get; set; } = Color.White;
        public Color Specular { get; set; } = Color.White;
        public Color Ambient { get; set; } = Color.Black;
        public Color Emission { get; set; } = Color.Black;
        public double Shine { get; set; }
        public double Transparency { get; set; }
        public bool IsTwoSided { get; set; }
        public Color BackDiffuse { get; set; } = Color.White;
    }

    public class Text3d : IDisposable
    {
        public Text3d(string text) : this(text, Plane.WorldXY, 1.0) { }
        public Text3d(string text, Plane plane, double height) { Text = text; TextPlane = plane; Height = height; }

        public string Text { get; set; }
        public Plane TextPlane { get; set; }
        public double Height { get; set; }
        public bool Bold { get; set; }
        /// <summary>Approximates the text's extent: each character is as wide as 0.6 of the height.</summary>
        public BoundingBox BoundingBox => new BoundingBox(new[] { TextPlane.Origin, TextPlane.PointAt(Height * 0.6 * (Text?.Length ?? 0), Height) });
        public void Dispose() { }
    }

    public class DisplayModeDescription
    {
        static readonly List<DisplayModeDescription> _modes = new[] { "Wireframe", "Shaded", "Rendered", "Ghosted", "X-Ray", "Technical", "Artistic", "Pen", "Arctic" }
            .Select(n => new DisplayModeDescription { EnglishName = n, LocalName = n }).ToList();

        public Guid Id { get; } = Guid.NewGuid();
        public string EnglishName { get; private set; }
        public string LocalName { get; private set; }
        public static DisplayModeDescription FindByName(string englishName) => _modes.FirstOrDefault(m => string.Equals(m.EnglishName, englishName, StringComparison.OrdinalIgnoreCase));
    }

    public class ViewportInfo
    {
        public ViewportInfo() { }
        public ViewportInfo(RhinoViewport viewport) { CameraLocation = viewport.CameraLocation; CameraDirection = viewport.CameraDirection; CameraUp = viewport.CameraUp; IsPerspectiveProjection = viewport.IsPerspectiveProjection; }
        public Point3d CameraLocation { get; set; }
        public Vector3d CameraDirection { get; set; } = -Vector3d.ZAxis;
        public Vector3d CameraUp { get; set; } = Vector3d.YAxis;
        public bool IsPerspectiveProjection { get; set; }
        public Rectangle ScreenPort { get; set; } = new Rectangle(0, 0, 800, 600);
    }

    /// <summary>
    /// A viewport: a camera looking at the document. Its screen is a fixed 800x600 rectangle; world-to-screen follows
    /// a parallel projection along the camera direction, scaled so that the frustum's width fills the screen.
    /// </summary>
    public class RhinoViewport
    {
        internal RhinoViewport(RhinoView parent, string name, DefinedViewportProjection projection)
        {
            ParentView = parent;
            Name = name;
            SetProjection(projection, name, false);
        }

        public RhinoView ParentView { get; }
        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public Point3d CameraLocation { get; private set; } = new Point3d(0, 0, 100);
        public Vector3d CameraDirection { get; private set; } = -Vector3d.ZAxis;
        public Vector3d CameraUp { get; set; } = Vector3d.YAxis;
        public Vector3d CameraX { get { var x = Vector3d.CrossProduct(CameraDirection, CameraUp); x.Unitize(); return x; } }
        public Vector3d CameraY { get { var y = Vector3d.CrossProduct(CameraX, CameraDirection); y.Unitize(); return y; } }
        public Plane ConstructionPlane() => _cplane;
        public void SetConstructionPlane(Plane plane) => _cplane = plane;
        public bool IsPerspectiveProjection { get; private set; }
        public Rectangle Bounds => ScreenPort;
        public Rectangle ScreenPort { get; set; } = new Rectangle(0, 0, 800, 600);
        public Size Size { get => ScreenPort.Size; set => ScreenPort = new Rectangle(ScreenPort.Location, value); }
        public double FrustumWidth { get; private set; } = 100;
        public bool IsVisible(Point3d point) => true;
        public bool IsVisible(BoundingBox bbox) => true;

        Plane _cplane = Plane.WorldXY;

        public DisplayModeDescription DisplayMode { get; set; } = DisplayModeDescription.FindByName("Shaded");
        public bool WorldAxesVisible { get; set; } = true;
        public bool ConstructionGridVisible { get; set; } = true;
        public bool ConstructionAxesVisible { get; set; } = true;
        public double Camera35mmLensLength { get; set; } = 50;
        public bool ChangeToParallelProjection(bool symmetricFrustum) { IsPerspectiveProjection = false; return true; }

        public bool SetProjection(DefinedViewportProjection projection, string viewportName, bool updateConstructionPlane)
        {
            IsPerspectiveProjection = projection == DefinedViewportProjection.Perspective || projection == DefinedViewportProjection.TwoPointPerspective;
            switch (projection)
            {
                case DefinedViewportProjection.Front: CameraDirection = Vector3d.YAxis; CameraUp = Vector3d.ZAxis; break;
                case DefinedViewportProjection.Back: CameraDirection = -Vector3d.YAxis; CameraUp = Vector3d.ZAxis; break;
                case DefinedViewportProjection.Right: CameraDirection = -Vector3d.XAxis; CameraUp = Vector3d.ZAxis; break;
                case DefinedViewportProjection.Left: CameraDirection = Vector3d.XAxis; CameraUp = Vector3d.ZAxis; break;
                case DefinedViewportProjection.Bottom: CameraDirection = Vector3d.ZAxis; CameraUp = Vector3d.YAxis; break;
                case DefinedViewportProjection.Perspective: CameraDirection = new Vector3d(-1, 1, -1); CameraUp = Vector3d.ZAxis; break;
                default: CameraDirection = -Vector3d.ZAxis; CameraUp = Vector3d.YAxis; break;
            }
            if (viewportName != null) Name = viewportName;
            return true;
        }

        public bool SetViewProjection(ViewportInfo projection, bool updateTargetLocation)
        {
            IsPerspectiveProjection = projection.IsPerspectiveProjection;
            CameraLocation = projection.CameraLocation;
            CameraDirection = projection.CameraDirection;
            CameraUp = projection.CameraUp;
            return true;
        }

        /// <summary>The transform from world coordinates to the pick region around a screen point.</summary>
        public Transform GetPickTransform(System.Drawing.Point clientPoint) => GetPickTransform(new Rectangle(clientPoint.X - 1, clientPoint.Y - 1, 3, 3));
        public Transform GetPickTransform(Rectangle clientRectangle)
        {
            GetWorldToScreenScale(CameraLocation, out var scale);
            var center = ClientToWorld(new Point2d(clientRectangle.X + clientRectangle.Width / 2.0, clientRectangle.Y + clientRectangle.Height / 2.0)).From;
            return Transform.Scale(Point3d.Origin, scale) * Transform.ChangeBasis(Plane.WorldXY, new Plane(center, CameraX, CameraY));
        }

        public void SetCameraLocation(Point3d cameraLocation, bool updateTargetLocation) => CameraLocation = cameraLocation;
        public void SetCameraDirection(Vector3d cameraDirection, bool updateTargetLocation) => CameraDirection = cameraDirection;
        public void SetCameraTarget(Point3d targetLocation, bool updateCameraLocation) => CameraDirection = targetLocation - CameraLocation;

        Plane CameraPlane()
        {
            var x = Vector3d.CrossProduct(CameraDirection, CameraUp);
            return new Plane(CameraLocation, x, CameraUp);
        }

        public bool ZoomBoundingBox(BoundingBox box)
        {
            if (!box.IsValid) return false;
            var d = CameraDirection;
            d.Unitize();
            var radius = Math.Max(box.Diagonal.Length / 2, RhinoMath.SqrtEpsilon);
            CameraLocation = box.Center - d * radius * 3;
            FrustumWidth = radius * 2.2;
            return true;
        }

        public Point2d WorldToClient(Point3d worldPoint)
        {
            CameraPlane().RemapToPlaneSpace(worldPoint, out var p);
            var scale = ScreenPort.Width / FrustumWidth;
            return new Point2d(ScreenPort.Width / 2.0 + p.X * scale, ScreenPort.Height / 2.0 - p.Y * scale);
        }

        public Line ClientToWorld(Point2d clientPoint)
        {
            var scale = FrustumWidth / ScreenPort.Width;
            var plane = CameraPlane();
            var origin = plane.PointAt((clientPoint.X - ScreenPort.Width / 2.0) * scale, (ScreenPort.Height / 2.0 - clientPoint.Y) * scale);
            var d = CameraDirection;
            d.Unitize();
            return new Line(origin, origin + d * 1e6);
        }

        public Line ClientToWorld(System.Drawing.Point clientPoint) => ClientToWorld(new Point2d(clientPoint.X, clientPoint.Y));

        public bool GetWorldToScreenScale(Point3d pointInFrustum, out double pixelsPerUnit)
        {
            pixelsPerUnit = ScreenPort.Width / FrustumWidth;
            return true;
        }

        public Transform GetTransform(DocObjects.CoordinateSystem sourceSystem, DocObjects.CoordinateSystem destinationSystem) => Transform.Identity;
        public bool GetFrustumLine(double screenX, double screenY, out Line worldLine) { worldLine = ClientToWorld(new Point2d(screenX, screenY)); return true; }
    }

    public class RhinoView
    {
        internal RhinoView(RhinoDoc document, string title, DefinedViewportProjection projection, Rectangle position)
        {
            Document = document;
            MainViewport = new RhinoViewport(this, title, projection);
            ActiveViewport = MainViewport;
            if (!position.IsEmpty) MainViewport.ScreenPort = new Rectangle(0, 0, position.Width, position.Height);
        }

        public RhinoDoc Document { get; }
        public RhinoViewport MainViewport { get; }
        public RhinoViewport ActiveViewport { get; set; }
        public IntPtr Handle => IntPtr.Zero;
        public Rectangle ClientRectangle => MainViewport.ScreenPort;
        public Size Size => MainViewport.ScreenPort.Size;
        public bool Floating { get; set; }
        public DisplayPipeline DisplayPipeline => new DisplayPipeline(ActiveViewport);

        public void Redraw() => DisplayConduit.DrawAll(this);
        public Bitmap CaptureToBitmap() => new Bitmap(Math.Max(1, Size.Width), Math.Max(1, Size.Height));
        public Bitmap CaptureToBitmap(Size size) => new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
        public Bitmap CaptureToBitmap(Size size, bool grid, bool worldAxes, bool cplaneAxes) => CaptureToBitmap(size);
        public bool Close() => true;
        public Bitmap CaptureToBitmap(Size size, DisplayModeDescription mode) => CaptureToBitmap(size);
    }

    /// <summary>
    /// Draws into a viewport. There is no screen here: every drawing call draws nothing.
    /// </summary>
    public class DisplayPipeline
    {
        internal DisplayPipeline(RhinoViewport viewport) { Viewport = viewport; }

        public RhinoViewport Viewport { get; }
        public DisplayModeDescription DisplayMode => Viewport?.DisplayMode;
        public Size FrameSize => Viewport?.Size ?? Size.Empty;
        public double DefaultCurveThickness => 1;

        public void DrawPoint(Point3d point) { }
        public void DrawPoint(Point3d point, Color color) { }
        public void DrawPoint(Point3d point, PointStyle style, int radius, Color color) { }
        public void DrawPoint(Point3d point, PointStyle style, Color strokeColor, Color fillColor, float radius, float strokeWidth, float secondarySize, float rotationRadians, bool diameterIsInPixels, bool autoScaleForDpi) { }
        public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, int radius, Color color) { }
        public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, Color strokeColor, Color fillColor, float radius, float strokeWidth, float secondarySize, float rotationRadians, bool diameterIsInPixels, bool autoScaleForDpi) { }
        public void DrawPointCloud(PointCloud cloud, int size) { }
        public void DrawPointCloud(PointCloud cloud, float size) { }
        public void DrawPointCloud(PointCloud cloud, int size, Color color) { }
        public void DrawPointCloud(PointCloud cloud, float size, Color color) { }
        public void DrawLine(Line line, Color color) { }
        public void DrawLine(Line line, Color color, int thickness) { }
        public void DrawLine(Point3d from, Point3d to, Color color) { }
        public void DrawLine(Point3d from, Point3d to, Color color, int thickness) { }
        public void DrawLines(IEnumerable<Line> lines, Color color) { }
        public void DrawLines(IEnumerable<Line> lines, Color color, int thickness) { }
        public void DrawDottedLine(Line line, Color color) { }
        public void DrawDottedLine(Point3d from, Point3d to, Color color) { }
        public void DrawDottedPolyline(IEnumerable<Point3d> points, Color color, bool close) { }
        public void DrawPolyline(IEnumerable<Point3d> polyline, Color color) { }
        public void DrawPolyline(IEnumerable<Point3d> polyline, Color color, int thickness) { }
        public void DrawArrow(Line line, Color color) { }
        public void DrawArrow(Line line, Color color, double screenSize, double relativeSize) { }
        public void DrawCircle(Circle circle, Color color) { }
        public void DrawCircle(Circle circle, Color color, int thickness) { }
        public void DrawArc(Arc arc, Color color) { }
        public void DrawArc(Arc arc, Color color, int thickness) { }
        public void DrawCurve(Curve curve, Color color) { }
        public void DrawCurve(Curve curve, Color color, int thickness) { }
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) { }
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material, int[] faceIndices) { }
        public void DrawMeshWires(Mesh mesh, Color color) { }
        public void DrawMeshWires(Mesh mesh, Color color, int thickness) { }
        public void DrawBrepShaded(Brep brep, DisplayMaterial material) { }
        public void DrawBrepWires(Brep brep, Color color) { }
        public void DrawBrepWires(Brep brep, Color color, int wireDensity) { }
        public void DrawText(Text3d text, Color color) { }
        public void Draw3dText(Text3d text, Color color) { }
        public void Draw3dText(Text3d text, Color color, Plane textPlane) { }
        public void Draw3dText(Text3d text, Color color, Point3d textPlaneOrigin) { }
        public void Draw3dText(string text, Color color, Plane textPlane, double height, string fontface) { }
    }

    public class DrawEventArgs : EventArgs
    {
        internal DrawEventArgs(RhinoView view) { Viewport = view.ActiveViewport; Display = new DisplayPipeline(Viewport); Document = view.Document; }
        public RhinoViewport Viewport { get; }
        public DisplayPipeline Display { get; }
        public RhinoDoc RhinoDoc => Document;
        public RhinoDoc Document { get; }
    }

    public class CalculateBoundingBoxEventArgs : DrawEventArgs
    {
        internal CalculateBoundingBoxEventArgs(RhinoView view) : base(view) { }
        public BoundingBox BoundingBox { get; private set; } = BoundingBox.Empty;
        public void IncludeBoundingBox(BoundingBox box) { var b = BoundingBox; b.Union(box); BoundingBox = b; }
    }

    /// <summary>
    /// Draws into every view when its Enabled is on: a view's redraw calls each enabled conduit's bounding box and
    /// drawing steps in the host's order.
    /// </summary>
    public abstract class DisplayConduit
    {
        static readonly List<DisplayConduit> _enabled = new List<DisplayConduit>();
        bool _isEnabled;

        public bool Enabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                lock (_enabled)
                {
                    if (value) _enabled.Add(this);
                    else _enabled.Remove(this);
                }
            }
        }

        protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
        protected virtual void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs e) { }
        protected virtual void PreDrawObjects(DrawEventArgs e) { }
        protected virtual void PostDrawObjects(DrawEventArgs e) { }
        protected virtual void DrawForeground(DrawEventArgs e) { }
        protected virtual void DrawOverlay(DrawEventArgs e) { }

        internal static void DrawAll(RhinoView view)
        {
            DisplayConduit[] conduits;
            lock (_enabled) conduits = _enabled.ToArray();
            var bounds = new CalculateBoundingBoxEventArgs(view);
            foreach (var c in conduits) c.CalculateBoundingBox(bounds);
            var args = new DrawEventArgs(view);
            foreach (var c in conduits) c.PreDrawObjects(args);
            foreach (var c in conduits) c.PostDrawObjects(args);
            foreach (var c in conduits) c.DrawForeground(args);
            foreach (var c in conduits) c.DrawOverlay(args);
        }
    }
}

namespace Rhino.Geometry
{
    [Serializable]
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public Point2d(System.Drawing.Point point) : this(point.X, point.Y) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double DistanceTo(Point2d other) => Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
        public static Point2d Origin => new Point2d(0, 0);
        public static Point2d Unset => new Point2d(RhinoMath.UnsetValue, RhinoMath.UnsetValue);
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }
}

namespace Rhino.DocObjects
{
    public enum CoordinateSystem { World = 0, Camera = 1, Clip = 2, Screen = 3 }
}
