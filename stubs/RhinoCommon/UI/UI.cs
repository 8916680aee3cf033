// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: mouse callbacks and gumballs.
// There is no mouse over a Rhino view here: callbacks are called only when something raises them.
using System;
using System.Drawing;
using System.Windows.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace Rhino.UI
{
    public class MouseCallbackEventArgs : EventArgs
    {
        public MouseCallbackEventArgs(RhinoView view, MouseButtons button, System.Drawing.Point viewportPoint) { View = view; Button = button; ViewportPoint = viewportPoint; }
        public RhinoView View { get; }
        public MouseButtons Button { get; }
        public System.Drawing.Point ViewportPoint { get; }
        public bool Cancel { get; set; }
    }

    public abstract class MouseCallback
    {
        public bool Enabled { get; set; }

        protected virtual void OnMouseDown(MouseCallbackEventArgs e) { }
        protected virtual void OnMouseMove(MouseCallbackEventArgs e) { }
        protected virtual void OnMouseUp(MouseCallbackEventArgs e) { }
        protected virtual void OnMouseDoubleClick(MouseCallbackEventArgs e) { }
        protected virtual void OnEndMouseDown(MouseCallbackEventArgs e) { }
        protected virtual void OnEndMouseMove(MouseCallbackEventArgs e) { }
        protected virtual void OnEndMouseUp(MouseCallbackEventArgs e) { }
        protected virtual void OnMouseEnter(MouseCallbackEventArgs e) { }
        protected virtual void OnMouseLeave(MouseCallbackEventArgs e) { }
        protected virtual void OnMouseHover(MouseCallbackEventArgs e) { }
    }

    public static class Dialogs
    {
    }
}

namespace Rhino.UI.Gumball
{
    public enum GumballMode { None = 0, Menu = 1, TranslateFree = 2, TranslateX = 3, TranslateY = 4, TranslateZ = 5, TranslateXY = 6, TranslateYZ = 7, TranslateZX = 8, RotateX = 9, RotateY = 10, RotateZ = 11, ScaleX = 12, ScaleY = 13, ScaleZ = 14, ScaleXY = 15, ScaleYZ = 16, ScaleZX = 17, ExtrudeX = 18, ExtrudeY = 19, ExtrudeZ = 20, Relocate = 21 }

    public struct GumballFrame
    {
        public Plane Plane { get; set; }
        public Vector3d ScaleGripDistance { get; set; }
    }

    public class GumballObject : IDisposable
    {
        public GumballFrame Frame { get; set; } = new GumballFrame { Plane = Plane.WorldXY, ScaleGripDistance = new Vector3d(1, 1, 1) };
        public BoundingBox BoundingBox { get; private set; } = BoundingBox.Empty;
        public bool SetFromPlane(Plane plane) { Frame = new GumballFrame { Plane = plane, ScaleGripDistance = Frame.ScaleGripDistance }; return true; }
        public void Dispose() { }
    }

    public class GumballAppearanceSettings
    {
        public int FreeTranslate { get; set; }
        public Color ColorX { get; set; } = Color.Red;
        public Color ColorY { get; set; } = Color.Green;
        public Color ColorZ { get; set; } = Color.Blue;
        public int AxisThickness { get; set; } = 1;
        public int ArcThickness { get; set; } = 1;
        public int Radius { get; set; } = 40;
        public int ArrowHeadLength { get; set; } = 10;
        public int ArrowHeadWidth { get; set; } = 3;
        public int PlanarTranslationGripCorner { get; set; } = 17;
        public int PlanarTranslationGripSize { get; set; } = 15;
        public bool RelocateEnabled { get; set; }
        public bool RotateXEnabled { get; set; } = true;
        public bool RotateYEnabled { get; set; } = true;
        public bool RotateZEnabled { get; set; } = true;
        public bool ScaleXEnabled { get; set; } = true;
        public bool ScaleYEnabled { get; set; } = true;
        public bool ScaleZEnabled { get; set; } = true;
        public bool TranslateXEnabled { get; set; } = true;
        public bool TranslateYEnabled { get; set; } = true;
        public bool TranslateZEnabled { get; set; } = true;
        public bool TranslateXYEnabled { get; set; } = true;
        public bool TranslateYZEnabled { get; set; } = true;
        public bool TranslateZXEnabled { get; set; } = true;
    }

    public class GumballPickResult
    {
        public GumballMode Mode { get; internal set; } = GumballMode.None;
        public void SetToDefault() => Mode = GumballMode.None;
    }

    /// <summary>
    /// Shows a gumball in the views. Dragging moves <see cref="Gumball"/> (the dragged copy); the base gumball keeps
    /// the resting state. A pick picks the translation along the axis nearest the pick line.
    /// </summary>
    public class GumballDisplayConduit : DisplayConduit, IDisposable
    {
        Line _pickLine;
        Point3d _pickPoint;

        public GumballObject BaseGumball { get; private set; } = new GumballObject();
        public GumballObject Gumball { get; private set; } = new GumballObject();
        public GumballPickResult PickResult { get; } = new GumballPickResult();
        public Transform TotalTransform { get; private set; } = Transform.Identity;

