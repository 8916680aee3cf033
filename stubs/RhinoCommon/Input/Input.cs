// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: interactive getters and picking.
// There is no user at a Rhino window here: a getter keeps its settings, and running it returns Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Input
{
    public enum GetResult { NoResult = 0, Cancel = 1, Nothing = 2, Option = 3, Number = 4, Color = 5, Undo = 6, Miss = 7, Point = 8, Point2d = 9, Line2d = 10, Rectangle2d = 11, Object = 12, String = 13, CustomMessage = 14, Timeout = 15, Circle = 16, Plane = 17, Cylinder = 18, Sphere = 19, Angle = 20, Distance = 21, Direction = 22, Frame = 23, ExitRhino = 0x0FFFFFFF }
}

namespace Rhino.Input.Custom
{
    [Flags]
    public enum GeometryAttributeFilter : uint
    {
        WireCurve = 1, EdgeCurve = 2, ClosedCurve = 4, OpenCurve = 8, SeamEdge = 16, ManifoldEdge = 32, NonManifoldEdge = 64, MatedEdge = 112, SurfaceBoundaryEdge = 128, TrimmingBoundaryEdge = 256, BoundaryEdge = 384,
        ClosedSurface = 512, OpenSurface = 1024, ClosedPolysurface = 2048, OpenPolysurface = 4096, ClosedMesh = 8192, OpenMesh = 16384,
        BoundaryInnerLoop = 32768, MateInnerLoop = 65536, InnerLoop = 98304, BoundaryOuterLoop = 131072, MateOuterLoop = 262144, OuterLoop = 393216, SubSurface = 0x80000, AcceptAllAttributes = 0xFFFFFFFF
    }

    public delegate bool GetObjectGeometryFilter(RhinoObject rhObject, GeometryBase geometry, ComponentIndex componentIndex);

    public abstract class GetBaseClass : IDisposable
    {
        public GetResult Result() => LastResult;
        internal GetResult LastResult = GetResult.Cancel;

        public string Prompt { get; private set; }
        public void SetCommandPrompt(string prompt) => Prompt = prompt;
        public void AcceptNothing(bool enable) { }
        public void AcceptNumber(bool enable, bool acceptZero) { }
        public void AcceptPoint(bool enable) { }
        public void AcceptColor(bool enable) { }
        public void AcceptString(bool enable) { }
        public void AcceptUndo(bool enable) { }
        public void EnableTransparentCommands(bool enable) { }
        public double Number() => RhinoMath.UnsetValue;
        public Point3d Point() => Point3d.Unset;
        public Color Color() => System.Drawing.Color.Empty;
        public Result CommandResult() => LastResult == GetResult.Cancel ? Commands.Result.Cancel : LastResult == GetResult.Nothing ? Commands.Result.Nothing : Commands.Result.Success;
        public void Dispose() { }
    }

    public class GetObject : GetBaseClass
    {
        readonly List<ObjRef> _objects = new List<ObjRef>();

        public bool AlreadySelectedObjectSelect { get; set; }
        public bool BottomObjectPreference { get; set; }
        public bool ChooseOneQuestion { get; set; }
        public bool DeselectAllBeforePostSelect { get; set; }
        public bool GroupSelect { get; set; }
        public bool OneByOnePostSelect { get; set; }
        public bool SubObjectSelect { get; set; }
        public ObjectType GeometryFilter { get; set; } = ObjectType.AnyObject;
        public GeometryAttributeFilter GeometryAttributeFilter { get; set; } = GeometryAttributeFilter.AcceptAllAttributes;
        public int ObjectCount => _objects.Count;

        GetObjectGeometryFilter _customFilter;
        public void SetCustomGeometryFilter(GetObjectGeometryFilter filter) => _customFilter = filter;

        public void EnableClearObjectsOnEntry(bool enable) { }
        public void EnableHighlight(bool enable) { }
        public void EnableIgnoreGrips(bool enable) { }
        public void EnablePreSelect(bool enable, bool ignoreUnacceptablePreselectedObjects) { }
        public void EnablePostSelect(bool enable) { }
        public void SetPressEnterWhenDonePrompt(string prompt) { }

        public GetResult Get() => LastResult = GetResult.Cancel;
        public GetResult GetMultiple(int minimumNumber, int maximumNumber) => LastResult = GetResult.Cancel;
        public ObjRef Object(int index) => _objects[index];
        public ObjRef[] Objects() => _objects.ToArray();
    }

