// Stand-in for Grasshopper (the host program), not the real one: document objects, active objects and their messages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_InstanceDescription
    {
        string Name { get; set; }
        string NickName { get; set; }
        string Description { get; set; }
        string Category { get; set; }
        string SubCategory { get; set; }
        Guid InstanceGuid { get; }
        bool HasCategory { get; }
        bool HasSubCategory { get; }
        void NewInstanceGuid();
        void NewInstanceGuid(Guid uuid);
    }

    public class GH_InstanceDescription : IGH_InstanceDescription
    {
        Guid _instanceGuid = Guid.NewGuid();
        string _name, _nickName, _description, _category, _subCategory;

        public GH_InstanceDescription() { }

        public GH_InstanceDescription(IGH_InstanceDescription other)
        {
            if (other == null) return;
            _name = other.Name; _nickName = other.NickName; _description = other.Description; _category = other.Category; _subCategory = other.SubCategory;
        }

        public GH_InstanceDescription(string name, string nickname, string description, string category, string subCategory)
        {
            _name = name; _nickName = nickname; _description = description; _category = category; _subCategory = subCategory;
        }

        public virtual string Name { get => _name; set => _name = value; }
        public virtual string NickName { get => _nickName; set => _nickName = value; }
        public virtual string Description { get => _description; set => _description = value; }
        public virtual string Category { get => _category; set => _category = value; }
        public virtual string SubCategory { get => _subCategory; set => _subCategory = value; }
        public Guid InstanceGuid => _instanceGuid;
        public bool HasCategory => !string.IsNullOrEmpty(Category);
        public bool HasSubCategory => !string.IsNullOrEmpty(SubCategory);
        public void NewInstanceGuid() => _instanceGuid = Guid.NewGuid();
        public void NewInstanceGuid(Guid uuid) => _instanceGuid = uuid;
        public override string ToString() => Name;
    }

    public interface IGH_DocumentObject : IGH_InstanceDescription, GH_ISerializable
    {
        Guid ComponentGuid { get; }
        IGH_Attributes Attributes { get; set; }
        Bitmap Icon_24x24 { get; }
        Bitmap Icon_24x24_Locked { get; }
        GH_Exposure Exposure { get; }
        bool Obsolete { get; }
        bool IconDisplayMode_Set { get; }
        bool IsValid { get; }
        string IsValidWhyNot { get; }
        event GH_ObjectChangedEventHandler ObjectChanged;
        event GH_SolutionExpiredEventHandler SolutionExpired;
        GH_Document OnPingDocument();
        void CreateAttributes();
        void ExpireSolution(bool recompute);
        void ExpirePreview(bool redraw);
        void AddedToDocument(GH_Document document);
        void RemovedFromDocument(GH_Document document);
        void MovedBetweenDocuments(GH_Document oldDocument, GH_Document newDocument);
        void DocumentContextChanged(GH_Document document, GH_DocumentContext context);
        bool AppendMenuItems(ToolStripDropDown menu);
        bool IsMenuRegion(PointF point);
        void OnObjectChanged(GH_ObjectEventType eventType);
        void OnObjectChanged(GH_ObjectEventType eventType, object tag);
        void OnDisplayExpired(bool redraw);
        void TriggerAutoSave();
        void TriggerAutoSave(Guid id);
        void RecordUndoEvent(string undoName);
        void RecordUndoEvent(Undo.GH_UndoRecord record);
    }

    /// <summary>The base of every object a document holds.</summary>
    public abstract class GH_DocumentObject : GH_InstanceDescription, IGH_DocumentObject
    {
        IGH_Attributes _attributes;
        internal GH_Document Document;
        static readonly Bitmap BlankIcon = new Bitmap(24, 24);

        protected GH_DocumentObject(IGH_InstanceDescription tag) : base(tag) { PostConstructor(); }
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { PostConstructor(); }

        /// <summary>Runs from the constructor, before the derived class's constructor body, as in the host.</summary>
        protected virtual void PostConstructor() => CreateAttributes();

        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        public virtual bool Obsolete => GetType().GetCustomAttributes(typeof(ObsoleteAttribute), true).Length > 0;
        public virtual bool IsValid => true;
        public virtual string IsValidWhyNot => string.Empty;
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon ?? BlankIcon;
        public Bitmap Icon_24x24_Locked => Icon_24x24;
        public bool IconDisplayMode_Set => false;
        public GH_IconDisplayMode IconDisplayMode { get; set; }

        public IGH_Attributes Attributes
        {
            get => _attributes;
            set
            {
                _attributes = value;
                OnAttributesReplaced();
            }
        }

        internal virtual void OnAttributesReplaced() { }

        public event GH_ObjectChangedEventHandler ObjectChanged;
        public event GH_SolutionExpiredEventHandler SolutionExpired;
        public event EventHandler DisplayExpired;

        public abstract void CreateAttributes();

        public virtual GH_Document OnPingDocument()
        {
            if (Document != null) return Document;
            var top = Attributes?.GetTopLevel?.DocObject;
            if (top is GH_DocumentObject o && !ReferenceEquals(o, this)) return o.OnPingDocument();
            return null;
        }

        public virtual void ExpireSolution(bool recompute)
        {
            SolutionExpired?.Invoke(this, new GH_SolutionExpiredEventArgs(recompute));
            if (recompute) OnPingDocument()?.NewSolution(false);
        }

        public virtual void ExpirePreview(bool redraw) => OnDisplayExpired(redraw);
        public virtual void AddedToDocument(GH_Document document) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
        public virtual void MovedBetweenDocuments(GH_Document oldDocument, GH_Document newDocument) { }
        public virtual void DocumentContextChanged(GH_Document document, GH_DocumentContext context) { }
        public virtual bool IsMenuRegion(PointF point) => Attributes?.Bounds.Contains(point) ?? false;

        public void OnObjectChanged(GH_ObjectEventType eventType) => OnObjectChanged(eventType, null);
        public void OnObjectChanged(GH_ObjectEventType eventType, object tag) => ObjectChanged?.Invoke(this, new GH_ObjectChangedEventArgs(eventType, tag));
        public void OnObjectChanged(GH_ObjectChangedEventArgs e) => ObjectChanged?.Invoke(this, e);
        public void OnDisplayExpired(bool redraw) => DisplayExpired?.Invoke(this, EventArgs.Empty);
        public void OnSolutionExpired(bool recompute) => SolutionExpired?.Invoke(this, new GH_SolutionExpiredEventArgs(recompute));
        public void TriggerAutoSave() { }
        public void TriggerAutoSave(Guid id) { }
        public void TriggerAutoSave(GH_AutoSaveTrigger trigger, Guid id) { }
        public void RecordUndoEvent(string undoName) => OnPingDocument()?.UndoUtil.RecordGenericObjectEvent(undoName, this);
        public void RecordUndoEvent(Undo.GH_UndoRecord record) => OnPingDocument()?.UndoServer.PushUndoRecord(record);
        public Guid RecordUndoEvent(string undoName, Undo.IGH_UndoAction action)
        {
            var record = new Undo.GH_UndoRecord(undoName, action);
            RecordUndoEvent(record);
            return record.Guid;
        }

        public virtual bool AppendMenuItems(ToolStripDropDown menu)
        {
            Menu_AppendObjectName(menu);
            AppendAdditionalMenuItems(menu);
            Menu_AppendObjectHelp(menu);
            return true;
        }

        public virtual void AppendAdditionalMenuItems(ToolStripDropDown menu) { }

        protected virtual void Menu_AppendObjectName(ToolStripDropDown menu) => Menu_AppendItem(menu, NickName);
        protected void Menu_AppendObjectNameEx(ToolStripDropDown menu) => Menu_AppendObjectName(menu);
        protected virtual void Menu_AppendObjectHelp(ToolStripDropDown menu) => Menu_AppendItem(menu, "Help...");
        protected virtual void Menu_AppendPreviewItem(ToolStripDropDown menu) => Menu_AppendItem(menu, "Preview");
        protected virtual void Menu_AppendEnableItem(ToolStripDropDown menu) => Menu_AppendItem(menu, "Enabled");
        protected virtual void Menu_AppendRuntimeMessages(ToolStripDropDown menu) { }
        protected virtual void Menu_AppendBakeItem(ToolStripDropDown menu) => Menu_AppendItem(menu, "Bake...");
        protected virtual void Menu_AppendWarningsAndErrors(ToolStripDropDown menu) { }

        public static ToolStripSeparator Menu_AppendSeparator(ToolStrip menu)
        {
            if (menu == null) return null;
            var separator = new ToolStripSeparator();
            menu.Items.Add(separator);
            return separator;
        }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text) => Menu_AppendItem(menu, text, null, null, true, false);
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click) => Menu_AppendItem(menu, text, click, null, true, false);
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled) => Menu_AppendItem(menu, text, click, null, enabled, false);
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked) => Menu_AppendItem(menu, text, click, null, enabled, @checked);
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, Image icon) => Menu_AppendItem(menu, text, click, icon, true, false);
        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, Image icon, object tag) { var item = Menu_AppendItem(menu, text, click, icon, true, false); item.Tag = tag; return item; }

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, Image icon, bool enabled, bool @checked)
        {
            var item = new ToolStripMenuItem(text, icon, click) { Enabled = enabled, Checked = @checked };
            menu?.Items.Add(item);
            return item;
        }

        public static bool Menu_AppendTextItem(ToolStripDropDown menu, string text, KeyEventHandler keydown, EventHandler textchanged, bool enabled) => Menu_AppendTextItem(menu, text, keydown, textchanged, enabled, 100, true) != null;

        public static ToolStripTextBox Menu_AppendTextItem(ToolStripDropDown menu, string text, KeyEventHandler keydown, EventHandler textchanged, bool enabled, int width, bool lockOnFocus)
        {
            var box = new ToolStripTextBox { Text = text, Enabled = enabled };
            if (keydown != null) box.KeyDown += keydown;
            if (textchanged != null) box.TextChanged += textchanged;
            menu?.Items.Add(box);
            return box;
        }

        public virtual bool Write(GH_IWriter writer)
        {
            writer.SetGuid("InstanceGuid", InstanceGuid);
            writer.SetString("Name", Name);
            writer.SetString("NickName", NickName);
            if (!string.IsNullOrEmpty(Description)) writer.SetString("Description", Description);
            if (Attributes != null) Attributes.Write(writer.CreateChunk("Attributes"));
            return true;
        }

        public virtual bool Read(GH_IReader reader)
        {
            var id = Guid.Empty;
            if (reader.TryGetGuid("InstanceGuid", ref id)) NewInstanceGuid(id);
            string text = null;
            if (reader.TryGetString("Name", ref text)) Name = text;
            if (reader.TryGetString("NickName", ref text)) NickName = text;
            if (reader.TryGetString("Description", ref text)) Description = text;
            var attributes = reader.FindChunk("Attributes");
            if (attributes != null && Attributes != null) Attributes.Read(attributes);
            return true;
        }

        public override string ToString() => NickName ?? Name;
    }

    public enum GH_IconDisplayMode { application = 0, icon = 1, name = 2 }
    public enum GH_AutoSaveTrigger { unknown = 0, object_added = 1, object_removed = 2, wire_event = 3, object_generic = 4 }

    public class GH_RuntimeMessage
    {
        public GH_RuntimeMessage(GH_RuntimeMessageLevel level, string message) { Level = level; Message = message; }
        public GH_RuntimeMessageLevel Level { get; }
        public string Message { get; }
        public override string ToString() => $"{Level}: {Message}";
    }

    public interface IGH_ActiveObject : IGH_DocumentObject
    {
        bool Locked { get; set; }
        bool MutableNickName { get; set; }
        GH_SolutionPhase Phase { get; set; }
        GH_RuntimeMessageLevel RuntimeMessageLevel { get; }
        TimeSpan ProcessorTime { get; }
        bool IsDataProvider { get; }
        void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text);
        IList<string> RuntimeMessages(GH_RuntimeMessageLevel level);
        void ClearRuntimeMessages();
        void ClearData();
        void CollectData();
        void ComputeData();
        bool SDKCompliancy(int exeVersion, int exeServiceRelease);
    }

    /// <summary>An object that takes part in solutions: it collects, computes and keeps runtime messages.</summary>
    public abstract class GH_ActiveObject : GH_DocumentObject, IGH_ActiveObject
    {
        readonly List<GH_RuntimeMessage> _messages = new List<GH_RuntimeMessage>();
        bool _locked;

        protected GH_ActiveObject(IGH_InstanceDescription tag) : base(tag) { }
        protected GH_ActiveObject(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { }

        public bool Locked
        {
            get => _locked;
            set
            {
                if (_locked == value) return;
                _locked = value;
                OnObjectChanged(GH_ObjectEventType.Enabled);
                OnObjectChanged(GH_ObjectEventType.Locked);
            }
        }

        public bool MutableNickName { get; set; } = true;
        public GH_SolutionPhase Phase { get; set; } = GH_SolutionPhase.Blank;
        public virtual TimeSpan ProcessorTime { get; protected set; }
        public virtual bool IsDataProvider => false;

        public GH_RuntimeMessageLevel RuntimeMessageLevel
        {
            get
            {
                lock (_messages) return _messages.Count == 0 ? GH_RuntimeMessageLevel.Blank : _messages.Max(m => m.Level);
            }
        }

        public virtual void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            lock (_messages)
            {
                if (_messages.Any(m => m.Level == level && m.Message == text)) return;
                _messages.Add(new GH_RuntimeMessage(level, text));
            }
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level)
        {
            lock (_messages) return _messages.Where(m => m.Level == level).Select(m => m.Message).ToList();
        }

        public virtual void ClearRuntimeMessages()
        {
            lock (_messages) _messages.Clear();
        }

        public virtual void ClearData()
        {
            Phase = GH_SolutionPhase.Blank;
            ClearRuntimeMessages();
        }

        public override void ExpireSolution(bool recompute)
        {
            ClearData();
            ExpireDownStreamObjects();
            base.ExpireSolution(recompute);
        }

        protected internal virtual void ExpireDownStreamObjects() { }

        public abstract void CollectData();
        public abstract void ComputeData();

        public virtual bool SDKCompliancy(int exeVersion, int exeServiceRelease) => true;

        public override bool Write(GH_IWriter writer)
        {
            writer.SetBoolean("Enabled", !Locked);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            var enabled = true;
            if (reader.TryGetBoolean("Enabled", ref enabled)) _locked = !enabled;
            return base.Read(reader);
        }
    }

    public interface IGH_PreviewObject
    {
        bool Hidden { get; set; }
        bool IsPreviewCapable { get; }
        BoundingBox ClippingBox { get; }
        void DrawViewportWires(IGH_PreviewArgs args);
        void DrawViewportMeshes(IGH_PreviewArgs args);
    }

    public interface IGH_PreviewArgs
    {
        GH_Document Document { get; }
        RhinoViewport Viewport { get; }
        DisplayPipeline Display { get; }
        Color WireColour { get; }
        Color WireColour_Selected { get; }
        DisplayMaterial ShadeMaterial { get; }
        DisplayMaterial ShadeMaterial_Selected { get; }
        MeshingParameters MeshingParameters { get; }
        int DefaultCurveThickness { get; }
        double DefaultPreviewPointRadius { get; }
    }
}
