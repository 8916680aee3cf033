// Stand-in for Grasshopper (the host program), not the real one: object attributes (position, bounds, selection,
// parent links). Nothing is drawn: there is no canvas here.
using System;
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel
{
    public interface IGH_Attributes : GH_ISerializable
    {
        IGH_DocumentObject DocObject { get; }
        IGH_Attributes Parent { get; set; }
        IGH_Attributes GetTopLevel { get; }
        bool IsTopLevel { get; }
        Guid InstanceGuid { get; }
        PointF Pivot { get; set; }
        RectangleF Bounds { get; set; }
        bool Selected { get; set; }
        bool HasInputGrip { get; }
        bool HasOutputGrip { get; }
        PointF InputGrip { get; }
        PointF OutputGrip { get; }
        bool AllowMessageBalloon { get; }
        bool TooltipEnabled { get; }
        string PathName { get; }
        void ExpireLayout();
        void PerformLayout();
        void NewInstanceGuid();
        void NewInstanceGuid(Guid newID);
        bool IsPickRegion(PointF point);
        bool IsPickRegion(RectangleF box, GH_PickBox method);
        bool IsMenuRegion(PointF point);
        bool IsTooltipRegion(PointF canvasPoint);
        void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToKeyDown(GH_Canvas sender, KeyEventArgs e);
        void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e);
        bool InvalidateCanvas(GH_Canvas canvas, GH_CanvasMouseEvent e);
        bool ReadOnly { get; set; }
    }

    public enum GH_PickBox { Window = 0, Crossing = 1 }

    public abstract class GH_Attributes<T> : IGH_Attributes where T : IGH_DocumentObject
    {
        bool _selected;
        Guid _instanceGuid = Guid.NewGuid();

        protected GH_Attributes(T owner) { Owner = owner; }

        public T Owner { get; }
        public IGH_DocumentObject DocObject => Owner;
        public virtual IGH_Attributes Parent { get; set; }
        public IGH_Attributes GetTopLevel
        {
            get
            {
                IGH_Attributes top = this;
                while (top.Parent != null) top = top.Parent;
                return top;
            }
        }
        public bool IsTopLevel => Parent == null;
        public Guid InstanceGuid => Owner?.InstanceGuid ?? _instanceGuid;
        public virtual PointF Pivot { get; set; }
        public virtual RectangleF Bounds { get; set; } = new RectangleF(0, 0, 50, 20);
        public virtual bool Selected
        {
            get => _selected;
            set
            {
                if (_selected == value) return;
                _selected = value;
                Owner?.OnObjectChanged(GH_ObjectEventType.Selected);
            }
        }
        public virtual bool HasInputGrip => false;
        public virtual bool HasOutputGrip => false;
        public virtual PointF InputGrip => new PointF(Bounds.Left, (Bounds.Top + Bounds.Bottom) / 2);
        public virtual PointF OutputGrip => new PointF(Bounds.Right, (Bounds.Top + Bounds.Bottom) / 2);
        public virtual bool AllowMessageBalloon => true;
        public virtual bool TooltipEnabled => true;
        public virtual string PathName => Owner?.NickName;
        public bool ReadOnly { get; set; }

        public virtual void ExpireLayout() { }
        public void PerformLayout() => Layout();
        protected virtual void Layout() => Bounds = new RectangleF(Pivot.X, Pivot.Y, Bounds.Width, Bounds.Height);

        public void NewInstanceGuid() => _instanceGuid = Guid.NewGuid();
        public void NewInstanceGuid(Guid newID) => _instanceGuid = newID;
        public virtual bool IsPickRegion(PointF point) => Bounds.Contains(point);
        public virtual bool IsPickRegion(RectangleF box, GH_PickBox method) => method == GH_PickBox.Window ? box.Contains(Bounds) : box.IntersectsWith(Bounds);
        public virtual bool IsMenuRegion(PointF point) => Bounds.Contains(point);
        public virtual bool IsTooltipRegion(PointF canvasPoint) => Bounds.Contains(canvasPoint);

        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel) { }
        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel) { }
        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToKeyDown(GH_Canvas sender, KeyEventArgs e) => GH_ObjectResponse.Ignore;
        public virtual void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e) { }
        public virtual bool InvalidateCanvas(GH_Canvas canvas, GH_CanvasMouseEvent e) => false;

        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetDrawingPointF("Pivot", Pivot);
            writer.SetDrawingRectangleF("Bounds", Bounds);
            writer.SetBoolean("Selected", Selected);
            return true;
        }

        public virtual bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("Pivot")) Pivot = reader.GetDrawingPointF("Pivot");
            if (reader.ItemExists("Bounds")) Bounds = reader.GetDrawingRectangleF("Bounds");
            var selected = false;
            if (reader.TryGetBoolean("Selected", ref selected)) _selected = selected;
            return true;
        }
    }
}

namespace Grasshopper.Kernel.Attributes
{
    public class GH_ComponentAttributes : GH_Attributes<IGH_Component>
    {
        public GH_ComponentAttributes(IGH_Component component) : base(component) { }

        public override bool HasInputGrip => false;
        public override bool HasOutputGrip => false;

        protected override void Layout()
        {
            base.Layout();
            LayoutInputParams(Owner, Bounds);
            LayoutOutputParams(Owner, Bounds);
        }

        public static void LayoutInputParams(IGH_Component owner, RectangleF componentBox)
        {
            if (owner == null) return;
            var count = owner.Params.Input.Count;
            for (int i = 0; i < count; i++)
            {
                var a = owner.Params.Input[i].Attributes;
                if (a == null) continue;
                a.Pivot = new PointF(componentBox.Left - 20, componentBox.Top + i * 20);
                a.Bounds = new RectangleF(componentBox.Left - 20, componentBox.Top + i * 20, 20, 20);
            }
        }

        public static void LayoutOutputParams(IGH_Component owner, RectangleF componentBox)
        {
            if (owner == null) return;
            var count = owner.Params.Output.Count;
            for (int i = 0; i < count; i++)
            {
                var a = owner.Params.Output[i].Attributes;
                if (a == null) continue;
                a.Pivot = new PointF(componentBox.Right, componentBox.Top + i * 20);
                a.Bounds = new RectangleF(componentBox.Right, componentBox.Top + i * 20, 20, 20);
            }
        }
    }

    public class GH_FloatingParamAttributes : GH_Attributes<IGH_Param>
    {
        public GH_FloatingParamAttributes(IGH_Param param) : base(param) { }
        public override bool HasInputGrip => true;
        public override bool HasOutputGrip => true;
    }

    /// <summary>The attributes of a component's input or output: the component's attributes are their parent.</summary>
    public class GH_LinkedParamAttributes : GH_Attributes<IGH_Param>
    {
        public GH_LinkedParamAttributes(IGH_Param param, IGH_Attributes parent) : base(param) { Parent = parent; }
        public override bool HasInputGrip => Owner.Kind == GH_ParamKind.input;
        public override bool HasOutputGrip => Owner.Kind == GH_ParamKind.output;
    }
}
