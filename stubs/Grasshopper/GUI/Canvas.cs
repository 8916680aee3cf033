// Stand-in for Grasshopper (the host program), not the real one: the editor window, the canvas and the drawing helpers
// of its GUI. They are plain Windows Forms objects: nothing of the host's drawing happens here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI.Widgets;
using Grasshopper.Kernel;

namespace Grasshopper.GUI
{
    /// <summary>The Grasshopper editor window. Making one registers it as the host's editor and makes its canvas.</summary>
    public class GH_DocumentEditor : Form
    {
        public GH_DocumentEditor()
        {
            Text = "Grasshopper";
            MainMenuStrip = new MenuStrip();
            Controls.Add(MainMenuStrip);
            Instances.DocumentEditor = this;
            Canvas = new GH_Canvas();
            Controls.Add(Canvas);
        }

        public GH_Canvas Canvas { get; }
        public ToolStrip CanvasToolbar { get; } = new ToolStrip();
        public Panel Panel1 { get; } = new Panel();
        public ToolStripItem PreviewOffButton { get; } = new ToolStripButton();
        public ToolStripComboBox ZoomComboBox { get; } = new ToolStripComboBox();
        public ToolStripMenuItem mnuRecompute { get; } = new ToolStripMenuItem("Recompute");
        public GH_Document Document => Canvas.Document;
    }

    public class GH_Toolstrip : ToolStrip
    {
        public bool ClickThrough { get; set; }
    }

    public class GH_TooltipDisplayEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public Bitmap Icon { get; set; }
    }

    public class GH_CanvasWidgetListEventArgs : EventArgs
    {
        readonly List<IGH_Widget> _widgets;
        public GH_CanvasWidgetListEventArgs(List<IGH_Widget> widgets) { _widgets = widgets; }
        public void AddWidget(IGH_Widget widget) { if (widget != null && !_widgets.Contains(widget)) _widgets.Add(widget); }
        public IList<IGH_Widget> Widgets => _widgets;
    }

    public class GH_CanvasMouseEvent : EventArgs
    {
        public GH_CanvasMouseEvent(GH_Viewport viewport, MouseEventArgs e)
        {
            Button = e.Button;
            Clicks = e.Clicks;
            ControlLocation = e.Location;
            CanvasLocation = viewport?.UnprojectPoint(e.Location) ?? e.Location;
        }

        public MouseButtons Button { get; }
        public int Clicks { get; }
        public Point ControlLocation { get; }
        public PointF CanvasLocation { get; }
    }

    public static class GH_GraphicsUtil
    {
        public static Color OffsetColour(Color colour, int offset) => Color.FromArgb(colour.A, Clamp(colour.R + offset), Clamp(colour.G + offset), Clamp(colour.B + offset));
        static int Clamp(int v) => Math.Max(0, Math.Min(255, v));
    }

    public static class GH_FontServer
    {
        public static FontFamily FamilyStandard { get; set; } = FontFamily.GenericSansSerif;
        public static Font Standard => new Font(FamilyStandard, 8f);
        public static Font NewFont(FontFamily family, float emSize) => new Font(family, emSize);
        public static Font NewFont(FontFamily family, float emSize, FontStyle style) => new Font(family, emSize, style);
        public static Font NewFont(Font prototype, float emSize) => new Font(prototype.FontFamily, emSize, prototype.Style);
        public static Font NewFont(Font prototype, FontStyle style) => new Font(prototype, style);
        /// <summary>An estimate of the text's width: each character is as wide as 0.6 of the font's size, in points.</summary>
        public static int StringWidth(string text, Font font) => (int)Math.Ceiling((text?.Length ?? 0) * font.SizeInPoints * 0.6);
    }

    public static class GH_TextRenderingConstants
    {
        public static StringFormat CenterCenter => new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        public static StringFormat StringFormat(StringAlignment horizontal, StringAlignment vertical) => new StringFormat { Alignment = horizontal, LineAlignment = vertical };
    }

    public class GH_StandardIcons
    {
        public static Bitmap UnknownObjectIcon_24x24 { get; } = new Bitmap(24, 24);
    }
}

