// Stand-in for Grasshopper (the host program), not the real one: documents and their solutions, the document server,
// document files, undo records and the table of referenced Rhino objects.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using GH_IO.Serialization;
using Grasshopper.Kernel.Undo;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// A document: the objects placed on it, in order. A solution computes every expired active object in document
    /// order; an object whose sources are expired has them computed first. Solutions scheduled during a solution run
    /// right after it; those scheduled outside one run after their delay.
    /// </summary>
    public class GH_Document : IDisposable
    {
        public delegate void GH_ScheduleDelegate(GH_Document doc);
        public delegate void SolutionStartEventHandler(object sender, GH_SolutionEventArgs e);
        public delegate void SolutionEndEventHandler(object sender, GH_SolutionEventArgs e);
        public delegate void ContextChangedEventHandler(object sender, GH_DocContextEventArgs e);
        public delegate void ObjectsAddedEventHandler(object sender, GH_DocObjectEventArgs e);
        public delegate void ObjectsDeletedEventHandler(object sender, GH_DocObjectEventArgs e);

        static bool _enableSolutions = true;
        readonly List<IGH_DocumentObject> _objects = new List<IGH_DocumentObject>();
        readonly List<GH_ScheduleDelegate> _scheduled = new List<GH_ScheduleDelegate>();
        readonly object _solutionLock = new object();
        Timer _scheduleTimer;
        GH_DocumentContext _context = GH_DocumentContext.None;
        bool _abort;

        public GH_Document()
        {
            DocumentID = Guid.NewGuid();
            UndoServer = new GH_UndoServer(this);
            UndoUtil = new GH_UndoUtil(this);
        }

        public static bool EnableSolutions { get => _enableSolutions; set => _enableSolutions = value; }

        /// <summary>There is no keyboard watch here: the escape key is never down.</summary>
        public static bool IsEscapeKeyDown() => false;

        public Guid DocumentID { get; }
        public IList<IGH_DocumentObject> Objects => _objects.AsReadOnly();
        public int ObjectCount => _objects.Count;
        public string FilePath { get; set; }
        public bool IsFilePathDefined => !string.IsNullOrEmpty(FilePath);
        public string DisplayName => IsFilePathDefined ? Path.GetFileNameWithoutExtension(FilePath) : "unnamed";
        public bool Nested => Owner != null;
        public IGH_DocumentOwner Owner { get; set; }
        public bool Enabled { get; set; } = true;
        public bool IsModified { get; private set; }
        public GH_ProcessStep SolutionState { get; private set; } = GH_ProcessStep.PostProcess;
        public int SolutionSerialNumber { get; private set; }
        public GH_PreviewFilter PreviewFilter { get; set; }
        public GH_UndoServer UndoServer { get; }
        public GH_UndoUtil UndoUtil { get; }
        public GH_DocumentContext Context => _context;
        public int SelectedCount => SelectedObjects().Count;

        public event SolutionStartEventHandler SolutionStart;
        public event SolutionEndEventHandler SolutionEnd;
        public event ContextChangedEventHandler ContextChanged;
        public event ObjectsAddedEventHandler ObjectsAdded;
        public event ObjectsDeletedEventHandler ObjectsDeleted;
        public event EventHandler ModifiedChanged;

        public void Modified()
        {
            IsModified = true;
            ModifiedChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetContext(GH_DocumentContext context) => ChangeContext(context);

        void ChangeContext(GH_DocumentContext context)
        {
            _context = context;
            foreach (var o in _objects.ToList()) o.DocumentContextChanged(this, context);
            ContextChanged?.Invoke(this, new GH_DocContextEventArgs(this, context));
        }

        public bool AddObject(IGH_DocumentObject obj, bool update) => AddObject(obj, update, _objects.Count);

        public bool AddObject(IGH_DocumentObject obj, bool update, int index)
        {
            if (obj == null || _objects.Contains(obj)) return false;
            if (_objects.Any(o => o.InstanceGuid == obj.InstanceGuid)) obj.NewInstanceGuid();
            if (obj.Attributes == null) obj.CreateAttributes();
            _objects.Insert(Math.Max(0, Math.Min(index, _objects.Count)), obj);
            if (obj is GH_DocumentObject d) d.Document = this;
            obj.AddedToDocument(this);
            ObjectsAdded?.Invoke(this, new GH_DocObjectEventArgs(this, new[] { obj }));
            Modified();
            if (update) NewSolution(false);
            return true;
        }

        public bool RemoveObject(IGH_DocumentObject obj, bool update) => RemoveObject(obj?.Attributes, update);

        public bool RemoveObject(IGH_Attributes att, bool update)
        {
            var obj = att?.DocObject;
            if (obj == null || !_objects.Remove(obj)) return false;
            Isolate(obj);
            obj.RemovedFromDocument(this);
            if (obj is GH_DocumentObject d) d.Document = null;
            ObjectsDeleted?.Invoke(this, new GH_DocObjectEventArgs(this, new[] { obj }));
            Modified();
            if (update) NewSolution(false);
            return true;
        }

        public void RemoveObjects(IEnumerable<IGH_DocumentObject> objects, bool update)
        {
            foreach (var o in objects.ToList()) RemoveObject(o, false);
            if (update) NewSolution(false);
        }

        static void Isolate(IGH_DocumentObject obj)
        {
            IEnumerable<IGH_Param> parameters = obj is IGH_Component c ? c.Params : obj is IGH_Param p ? new[] { p } : Enumerable.Empty<IGH_Param>();
            foreach (var param in parameters.ToList())
            {
                foreach (var r in param.Recipients.ToList()) r.RemoveSource(param);
                param.RemoveAllSources();
            }
        }

        public IGH_DocumentObject FindObject(Guid id, bool topLevelOnly)
        {
            foreach (var o in _objects)
            {
                if (o.InstanceGuid == id) return o;
                if (!topLevelOnly && o is IGH_Component c)
                {
                    var p = c.Params.Find(id);
                    if (p != null) return p;
                }
            }
            return null;
        }

        public IGH_DocumentObject FindObject(IGH_DocumentObject obj, bool topLevelOnly) => FindObject(obj.InstanceGuid, topLevelOnly);
        public T FindObject<T>(Guid id, bool topLevelOnly) where T : class, IGH_DocumentObject => FindObject(id, topLevelOnly) as T;

        public List<IGH_ActiveObject> ActiveObjects() => _objects.OfType<IGH_ActiveObject>().ToList();
        public List<IGH_DocumentObject> SelectedObjects() => _objects.Where(o => o.Attributes?.Selected == true).ToList();

        public GH_RelevantObjectData RelevantObjectAtPoint(PointF pt, GH_RelevantObjectFilter filter)
        {
            var hit = _objects.LastOrDefault(o => o.Attributes?.IsPickRegion(pt) == true && (filter != GH_RelevantObjectFilter.ClustersOnly || o is Special.GH_Cluster) && (filter != GH_RelevantObjectFilter.ObjectsOnly || !(o is Special.GH_Cluster)));
            return hit == null ? null : new GH_RelevantObjectData(hit);
        }

        /// <summary>Drops the cached layout of every object, so each is laid out again when next drawn.</summary>
        public void DestroyAttributeCache()
        {
            foreach (var o in _objects) o.Attributes?.ExpireLayout();
        }

        /// <summary>Forgets the Rhino objects that the document's geometry referred to.</summary>
        public void ClearReferenceTable() => ReferenceTable.Clear();
        public GH_GuidTable ReferenceTable { get; } = new GH_GuidTable();

        /// <summary>Lines the objects up along their left edges, centres or right edges, and spreads them evenly if asked.</summary>
        public void AlignObjects(GUI.Alignment.GH_Align align, GUI.Alignment.GH_Distribute distribute, IEnumerable<IGH_DocumentObject> objects)
        {
            var attributes = objects.Select(o => o?.Attributes).Where(a => a != null).ToList();
            if (attributes.Count < 2) return;
            var left = attributes.Min(a => a.Bounds.Left);
            var right = attributes.Max(a => a.Bounds.Right);
            var center = (left + right) / 2;
            foreach (var a in attributes)
            {
                float dx;
                switch (align)
                {
                    case GUI.Alignment.GH_Align.Left: dx = left - a.Bounds.Left; break;
                    case GUI.Alignment.GH_Align.Right: dx = right - a.Bounds.Right; break;
                    case GUI.Alignment.GH_Align.Center: dx = center - (a.Bounds.Left + a.Bounds.Width / 2); break;
                    default: dx = 0; break;
                }
                a.Pivot = new PointF(a.Pivot.X + dx, a.Pivot.Y);
                a.Bounds = new RectangleF(a.Bounds.X + dx, a.Bounds.Y, a.Bounds.Width, a.Bounds.Height);
            }
            if (distribute != GUI.Alignment.GH_Distribute.Vertical) return;
            var ordered = attributes.OrderBy(a => a.Bounds.Top).ToList();
            var y = ordered[0].Bounds.Top;
            foreach (var a in ordered)
            {
                var dy = y - a.Bounds.Top;
                a.Pivot = new PointF(a.Pivot.X, a.Pivot.Y + dy);
                a.Bounds = new RectangleF(a.Bounds.X, y, a.Bounds.Width, a.Bounds.Height);
                y += a.Bounds.Height + 5;
            }
        }

        /// <summary>Computes an object whose data a parameter is about to read, if it has not been computed in this solution.</summary>
        internal static void SolveUpstream(IGH_Param source)
        {
            var owner = source.Attributes?.GetTopLevel?.DocObject as IGH_ActiveObject ?? source;
            if (owner.Phase == GH_SolutionPhase.Computed || owner.Phase == GH_SolutionPhase.Failed) return;
            if (owner.Phase == GH_SolutionPhase.Collecting || owner.Phase == GH_SolutionPhase.Computing) return;
            if (owner.Locked) return;
            owner.CollectData();
            owner.ComputeData();
        }

        public void ExpireSolution()
        {
            foreach (var o in _objects.OfType<IGH_ActiveObject>()) o.ClearData();
        }

        public void RequestAbortSolution() => _abort = true;

        public void NewSolution(bool expireAllObjects) => NewSolution(expireAllObjects, GH_SolutionMode.Default);

        public void NewSolution(bool expireAllObjects, GH_SolutionMode mode)
        {
            if (!EnableSolutions || !Enabled) return;
            lock (_solutionLock)
            {
                if (SolutionState == GH_ProcessStep.Process) return;
                if (expireAllObjects) ExpireSolution();
                var timer = Stopwatch.StartNew();
                _abort = false;
                SolutionSerialNumber++;
                SolutionState = GH_ProcessStep.PreProcess;
                SolutionStart?.Invoke(this, new GH_SolutionEventArgs(this, TimeSpan.Zero));
                SolutionState = GH_ProcessStep.Process;
                try
                {
                    foreach (var o in _objects.OfType<IGH_ActiveObject>().ToList())
                    {
                        if (_abort) break;
                        if (o.Locked || o.Phase == GH_SolutionPhase.Computed || o.Phase == GH_SolutionPhase.Failed) continue;
                        try
                        {
                            o.CollectData();
                            o.ComputeData();
                        }
                        catch (Exception e)
                        {
                            // The host reports what an object throws on the object and goes on with the solution.
                            o.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
                            o.Phase = GH_SolutionPhase.Failed;
                        }
                    }
                }
                finally
                {
                    SolutionState = GH_ProcessStep.PostProcess;
                }
                timer.Stop();
                SolutionEnd?.Invoke(this, new GH_SolutionEventArgs(this, timer.Elapsed));
            }
            RunScheduled();
        }

        void RunScheduled()
        {
            GH_ScheduleDelegate[] callbacks;
            lock (_scheduled)
            {
                if (_scheduled.Count == 0) return;
                callbacks = _scheduled.ToArray();
                _scheduled.Clear();
            }
            foreach (var callback in callbacks) callback?.Invoke(this);
            NewSolution(false);
        }

        public void ScheduleSolution(int delay) => ScheduleSolution(delay, null);

        public void ScheduleSolution(int delay, GH_ScheduleDelegate callback)
        {
            lock (_scheduled) _scheduled.Add(callback);
            if (SolutionState == GH_ProcessStep.Process) return;
            _scheduleTimer?.Dispose();
            _scheduleTimer = new Timer(_ => RunScheduled(), null, Math.Max(0, delay), Timeout.Infinite);
        }

        public void DestroyObjectTable()
        {
            foreach (var o in _objects.ToList()) RemoveObject(o, false);
        }

        public void Dispose()
        {
            _scheduleTimer?.Dispose();
            ChangeContext(GH_DocumentContext.Close);
        }

        public override string ToString() => DisplayName;
    }

    public class GH_RelevantObjectData
    {
        public GH_RelevantObjectData(IGH_DocumentObject obj) { Object = obj; }
        public IGH_DocumentObject Object { get; }
        public IGH_DocumentObject TopLevelObject => Object?.Attributes?.GetTopLevel?.DocObject ?? Object;
        public IGH_Param Parameter => Object as IGH_Param;
        public bool IsParameter => Object is IGH_Param;
    }

    public interface IGH_DocumentOwner
    {
        GH_Document OwnerDocument();
        void DocumentModified(GH_Document document);
        void DocumentClosed(GH_Document document);
    }

    public class GH_DocumentServer : IEnumerable<GH_Document>
    {
        public delegate void DocumentAddedEventHandler(GH_DocumentServer sender, GH_Document doc);
        public delegate void DocumentRemovedEventHandler(GH_DocumentServer sender, GH_Document doc);

        readonly List<GH_Document> _documents = new List<GH_Document>();

        public event DocumentAddedEventHandler DocumentAdded;
        public event DocumentRemovedEventHandler DocumentRemoved;

        public GH_Document this[int index] => _documents[index];

        public void AddDocument(GH_Document document)
        {
            if (document == null || _documents.Contains(document)) return;
            _documents.Insert(0, document);
            document.SetContext(GH_DocumentContext.Loaded);
            DocumentAdded?.Invoke(this, document);
        }

        public GH_Document AddNewDocument()
        {
            var document = new GH_Document();
            AddDocument(document);
            return document;
        }

        public IEnumerator<GH_Document> GetEnumerator() => _documents.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Writes a document's objects into an archive and reads them back.</summary>
    public class GH_DocumentIO
    {
        public GH_DocumentIO() { }
        public GH_DocumentIO(GH_Document document) { Document = document; }

        public GH_Document Document { get; private set; }

        public GH_Archive ToArchive()
        {
            var archive = new GH_Archive();
            var root = archive.GetRootNode.CreateChunk("Definition");
            var objects = Document.Objects;
            root.SetInt32("ObjectCount", objects.Count);
            for (int i = 0; i < objects.Count; i++)
            {
                var chunk = root.CreateChunk("Object", i);
                chunk.SetGuid("GUID", objects[i].ComponentGuid);
                objects[i].Write(chunk.CreateChunk("Container"));
            }
            return archive;
        }

        /// <summary>Saves a copy of the document beside its file; false when the document has no file.</summary>
        public bool SaveBackup()
        {
            if (Document == null || !Document.IsFilePathDefined) return false;
            try
            {
                File.WriteAllBytes(Document.FilePath + ".bak", ToArchive().Serialize_Binary());
                return true;
            }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }
    }

    /// <summary>Rhino object ids referenced by a document's objects, and what references them.</summary>
    public class GH_GuidTable
    {
        readonly Dictionary<Guid, List<IGH_DocumentObject>> _table = new Dictionary<Guid, List<IGH_DocumentObject>>();

        public int Count => _table.Count;
        public bool Contains(Guid id) => _table.ContainsKey(id);

        public void Add(Guid id, IGH_DocumentObject obj)
        {
            if (!_table.TryGetValue(id, out var list)) _table[id] = list = new List<IGH_DocumentObject>();
            if (!list.Contains(obj)) list.Add(obj);
        }

        public IList<IGH_DocumentObject> this[Guid id] => _table.TryGetValue(id, out var list) ? list : new List<IGH_DocumentObject>();
        public void Clear() => _table.Clear();
    }
}

namespace Grasshopper.Kernel.Undo
{
    public interface IGH_UndoAction : GH_ISerializable
    {
        bool ExpiresSolution { get; }
        bool ExpiresDisplay { get; }
        GH_UndoState State { get; }
        void Undo(GH_Document doc);
        void Redo(GH_Document doc);
    }

    public enum GH_UndoState { undo = 0, redo = 1 }

    public abstract class GH_UndoAction : IGH_UndoAction
    {
        public virtual bool ExpiresSolution => false;
        public virtual bool ExpiresDisplay => true;
        public GH_UndoState State { get; private set; } = GH_UndoState.undo;

        public void Undo(GH_Document doc)
        {
            Internal_Undo(doc);
            State = GH_UndoState.redo;
        }

        public void Redo(GH_Document doc)
        {
            Internal_Redo(doc);
            State = GH_UndoState.undo;
        }

        protected abstract void Internal_Undo(GH_Document doc);
        protected abstract void Internal_Redo(GH_Document doc);
        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;
    }

    /// <summary>An undo action about one object of the document, found again by its instance id.</summary>
    public abstract class GH_ObjectUndoAction : GH_UndoAction
    {
        protected GH_ObjectUndoAction() { }
        protected GH_ObjectUndoAction(Guid objectId) { ObjectId = objectId; }

        public Guid ObjectId { get; set; }
        protected override void Internal_Undo(GH_Document doc) { var o = doc.FindObject(ObjectId, false); if (o != null) Object_Undo(doc, o); }
        protected override void Internal_Redo(GH_Document doc) { var o = doc.FindObject(ObjectId, false); if (o != null) Object_Redo(doc, o); }
        protected abstract void Object_Undo(GH_Document doc, IGH_DocumentObject obj);
        protected abstract void Object_Redo(GH_Document doc, IGH_DocumentObject obj);
    }

    /// <summary>Keeps an object's serialized state, and puts it back on undo.</summary>
    public class GH_GenericObjectAction : GH_ObjectUndoAction
    {
        GH_Archive _state = new GH_Archive();

        public GH_GenericObjectAction(IGH_DocumentObject obj) : base(obj.InstanceGuid) { _state.AppendObject(obj, "Object"); }

        void Swap(IGH_DocumentObject obj)
        {
            var current = new GH_Archive();
            current.AppendObject(obj, "Object");
            _state.ExtractObject(obj, "Object");
            _state = current;
        }

        protected override void Object_Undo(GH_Document doc, IGH_DocumentObject obj) => Swap(obj);
        protected override void Object_Redo(GH_Document doc, IGH_DocumentObject obj) => Swap(obj);
    }

    public class GH_AddObjectAction : GH_UndoAction
    {
        readonly IGH_DocumentObject _object;
        public GH_AddObjectAction(IGH_DocumentObject obj) { _object = obj; }
        public override bool ExpiresSolution => true;
        protected override void Internal_Undo(GH_Document doc) => doc.RemoveObject(_object, false);
        protected override void Internal_Redo(GH_Document doc) => doc.AddObject(_object, false);
    }

    public class GH_RemoveObjectAction : GH_UndoAction
    {
        readonly IGH_DocumentObject _object;
        public GH_RemoveObjectAction(IGH_DocumentObject obj) { _object = obj; }
        public override bool ExpiresSolution => true;
        protected override void Internal_Undo(GH_Document doc) => doc.AddObject(_object, false);
        protected override void Internal_Redo(GH_Document doc) => doc.RemoveObject(_object, false);
    }

    public class GH_UndoRecord
    {
        readonly List<IGH_UndoAction> _actions = new List<IGH_UndoAction>();

        public GH_UndoRecord() : this("Undo") { }
        public GH_UndoRecord(string name) { Name = name; }
        public GH_UndoRecord(string name, IGH_UndoAction action) : this(name) { AddAction(action); }
        public GH_UndoRecord(string name, params IGH_UndoAction[] actions) : this(name) { foreach (var a in actions) AddAction(a); }
        public GH_UndoRecord(string name, IEnumerable<IGH_UndoAction> actions) : this(name) { foreach (var a in actions) AddAction(a); }

        public string Name { get; set; }
        public Guid Guid { get; } = Guid.NewGuid();
        public DateTime Time { get; } = DateTime.Now;
        public IList<IGH_UndoAction> Actions => _actions;
        public GH_UndoState State { get; private set; } = GH_UndoState.undo;
        public bool ExpiresSolution => _actions.Any(a => a.ExpiresSolution);
        public void AddAction(IGH_UndoAction action) { if (action != null) _actions.Add(action); }

        public void Undo(GH_Document doc)
        {
            for (int i = _actions.Count - 1; i >= 0; i--) _actions[i].Undo(doc);
            State = GH_UndoState.redo;
        }

        public void Redo(GH_Document doc)
        {
            foreach (var a in _actions) a.Redo(doc);
            State = GH_UndoState.undo;
        }
    }

    public class GH_UndoServer
    {
        readonly GH_Document _document;
        readonly Stack<GH_UndoRecord> _undo = new Stack<GH_UndoRecord>();
        readonly Stack<GH_UndoRecord> _redo = new Stack<GH_UndoRecord>();

        public GH_UndoServer(GH_Document document) { _document = document; }

        public int UndoCount => _undo.Count;
        public int RedoCount => _redo.Count;
        public bool IsUndoing { get; private set; }

        public void PushUndoRecord(GH_UndoRecord record)
        {
            if (record == null || IsUndoing) return;
            _undo.Push(record);
            _redo.Clear();
        }

        public Guid PushUndoRecord(string name, IGH_UndoAction action)
        {
            var record = new GH_UndoRecord(name, action);
            PushUndoRecord(record);
            return record.Guid;
        }

        public void PerformUndo() => Undo();
        public void PerformRedo() => Redo();

        public void Undo()
        {
            if (_undo.Count == 0) return;
            var record = _undo.Pop();
            IsUndoing = true;
            try { record.Undo(_document); }
            finally { IsUndoing = false; }
            _redo.Push(record);
            if (record.ExpiresSolution) _document.NewSolution(false);
        }

        public void Redo()
        {
            if (_redo.Count == 0) return;
            var record = _redo.Pop();
            IsUndoing = true;
            try { record.Redo(_document); }
            finally { IsUndoing = false; }
            _undo.Push(record);
            if (record.ExpiresSolution) _document.NewSolution(false);
        }

        public void Clear() { _undo.Clear(); _redo.Clear(); }
    }

    public class GH_UndoUtil
    {
        readonly GH_Document _document;
        public GH_UndoUtil(GH_Document document) { _document = document; }

        public Guid RecordAddObjectEvent(string name, IGH_DocumentObject obj) => _document.UndoServer.PushUndoRecord(name, new GH_AddObjectAction(obj));
        public Guid RecordAddObjectEvent(string name, IEnumerable<IGH_DocumentObject> objects)
        {
            var record = new GH_UndoRecord(name, objects.Select(o => (IGH_UndoAction)new GH_AddObjectAction(o)));
            _document.UndoServer.PushUndoRecord(record);
            return record.Guid;
        }
        public Guid RecordRemoveObjectEvent(string name, IGH_DocumentObject obj) => _document.UndoServer.PushUndoRecord(name, new GH_RemoveObjectAction(obj));
        public Guid RecordRemoveObjectEvent(string name, IEnumerable<IGH_DocumentObject> objects)
        {
            var record = new GH_UndoRecord(name, objects.Select(o => (IGH_UndoAction)new GH_RemoveObjectAction(o)));
            _document.UndoServer.PushUndoRecord(record);
            return record.Guid;
        }
        public Guid RecordGenericObjectEvent(string name, IGH_DocumentObject obj) => _document.UndoServer.PushUndoRecord(name, new GH_GenericObjectAction(obj));
    }
}