    public enum PickMode { Wireframe = 1, Shaded = 2 }
    public enum PickStyle { None = 0, PointPick = 1, WindowPick = 2, CrossingPick = 3 }

    public class PickContext : IDisposable
    {
        public RhinoView View { get; set; }
        public Line PickLine { get; set; }
        public PickStyle PickStyle { get; set; }
        public PickMode PickMode { get; set; }
        public bool PickGroupsEnabled { get; set; }
        public bool SubObjectSelectionEnabled { get; set; }
        public Transform PickTransform { get; private set; } = Transform.Identity;
        public void SetPickTransform(Transform transform) => PickTransform = transform;
        public void UpdateClippingPlanes() { }

        public void Dispose() { }
    }

    public class GetPointMouseEventArgs : EventArgs
    {
        public GetPointMouseEventArgs(RhinoViewport viewport, Point3d point, System.Drawing.Point windowPoint) { Viewport = viewport; Point = point; WindowPoint = windowPoint; }
        public RhinoViewport Viewport { get; }
        public Point3d Point { get; }
        public System.Drawing.Point WindowPoint { get; }
    }

    public class GetPointDrawEventArgs : EventArgs
    {
        public GetPointDrawEventArgs(RhinoViewport viewport, Point3d currentPoint) { Viewport = viewport; CurrentPoint = currentPoint; Display = new DisplayPipeline(viewport); }
        public RhinoViewport Viewport { get; }
        public DisplayPipeline Display { get; }
        public Point3d CurrentPoint { get; }
        public RhinoDoc RhinoDoc => RhinoDoc.ActiveDoc;
    }

    public class GetPoint : GetBaseClass
    {
        public event EventHandler<GetPointMouseEventArgs> MouseMove;
        public event EventHandler<GetPointMouseEventArgs> MouseDown;
        public event EventHandler<GetPointDrawEventArgs> DynamicDraw;

        public GetResult Get() => LastResult = GetResult.Cancel;
        public GetResult Get(bool onMouseUp) => LastResult = GetResult.Cancel;
        public GetResult Get(bool onMouseUp, bool get2DPoint) => LastResult = GetResult.Cancel;
        public ObjRef PointOnObject() => null;
        public Curve PointOnCurve(out double t) { t = RhinoMath.UnsetValue; return null; }
        public Brep PointOnBrep(out double u, out double v) { u = v = RhinoMath.UnsetValue; return null; }
        public BrepFace PointOnSurface(out double u, out double v) { u = v = RhinoMath.UnsetValue; return null; }
        public RhinoView View() => RhinoDoc.ActiveDoc.Views.ActiveView;

        protected virtual void OnMouseMove(GetPointMouseEventArgs e) => MouseMove?.Invoke(this, e);
        protected virtual void OnMouseDown(GetPointMouseEventArgs e) => MouseDown?.Invoke(this, e);
        protected virtual void OnDynamicDraw(GetPointDrawEventArgs e) => DynamicDraw?.Invoke(this, e);
        protected virtual void OnPostDrawObjects(DrawEventArgs e) { }
    }
}

namespace Rhino.Commands
{
    public enum Result { Success = 0, Cancel = 1, Nothing = 2, Failure = 3, UnknownCommand = 4, CancelModelessDialog = 5, ExitRhino = 0x0FFFFFFF }
    public enum RunMode { Interactive = 0, Scripted = 1 }

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(string englishName, Result result) { CommandEnglishName = englishName; CommandResult = result; }
        public string CommandEnglishName { get; }
        public Result CommandResult { get; }
        public RhinoDoc Document => RhinoDoc.ActiveDoc;
    }

    /// <summary>A Rhino command: runs when something calls it, raising the begin and end events around it.</summary>
    public abstract class Command
    {
        public static event EventHandler<CommandEventArgs> BeginCommand;
        public static event EventHandler<CommandEventArgs> EndCommand;

        protected Command() { }

        public abstract string EnglishName { get; }
        public virtual string LocalName => EnglishName;
        public virtual Guid Id => GetType().GUID;
        public PlugIns.PlugIn PlugIn { get; internal set; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        /// <summary>Runs the command as the host does when its name is typed.</summary>
        public Result Run(RhinoDoc doc, RunMode mode)
        {
            BeginCommand?.Invoke(this, new CommandEventArgs(EnglishName, Result.Nothing));
            var result = RunCommand(doc, mode);
            EndCommand?.Invoke(this, new CommandEventArgs(EnglishName, result));
            return result;
        }
    }
}
