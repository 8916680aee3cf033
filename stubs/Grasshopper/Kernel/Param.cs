// Stand-in for Grasshopper (the host program), not the real one: parameters. A parameter collects the data of its
// sources (solving them first when they are expired), converts each item to its own type, and hands it on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public interface IGH_Param : IGH_ActiveObject
    {
        GH_ParamKind Kind { get; }
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        GH_DataMapping DataMapping { get; set; }
        bool Reverse { get; set; }
        bool Simplify { get; set; }
        GH_ParamWireDisplay WireDisplay { get; set; }
        Type Type { get; }
        string TypeName { get; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        int SourceCount { get; }
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
        bool DataType_Set { get; }
        GH_ParamData DataType { get; }
        void AddSource(IGH_Param source);
        void AddSource(IGH_Param source, int index);
        void RemoveSource(IGH_Param source);
        void RemoveSource(Guid sourceId);
        void RemoveAllSources();
        void ReplaceSource(IGH_Param oldSource, IGH_Param newSource);
        void ReplaceSource(Guid oldSourceId, IGH_Param newSource);
        bool AddVolatileData(GH_Path path, int index, object data);
        bool AddVolatileDataList(GH_Path path, IEnumerable list);
        bool AddVolatileDataTree(IGH_Structure tree);
        void ClearProxySources();
        void CreateProxySources();
        bool RelinkProxySources(GH_Document document);
    }

    public enum GH_ParamData { unknown = 0, @void = 1, local = 2, remote = 3 }

    public interface IGH_PersistentParam : IGH_Param
    {
        bool PersistentDataCount_Set { get; }
        int PersistentDataCount { get; }
        IGH_Structure PersistentData { get; }
        void ClearPersistentData();
    }

    /// <summary>A parameter carrying goo of type T.</summary>
    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();
        readonly List<IGH_Param> _sources = new List<IGH_Param>();
        readonly List<IGH_Param> _recipients = new List<IGH_Param>();
        GH_ParamAccess _access;

        protected GH_Param(IGH_InstanceDescription tag) : base(tag) { }
        protected GH_Param(IGH_InstanceDescription tag, GH_ParamAccess access) : base(tag) { _access = access; }
        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access) : base(name, nickname, description, category, subcategory) { _access = access; }

        public GH_ParamKind Kind
        {
            get
            {
                // A parameter on a document by itself floats; one not yet placed anywhere is of no kind.
                var parent = Attributes?.Parent;
                if (parent == null) return OnPingDocument() != null ? GH_ParamKind.floating : GH_ParamKind.unknown;
                if (parent.DocObject is IGH_Component component)
                {
                    if (component.Params.IsInputParam(this)) return GH_ParamKind.input;
                    if (component.Params.IsOutputParam(this)) return GH_ParamKind.output;
                }
                return GH_ParamKind.unknown;
            }
        }

        public GH_ParamAccess Access { get => _access; set => _access = value; }
        public bool Optional { get; set; }
        public GH_DataMapping DataMapping { get; set; }
        public bool Reverse { get; set; }
        public bool Simplify { get; set; }
        public GH_ParamWireDisplay WireDisplay { get; set; }
        public Type Type => typeof(T);
        public virtual string TypeName
        {
            get
            {
                var prototype = Prototype;
                return prototype?.TypeName ?? typeof(T).Name;
            }
        }

        static T _prototype;
        static bool _prototypeTried;
        internal static T Prototype
        {
            get
            {
                if (!_prototypeTried)
                {
                    _prototypeTried = true;
                    try { if (!typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null) _prototype = Activator.CreateInstance<T>(); }
                    catch (Exception) { _prototype = null; }
                }
                return _prototype;
            }
        }

        public IList<IGH_Param> Sources => _sources;
        public IList<IGH_Param> Recipients => _recipients;
        public int SourceCount => _sources.Count;
        public GH_Structure<T> VolatileData => m_data;
        IGH_Structure IGH_Param.VolatileData => m_data;
        public int VolatileDataCount => m_data.DataCount;
        public virtual bool DataType_Set => true;
        public virtual GH_ParamData DataType => SourceCount > 0 ? GH_ParamData.remote : GH_ParamData.@void;

        public override void CreateAttributes() => Attributes = new Attributes.GH_FloatingParamAttributes(this);

        public void AddSource(IGH_Param source) => AddSource(source, _sources.Count);

        public void AddSource(IGH_Param source, int index)
        {
            if (source == null || _sources.Contains(source)) return;
            _sources.Insert(Math.Max(0, Math.Min(index, _sources.Count)), source);
            if (!source.Recipients.Contains(this)) source.Recipients.Add(this);
            OnSourcesChanged();
        }

        void OnSourcesChanged()
        {
            OnObjectChanged(GH_ObjectEventType.Sources);
            // A component expires itself when the wires of its inputs change; a floating parameter does it here.
            if (Attributes?.Parent != null) return;
            ClearData();
            ExpireDownStreamObjects();
        }

        public void RemoveSource(IGH_Param source)
        {
            if (source == null || !_sources.Remove(source)) return;
            source.Recipients.Remove(this);
            OnSourcesChanged();
        }

        public void RemoveSource(Guid sourceId) => RemoveSource(_sources.FirstOrDefault(s => s.InstanceGuid == sourceId));

        public void RemoveAllSources()
        {
            foreach (var source in _sources.ToList()) source.Recipients.Remove(this);
            if (_sources.Count == 0) return;
            _sources.Clear();
            OnSourcesChanged();
        }

        public void ReplaceSource(IGH_Param oldSource, IGH_Param newSource)
        {
            var index = _sources.IndexOf(oldSource);
            if (index < 0) { AddSource(newSource); return; }
            RemoveSource(oldSource);
            AddSource(newSource, index);
        }

        public void ReplaceSource(Guid oldSourceId, IGH_Param newSource) => ReplaceSource(_sources.FirstOrDefault(s => s.InstanceGuid == oldSourceId), newSource);
        public void ClearProxySources() { }
        public void CreateProxySources() { }
        public bool RelinkProxySources(GH_Document document) => true;

        public override void ClearData()
        {
            base.ClearData();
            m_data.Clear();
        }

        protected internal override void ExpireDownStreamObjects()
        {
            foreach (var recipient in _recipients.ToList())
            {
                var owner = recipient.Attributes?.GetTopLevel?.DocObject as IGH_ActiveObject ?? recipient;
                if (owner.Phase == GH_SolutionPhase.Blank && recipient.Phase == GH_SolutionPhase.Blank) continue;
                if (owner is GH_ActiveObject active) { active.ClearData(); active.ExpireDownStreamObjects(); }
                if (!ReferenceEquals(owner, recipient) && recipient is GH_ActiveObject r) r.ClearData();
            }
        }

        /// <summary>Converts an item to this parameter's goo type, as the host does when data crosses a wire.</summary>
        protected internal T ConvertItem(object item, out bool failed)
        {
            failed = false;
            if (item == null) return null;
            if (item is T t) return t;
            var goo = item as IGH_Goo;
            if (Prototype != null)
            {
                var target = (T)Activator.CreateInstance(typeof(T));
                if (target.CastFrom(item)) return target;
                if (goo != null && target.CastFrom(goo.ScriptVariable())) return target;
            }
            if (goo != null)
            {
                T cast = null;
                if (goo.CastTo(out cast) && cast != null) return cast;
            }
            if (typeof(T).IsAssignableFrom(typeof(GH_ObjectWrapper)) || typeof(T) == typeof(IGH_Goo))
            {
                var wrapped = GH_Convert.ToGoo(item);
                if (wrapped is T w) return w;
            }
            failed = true;
            return null;
        }

        public bool AddVolatileData(GH_Path path, int index, object data)
        {
            var item = ConvertItem(data, out var failed);
            if (failed) return false;
            m_data.Insert(item, path, index);
            return true;
        }

        public bool AddVolatileDataList(GH_Path path, IEnumerable list)
        {
            if (list == null) { m_data.EnsurePath(path); return true; }
            var ok = true;
            foreach (var data in list)
            {
                var item = ConvertItem(data, out var failed);
                if (failed) ok = false;
                m_data.Append(failed ? null : item, path);
            }
            return ok;
        }

        public bool AddVolatileDataTree(IGH_Structure tree)
        {
            if (tree == null) return false;
            var ok = true;
            foreach (var path in tree.Paths)
                ok &= AddVolatileDataList(path, tree.get_Branch(path));
            return ok;
        }

        public override void CollectData()
        {
            Phase = GH_SolutionPhase.Collecting;
            m_data.Clear();
            if (SourceCount > 0) CollectVolatileData_FromSources();
            else CollectVolatileData_Custom();
            PostProcessData();
            Phase = GH_SolutionPhase.Collected;
            OnVolatileDataCollected();
        }

        protected virtual void CollectVolatileData_Custom() { }

        protected virtual void CollectVolatileData_FromSources()
        {
            foreach (var source in _sources)
            {
                GH_Document.SolveUpstream(source);
                var data = source.VolatileData;
                if (data == null) continue;
                foreach (var path in data.Paths)
                {
                    var branch = m_data.EnsureBranch(path);
                    foreach (var item in data.get_Branch(path))
                    {
                        var converted = ConvertItem(item, out var failed);
                        if (failed) AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Data conversion failed from {((IGH_Goo)item).TypeName} to {TypeName}");
                        branch.Add(converted);
                    }
                }
            }
        }

        protected virtual void PostProcessData()
        {
            if (DataMapping == GH_DataMapping.Flatten) m_data.Flatten(new GH_Path(0));
            else if (DataMapping == GH_DataMapping.Graft) m_data.Graft(GH_GraftMode.GraftAll);
            if (Simplify) m_data.Simplify(GH_SimplificationMode.CollapseAllOverlaps);
            if (Reverse) m_data.Reverse();
        }

        protected virtual void OnVolatileDataCollected() { }

        public override void ComputeData()
        {
            if (Phase != GH_SolutionPhase.Collected && Phase != GH_SolutionPhase.Computed) CollectData();
            Phase = GH_SolutionPhase.Computed;
        }

        protected virtual string VolatileDataDescription() => m_data.DataDescription(true, true);

        /// <summary>Writes the parameter together with the data it holds now.</summary>
        public virtual bool WriteFull(GH_IWriter writer)
        {
            var ok = Write(writer);
            var chunk = writer.CreateChunk("VolatileData");
            var paths = m_data.Paths;
            chunk.SetInt32("Count", paths.Count);
            for (int i = 0; i < paths.Count; i++)
            {
                var branch = chunk.CreateChunk("Branch", i);
                branch.SetString("Path", paths[i].ToString());
                var items = m_data[paths[i]];
                branch.SetInt32("Count", items.Count);
                for (int j = 0; j < items.Count; j++)
                {
                    var item = branch.CreateChunk("Item", j);
                    item.SetBoolean("Null", items[j] == null);
                    if (items[j] != null) { item.SetString("Type", items[j].GetType().AssemblyQualifiedName); ok &= items[j].Write(item); }
                }
            }
            return ok;
        }

        /// <summary>Reads the parameter together with the data it held when it was written.</summary>
        public virtual bool ReadFull(GH_IReader reader)
        {
            var ok = Read(reader);
            var chunk = reader.FindChunk("VolatileData");
            if (chunk == null) return ok;
            m_data.Clear();
            var count = chunk.GetInt32("Count");
            for (int i = 0; i < count; i++)
            {
                var branch = chunk.FindChunk("Branch", i);
                if (branch == null || !GH_Path.TryParse(branch.GetString("Path"), out var path)) continue;
                var list = m_data.EnsureBranch(path);
                var itemCount = branch.GetInt32("Count");
                for (int j = 0; j < itemCount; j++)
                {
                    var item = branch.FindChunk("Item", j);
                    if (item == null || item.GetBoolean("Null")) { list.Add(null); continue; }
                    var type = Type.GetType(item.GetString("Type"), false) ?? typeof(T);
                    var value = (T)Activator.CreateInstance(type);
                    ok &= value.Read(item);
                    list.Add(value);
                }
            }
            return ok;
        }

        protected virtual void Menu_AppendReverseParameter(ToolStripDropDown menu) => Menu_AppendItem(menu, "Reverse", (s, e) => Reverse = !Reverse, true, Reverse);
        protected virtual void Menu_AppendFlattenParameter(ToolStripDropDown menu) => Menu_AppendItem(menu, "Flatten", (s, e) => DataMapping = GH_DataMapping.Flatten, true, DataMapping == GH_DataMapping.Flatten);
        protected virtual void Menu_AppendGraftParameter(ToolStripDropDown menu) => Menu_AppendItem(menu, "Graft", (s, e) => DataMapping = GH_DataMapping.Graft, true, DataMapping == GH_DataMapping.Graft);
        protected virtual void Menu_AppendSimplifyParameter(ToolStripDropDown menu) => Menu_AppendItem(menu, "Simplify", (s, e) => Simplify = !Simplify, true, Simplify);
        protected virtual void Menu_AppendExtractParameter(ToolStripDropDown menu) => Menu_AppendItem(menu, "Extract parameter");
        protected virtual void Menu_AppendDisconnectWires(ToolStripDropDown menu) => Menu_AppendItem(menu, "Disconnect", (s, e) => RemoveAllSources(), SourceCount > 0);
        protected virtual void Menu_AppendPrincipalParameter(ToolStripDropDown menu) => Menu_AppendItem(menu, "Principal");
        protected virtual void Menu_AppendWireDisplay(ToolStripDropDown menu) => Menu_AppendItem(menu, "Wire Display");
        protected virtual void Menu_AppendManageCollection(ToolStripDropDown menu) { }
        protected virtual void Menu_AppendDestroyPersistent(ToolStripDropDown menu) { }
        protected virtual void Menu_AppendInternaliseData(ToolStripDropDown menu) { }
        protected virtual void Menu_AppendPromptOne(ToolStripDropDown menu) { }
        protected virtual void Menu_AppendPromptMore(ToolStripDropDown menu) { }

        public override bool Write(GH_IWriter writer)
        {
            writer.SetInt32("Access", (int)Access);
            writer.SetBoolean("Optional", Optional);
            writer.SetInt32("Mapping", (int)DataMapping);
            for (int i = 0; i < _sources.Count; i++) writer.SetGuid("Source", i, _sources[i].InstanceGuid);
            writer.SetInt32("SourceCount", _sources.Count);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            var access = 0;
            if (reader.TryGetInt32("Access", ref access)) _access = (GH_ParamAccess)access;
            var optional = false;
            if (reader.TryGetBoolean("Optional", ref optional)) Optional = optional;
            var mapping = 0;
            if (reader.TryGetInt32("Mapping", ref mapping)) DataMapping = (GH_DataMapping)mapping;
            return base.Read(reader);
        }

        public override string ToString() => NickName ?? Name;
    }

    /// <summary>A parameter that also keeps data of its own, used when nothing is wired into it.</summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T>, IGH_PersistentParam where T : class, IGH_Goo
    {
        GH_Structure<T> _persistent = new GH_Structure<T>();

        protected GH_PersistentParam(IGH_InstanceDescription tag) : base(tag) { }
        protected GH_PersistentParam(IGH_InstanceDescription tag, bool hiddenParameter) : base(tag) { }
        protected GH_PersistentParam(string name, string nickname, string description, string category, string subcategory) : base(name, nickname, description, category, subcategory, GH_ParamAccess.item) { }

        public GH_Structure<T> PersistentData => _persistent;
        IGH_Structure IGH_PersistentParam.PersistentData => _persistent;
        public bool PersistentDataCount_Set => true;
        public int PersistentDataCount => _persistent.DataCount;

        public void ClearPersistentData() => _persistent.Clear();
        public void Script_ClearPersistentData() => _persistent.Clear();

        public void SetPersistentData(params object[] values) => SetPersistentData((IEnumerable)values);

        public void SetPersistentData(IEnumerable values)
        {
            if (values is string) values = new object[] { values }; // one text value, not its characters
            _persistent.Clear();
            if (values == null) return;
            foreach (var value in values)
            {
                if (value is IGH_Structure tree)
                {
                    foreach (var path in tree.Paths) foreach (var item in tree.get_Branch(path)) _persistent.Append(ConvertItem(item, out _), path);
                    continue;
                }
                _persistent.Append(ConvertItem(value, out _), new GH_Path(0));
            }
            OnObjectChanged(GH_ObjectEventType.PersistentData);
        }

        public void SetPersistentData(GH_Structure<T> data) => _persistent = data?.Duplicate() ?? new GH_Structure<T>();

        protected override void CollectVolatileData_Custom()
        {
            foreach (var path in _persistent.Paths)
                m_data.AppendRange(_persistent[path].Select(v => v == null ? null : (T)v.Duplicate()), path);
        }

        protected abstract GH_GetterResult Prompt_Singular(ref T value);
        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);

        public override bool Write(GH_IWriter writer)
        {
            var chunk = writer.CreateChunk("PersistentData");
            var paths = _persistent.Paths;
            chunk.SetInt32("Count", paths.Count);
            for (int i = 0; i < paths.Count; i++)
            {
                var branch = chunk.CreateChunk("Branch", i);
                branch.SetString("Path", paths[i].ToString());
                var items = _persistent[paths[i]];
                branch.SetInt32("Count", items.Count);
                for (int j = 0; j < items.Count; j++)
                {
                    var item = branch.CreateChunk("Item", j);
                    item.SetBoolean("Null", items[j] == null);
                    items[j]?.Write(item);
                }
            }
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            var chunk = reader.FindChunk("PersistentData");
            if (chunk != null)
            {
                _persistent.Clear();
                var count = chunk.GetInt32("Count");
                for (int i = 0; i < count; i++)
                {
                    var branch = chunk.FindChunk("Branch", i);
                    if (branch == null || !GH_Path.TryParse(branch.GetString("Path"), out var path)) continue;
                    var itemCount = branch.GetInt32("Count");
                    var list = _persistent.EnsureBranch(path);
                    for (int j = 0; j < itemCount; j++)
                    {
                        var item = branch.FindChunk("Item", j);
                        if (item == null || item.GetBoolean("Null")) { list.Add(null); continue; }
                        var value = (T)Activator.CreateInstance(typeof(T));
                        value.Read(item);
                        list.Add(value);
                    }
                }
            }
            return base.Read(reader);
        }
    }
}