namespace Grasshopper.GUI.Canvas
{
    public enum GH_CanvasChannel { First = 0, Groups = 10, Wires = 20, Objects = 30, Overlay = 40, Last = 50 }

    public enum GH_Palette { Normal = 0, Hidden = 1, Locked = 2, White = 3, Grey = 4, Black = 5, Transparent = 6, Warning = 7, Error = 8, Pink = 9, Brown = 10, Blue = 11 }

    public class GH_PaletteStyle
    {
        public GH_PaletteStyle(Color fill) : this(fill, Color.Black, Color.Black) { }
        public GH_PaletteStyle(Color fill, Color edge) : this(fill, edge, Color.Black) { }
        public GH_PaletteStyle(Color fill, Color edge, Color text) { Fill = fill; Edge = edge; Text = text; }
        public Color Fill { get; set; }
        public Color Edge { get; set; }
        public Color Text { get; set; }
    }

    public static class GH_Skin
    {
        public static GH_PaletteStyle palette_normal_standard = new GH_PaletteStyle(Color.FromArgb(200, 200, 200), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_normal_selected = new GH_PaletteStyle(Color.FromArgb(139, 203, 69), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_black_standard = new GH_PaletteStyle(Color.FromArgb(32, 32, 32), Color.Black, Color.White);
        public static GH_PaletteStyle palette_black_selected = new GH_PaletteStyle(Color.FromArgb(64, 64, 64), Color.Black, Color.White);
        public static GH_PaletteStyle palette_grey_standard = new GH_PaletteStyle(Color.FromArgb(128, 128, 128), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_grey_selected = new GH_PaletteStyle(Color.FromArgb(160, 160, 160), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_white_standard = new GH_PaletteStyle(Color.White, Color.Black, Color.Black);
        public static GH_PaletteStyle palette_white_selected = new GH_PaletteStyle(Color.FromArgb(139, 203, 69), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_hidden_standard = new GH_PaletteStyle(Color.FromArgb(140, 140, 140), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_locked_standard = new GH_PaletteStyle(Color.FromArgb(90, 90, 90), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_warning_standard = new GH_PaletteStyle(Color.FromArgb(255, 140, 20), Color.Black, Color.Black);
        public static GH_PaletteStyle palette_error_standard = new GH_PaletteStyle(Color.FromArgb(200, 0, 0), Color.Black, Color.White);
        public static Color group_back = Color.FromArgb(150, 170, 135, 226);
    }

    public delegate void GH_CanvasDocumentChangedEventHandler(GH_Canvas sender, GH_CanvasDocumentChangedEventArgs e);
    public delegate void GH_CanvasWidgetListEventHandler(object sender, GH_CanvasWidgetListEventArgs e);

    public class GH_CanvasDocumentChangedEventArgs : EventArgs
    {
        public GH_CanvasDocumentChangedEventArgs(GH_Document oldDocument, GH_Document newDocument) { OldDocument = oldDocument; NewDocument = newDocument; }
        public GH_Document OldDocument { get; }
        public GH_Document NewDocument { get; }
    }

    /// <summary>The canvas of the editor: shows a document. Making one raises the host's canvas-created event.</summary>
    public class GH_Canvas : UserControl
    {
        public const int ZoomFadeLow = 150;

        GH_Document _document;
        readonly List<IGH_Widget> _widgets = new List<IGH_Widget>();

        public static event GH_CanvasWidgetListEventHandler WidgetListCreated;
        public event GH_CanvasDocumentChangedEventHandler DocumentChanged;

        public GH_Canvas()
        {
            Viewport = new GH_Viewport(this);
            WidgetListCreated?.Invoke(this, new GH_CanvasWidgetListEventArgs(_widgets));
            Instances.OnCanvasCreated(this);
        }

        public GH_Viewport Viewport { get; }
        public IList<IGH_Widget> Widgets => _widgets;
        public bool IsDocument => _document != null;
        public GH_Document Document
        {
            get => _document;
            set
            {
                if (ReferenceEquals(_document, value)) return;
                var old = _document;
                _document = value;
                DocumentChanged?.Invoke(this, new GH_CanvasDocumentChangedEventArgs(old, value));
            }
        }

        public Graphics Graphics { get; private set; }
        public PointF CursorCanvasPosition => Viewport.UnprojectPoint(PointToClient(Cursor.Position));
        public void ScheduleRegen(int delay) { }
        public void SetSmartTextRenderingHint() { }
    }

    public class GH_Viewport
    {
        readonly Control _owner;
        public GH_Viewport(Control owner) { _owner = owner; }

        public float Zoom { get; set; } = 1f;
        public PointF Tx { get; set; }
        public Rectangle ScreenPort => _owner?.ClientRectangle ?? Rectangle.Empty;
        public RectangleF VisibleRegion => new RectangleF(-Tx.X / Zoom, -Tx.Y / Zoom, ScreenPort.Width / Zoom, ScreenPort.Height / Zoom);
        public PointF MidPoint
        {
            get => new PointF(VisibleRegion.X + VisibleRegion.Width / 2, VisibleRegion.Y + VisibleRegion.Height / 2);
            set => Tx = new PointF(ScreenPort.Width / 2f - value.X * Zoom, ScreenPort.Height / 2f - value.Y * Zoom);
        }
        public bool IsVisible(ref RectangleF box, float padding) => VisibleRegion.IntersectsWith(RectangleF.Inflate(box, padding, padding));
        public PointF UnprojectPoint(PointF point) => new PointF((point.X - Tx.X) / Zoom, (point.Y - Tx.Y) / Zoom);
    }

    public enum GH_NamedViewType { focus = 0, @fixed = 1 }

    public class GH_NamedView
    {
        public GH_NamedView(string name, PointF point, float zoom, GH_NamedViewType type) { Name = name; Point = point; Zoom = zoom; Type = type; }
        public string Name { get; set; }
        public PointF Point { get; set; }
        public float Zoom { get; set; }
        public GH_NamedViewType Type { get; set; }

        /// <summary>Moves the canvas's view here at once; there is no animation.</summary>
        public void SetToViewport(GH_Canvas canvas, int duration)
        {
            if (canvas == null) return;
            canvas.Viewport.Zoom = Zoom;
            canvas.Viewport.MidPoint = Point;
        }
    }

    /// <summary>A rounded box drawn around objects on the canvas; it keeps its geometry and draws nothing.</summary>
    public class GH_Capsule : IDisposable
    {
        GH_Capsule(RectangleF box, GH_Palette palette) { Box = Rectangle.Round(box); Palette = palette; RenderEngine = new GH_CapsuleRenderEngine(this); }

        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette) => new GH_Capsule(box, palette);
        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette, int radius, int highlight) => new GH_Capsule(box, palette);

        public Rectangle Box { get; }
        public GH_Palette Palette { get; }
        public string Text { get; set; }
        public Font Font { get; set; } = GH_FontServer.Standard;
        public GH_CapsuleRenderEngine RenderEngine { get; }
        public GraphicsPath OutlineShape
        {
            get
            {
                var path = new GraphicsPath();
                path.AddRectangle(Box);
                return path;
            }
        }

        public void AddOutputGrip(float y) { }
        public void AddOutputGrip(PointF point) { }
        public void Render(Graphics graphics, bool selected, bool locked, bool hidden) { }
        public void Render(Graphics graphics, Color colour) { }
        public void Render(Graphics graphics, GH_PaletteStyle style) { }
        public void Render(Graphics graphics, Image icon, GH_PaletteStyle style) { }
        public void Dispose() { }
    }

    public class GH_CapsuleRenderEngine
    {
        internal GH_CapsuleRenderEngine(GH_Capsule capsule) { Capsule = capsule; }
        public GH_Capsule Capsule { get; }

        public static GH_PaletteStyle GetImpliedStyle(GH_Palette palette, IGH_Attributes attributes) => GetImpliedStyle(palette, attributes?.Selected ?? false, (attributes?.DocObject as IGH_ActiveObject)?.Locked ?? false, false);

        public static GH_PaletteStyle GetImpliedStyle(GH_Palette palette, bool selected, bool locked, bool warning)
        {
            if (locked) return GH_Skin.palette_locked_standard;
            switch (palette)
            {
                case GH_Palette.Black: return selected ? GH_Skin.palette_black_selected : GH_Skin.palette_black_standard;
                case GH_Palette.White: return selected ? GH_Skin.palette_white_selected : GH_Skin.palette_white_standard;
                case GH_Palette.Grey: return selected ? GH_Skin.palette_grey_selected : GH_Skin.palette_grey_standard;
                case GH_Palette.Warning: return GH_Skin.palette_warning_standard;
                case GH_Palette.Error: return GH_Skin.palette_error_standard;
                case GH_Palette.Hidden: return GH_Skin.palette_hidden_standard;
                default: return selected ? GH_Skin.palette_normal_selected : GH_Skin.palette_normal_standard;
            }
        }

        public void RenderBackground(Graphics graphics, float zoom, GH_PaletteStyle style) { }
        public void RenderGrips(Graphics graphics) { }
        public void RenderHighlight(Graphics graphics) { }
        public void RenderOutlines(Graphics graphics, float zoom, GH_PaletteStyle style) { }
    }
}

namespace Grasshopper.GUI.Widgets
{
    public interface IGH_Widget
    {
        string Name { get; }
        string Description { get; }
        Bitmap Icon_24x24 { get; }
        bool Visible { get; set; }
        string TooltipText { get; }
        GH_Canvas Owner { get; set; }
        bool Contains(Point ptControl, PointF ptCanvas);
        void Render(GH_Canvas canvas);
        GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e);
        GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e);
        void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e);
        void AppendToMenu(ToolStripDropDownMenu menu);
    }

    public abstract class GH_Widget : IGH_Widget
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract Bitmap Icon_24x24 { get; }
        public abstract bool Visible { get; set; }
        public virtual string TooltipText => Description;
        public GH_Canvas Owner { get; set; }
        public virtual bool Contains(Point ptControl, PointF ptCanvas) => false;
        public virtual void Render(GH_Canvas canvas) { }
        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public virtual void SetupTooltip(PointF canvasPoint, GH_TooltipDisplayEventArgs e) { }
        public virtual void AppendToMenu(ToolStripDropDownMenu menu) { }
    }
}

namespace Grasshopper.GUI.Ribbon
{
    public class GH_LayoutItem
    {
        public GH_LayoutItem(Guid id, GH_Exposure exposure) { Id = id; Exposure = exposure; }
        public Guid Id { get; set; }
        public GH_Exposure Exposure { get; set; }
    }

    public class GH_LayoutPanel
    {
        public GH_LayoutPanel(string name) { Name = name; }
        public string Name { get; set; }
        public List<GH_LayoutItem> Items { get; } = new List<GH_LayoutItem>();
    }

    public class GH_LayoutTab
    {
        public GH_LayoutTab(string name) { Name = name; }
        public string Name { get; set; }
        public List<GH_LayoutPanel> Panels { get; } = new List<GH_LayoutPanel>();
    }
}

namespace Grasshopper.GUI.Alignment
{
    public enum GH_Align { None = 0, Left = 1, Center = 2, Right = 3, Top = 4, Middle = 5, Bottom = 6 }
    public enum GH_Distribute { None = 0, Horizontal = 1, Vertical = 2 }
}