        public void SetBaseGumball(GumballObject gumball) => SetBaseGumball(gumball, null);

        public void SetBaseGumball(GumballObject gumball, GumballAppearanceSettings appearanceSettings)
        {
            BaseGumball = gumball ?? new GumballObject();
            Gumball = new GumballObject { Frame = BaseGumball.Frame };
            TotalTransform = Transform.Identity;
            PickResult.SetToDefault();
        }

        public bool PickGumball(PickContext pickContext, GetPoint getPoint)
        {
            PickResult.SetToDefault();
            if (pickContext == null) return false;
            var plane = Gumball.Frame.Plane;
            var axes = new[] { (GumballMode.TranslateX, plane.XAxis), (GumballMode.TranslateY, plane.YAxis), (GumballMode.TranslateZ, plane.ZAxis) };
            double best = double.MaxValue;
            foreach (var (mode, axis) in axes)
            {
                var segment = new Line(plane.Origin, plane.Origin + axis);
                Geometry.Intersect.Intersection.LineLine(segment, pickContext.PickLine, out var a, out var b);
                if (!RhinoMath.IsValidDouble(a) || a < 0 || a > 1) continue;
                var d = segment.PointAt(a).DistanceTo(pickContext.PickLine.PointAt(b));
                if (d < best && d <= 0.1) { best = d; PickResult.Mode = mode; _pickLine = segment; _pickPoint = segment.PointAt(a); }
            }
            return PickResult.Mode != GumballMode.None;
        }

        public void CheckShiftAndControlKeys() { }

        public bool UpdateGumball(Point3d point, Line worldLine)
        {
            if (PickResult.Mode == GumballMode.None) return false;
            var t = _pickLine.ClosestParameter(point);
            var moved = _pickLine.PointAt(t);
            TotalTransform = Transform.Translation(moved - _pickPoint);
            var plane = BaseGumball.Frame.Plane;
            plane.Transform(TotalTransform);
            Gumball.SetFromPlane(plane);
            return true;
        }

        public void Dispose() => Enabled = false;
    }
}

namespace Rhino.PlugIns
{
    /// <summary>A Rhino plug-in. No plug-in is installed in this host: none exists and none loads.</summary>
    public abstract class PlugIn
    {
        public static bool PlugInExists(Guid id, out bool loaded, out bool loadProtected)
        {
            loaded = false;
            loadProtected = false;
            return false;
        }

        public static bool LoadPlugIn(Guid pluginId) => false;
        public static PlugIn Find(Guid pluginId) => null;

        public Guid Id => GetType().GUID;
        public string Name => GetType().Assembly.GetName().Name;
    }
}

namespace Rhino.ApplicationSettings
{
    [Flags]
    public enum OsnapModes { None = 0, Near = 2, Focus = 8, Center = 0x20, Vertex = 0x40, Knot = 0x80, Quadrant = 0x200, Midpoint = 0x800, Intersection = 0x2000, End = 0x20000, Perpendicular = 0x80000, Tangent = 0x200000, Point = 0x8000000 }

    public class ModelAidSettingsState
    {
        public OsnapModes OsnapModes { get; set; }
        public bool Osnap { get; set; }
        public bool Ortho { get; set; }
        public bool GridSnap { get; set; }
        public bool Planar { get; set; }
    }

    public static class ModelAidSettings
    {
        public static OsnapModes OsnapModes { get; set; }
        public static bool Osnap { get; set; } = true;
        public static bool Ortho { get; set; }
        public static bool GridSnap { get; set; }
        public static bool Planar { get; set; }
        public static ModelAidSettingsState GetCurrentState() => new ModelAidSettingsState { OsnapModes = OsnapModes, Osnap = Osnap, Ortho = Ortho, GridSnap = GridSnap, Planar = Planar };
    }

    public class AppearanceSettingsState
    {
        public Color ViewportBackgroundColor { get; set; } = Color.FromArgb(190, 190, 190);
        public Color DefaultObjectColor { get; set; } = Color.Black;
        public Color SelectedObjectColor { get; set; } = Color.Yellow;
    }

    public static class AppearanceSettings
    {
        static AppearanceSettingsState _state = new AppearanceSettingsState();
        public static AppearanceSettingsState GetCurrentState() => _state;
        public static Color ViewportBackgroundColor { get => _state.ViewportBackgroundColor; set => _state.ViewportBackgroundColor = value; }
        public static Color SelectedObjectColor { get => _state.SelectedObjectColor; set => _state.SelectedObjectColor = value; }
        public static Color DefaultObjectColor { get => _state.DefaultObjectColor; set => _state.DefaultObjectColor = value; }
    }
}

namespace Rhino.FileIO
{
    public class SerializationOptions
    {
        public int RhinoVersion { get; set; } = 7;
    }
}

namespace Rhino.Render
{
    public abstract class RenderContent
    {
        public string Name { get; set; }
        public Guid Id { get; } = Guid.NewGuid();
    }

    public class RenderMaterial : RenderContent
    {
    }
}
