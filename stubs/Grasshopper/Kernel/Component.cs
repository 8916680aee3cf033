// Stand-in for Grasshopper (the host program), not the real one: components. A component solves once per set of
// inputs (longest list matching across its inputs), handing each iteration its inputs through data access and taking
// its outputs back; errors thrown while solving become runtime messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_Component : IGH_ActiveObject
    {
        GH_ComponentParamServer Params { get; }
        string Message { get; set; }
        bool Hidden { get; set; }
        bool IsPreviewCapable { get; }
    }

    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        bool DestroyParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }

    public interface IGH_InitCodeAware
    {
        void SetInitCode(string code);
    }

    public interface IGH_DataAccess
    {
        int Iteration { get; }
        int ParameterTargetIndex(int paramIndex);
        GH_Path ParameterTargetPath(int paramIndex);
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool GetDataTree<T>(string name, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int paramIndex, object data);
        bool SetData(string paramName, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
        bool SetDataList(string paramName, IEnumerable data);
        bool SetDataTree(int paramIndex, IGH_DataTree tree);
        bool SetDataTree(int paramIndex, IGH_Structure tree);
        bool SetDataTree(string paramName, IGH_DataTree tree);
        bool SetDataTree(string paramName, IGH_Structure tree);
        void AbortComponentSolution();
        void DisableGapLogic();
        void DisableGapLogic(int paramIndex);
        void IncrementIteration();
    }

    public class GH_ComponentParamServer : IEnumerable<IGH_Param>
    {
        readonly IGH_Component _owner;

        public GH_ComponentParamServer(IGH_Component owner) { _owner = owner; }

        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
        public IGH_Component Owner => _owner;
        public int OutputWidth => 20;
        public event EventHandler<GH_ParamServerEventArgs> ParameterChanged;
        public event EventHandler ParameterSourcesChanged;

        internal void Link(IGH_Param param)
        {
            param.Attributes = new GH_LinkedParamAttributes(param, _owner.Attributes);
            param.ObjectChanged -= OnParameterChanged;
            param.ObjectChanged += OnParameterChanged;
        }

        internal void Relink()
        {
            foreach (var p in Input.Concat(Output))
                if (p.Attributes != null) p.Attributes.Parent = _owner.Attributes;
        }

        void OnParameterChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            ParameterChanged?.Invoke(this, new GH_ParamServerEventArgs((IGH_Param)sender, e));
            if (e.Type == GH_ObjectEventType.Sources)
            {
                ParameterSourcesChanged?.Invoke(this, EventArgs.Empty);
                _owner.ExpireSolution(false);
            }
        }

        public bool RegisterInputParam(IGH_Param new_param) => RegisterInputParam(new_param, Input.Count);
        public bool RegisterInputParam(IGH_Param new_param, int index)
        {
            if (new_param == null || Input.Contains(new_param)) return false;
            Input.Insert(Math.Max(0, Math.Min(index, Input.Count)), new_param);
            Link(new_param);
            return true;
        }

        public bool RegisterOutputParam(IGH_Param new_param) => RegisterOutputParam(new_param, Output.Count);
        public bool RegisterOutputParam(IGH_Param new_param, int index)
        {
            if (new_param == null || Output.Contains(new_param)) return false;
            Output.Insert(Math.Max(0, Math.Min(index, Output.Count)), new_param);
            Link(new_param);
            return true;
        }

        public bool UnregisterInputParameter(IGH_Param param) => UnregisterInputParameter(param, true);
        public bool UnregisterInputParameter(IGH_Param param, bool isolate)
        {
            if (!Input.Remove(param)) return false;
            if (isolate) param.RemoveAllSources();
            return true;
        }

        public bool UnregisterOutputParameter(IGH_Param param) => UnregisterOutputParameter(param, true);
        public bool UnregisterOutputParameter(IGH_Param param, bool isolate)
        {
            if (!Output.Remove(param)) return false;
            if (isolate) foreach (var r in param.Recipients.ToList()) r.RemoveSource(param);
            return true;
        }

        public void Clear()
        {
            foreach (var p in Input.ToList()) UnregisterInputParameter(p, true);
            foreach (var p in Output.ToList()) UnregisterOutputParameter(p, true);
        }

        public bool IsInputParam(IGH_Param param) => Input.Contains(param);
        public bool IsOutputParam(IGH_Param param) => Output.Contains(param);
        public int IndexOfInputParam(string name) => Input.FindIndex(p => p.Name == name || p.NickName == name);
        public int IndexOfInputParam(Guid id) => Input.FindIndex(p => p.InstanceGuid == id);
        public int IndexOfOutputParam(string name) => Output.FindIndex(p => p.Name == name || p.NickName == name);
        public int IndexOfOutputParam(Guid id) => Output.FindIndex(p => p.InstanceGuid == id);
        public IGH_Param Find(Guid id) => Input.Concat(Output).FirstOrDefault(p => p.InstanceGuid == id);

        public void OnParametersChanged()
        {
            foreach (var p in Input.Concat(Output))
                if (p.Attributes == null || p.Attributes.Parent == null) Link(p);
        }

        /// <summary>Records the wires of the parameters, so that <see cref="Sync"/> can restore them after the parameters change.</summary>
        public interface IGH_SyncObject { }

        public IGH_SyncObject EmitSyncObject() => new SyncObject
        {
            Inputs = Input.Select(p => (p.Name, p.NickName, Sources: p.Sources.ToList())).ToList(),
            Outputs = Output.Select(p => (p.Name, p.NickName, Recipients: p.Recipients.ToList())).ToList()
        };

        public void Sync(IGH_SyncObject syncObject)
        {
            if (!(syncObject is SyncObject sync)) return;
            foreach (var old in sync.Inputs)
            {
                var p = Input.FirstOrDefault(i => i.Name == old.Name) ?? Input.FirstOrDefault(i => i.NickName == old.NickName);
                if (p == null) continue;
                foreach (var s in old.Sources) if (!p.Sources.Contains(s)) p.AddSource(s);
            }
            foreach (var old in sync.Outputs)
            {
                var p = Output.FirstOrDefault(o => o.Name == old.Name) ?? Output.FirstOrDefault(o => o.NickName == old.NickName);
                if (p == null) continue;
                foreach (var r in old.Recipients) if (!r.Sources.Contains(p)) r.AddSource(p);
            }
        }

        class SyncObject : IGH_SyncObject
        {
            public List<(string Name, string NickName, List<IGH_Param> Sources)> Inputs;
            public List<(string Name, string NickName, List<IGH_Param> Recipients)> Outputs;
        }

        public IEnumerator<IGH_Param> GetEnumerator() => Input.Concat(Output).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Removes every parameter; with isolate, their wires are cut too.</summary>
        public void Clear(bool isolate)
        {
            foreach (var p in Input.ToList()) UnregisterInputParameter(p, isolate);
            foreach (var p in Output.ToList()) UnregisterOutputParameter(p, isolate);
        }
    }

    public class GH_ParamServerEventArgs : EventArgs
    {
        public GH_ParamServerEventArgs(IGH_Param parameter, GH_ObjectChangedEventArgs e) { Parameter = parameter; OriginalArguments = e; }
        public IGH_Param Parameter { get; }
        public GH_ObjectChangedEventArgs OriginalArguments { get; }
    }

    /// <summary>A component: inputs, outputs, and a solve method called once per iteration.</summary>
    public abstract class GH_Component : GH_ActiveObject, IGH_Component, IGH_PreviewObject
    {
        GH_ComponentParamServer _params;

        protected GH_Component(string name, string nickname, string description, string category, string subCategory) : base(name, nickname, description, category, subCategory) { }
        protected GH_Component(IGH_InstanceDescription tag) : base(tag) { }

        protected override void PostConstructor()
        {
            _params = new GH_ComponentParamServer(this);
            base.PostConstructor();
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
            _params.OnParametersChanged();
        }

        public GH_ComponentParamServer Params => _params;
        public string Message { get; set; }
        public virtual bool Hidden { get; set; }
        public virtual bool IsPreviewCapable => Params.Output.Any(p => p is IGH_PreviewObject po && po.IsPreviewCapable);
        public virtual BoundingBox ClippingBox => BoundingBox.Empty;
        public override TimeSpan ProcessorTime { get; protected set; }
        public int RunCount { get; private set; }

        public override void CreateAttributes() => Attributes = new GH_ComponentAttributes(this);
        internal override void OnAttributesReplaced() => _params?.Relink();

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }
        protected virtual void AfterSolveInstance() { }
        protected virtual void ExpireDownStreamObjects_Custom() { }

        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }

        public override void ClearData()
        {
            base.ClearData();
            foreach (var p in Params.Output) p.ClearData();
            foreach (var p in Params.Input) if (p is GH_ActiveObject a) a.Phase = GH_SolutionPhase.Blank;
        }

        protected internal override void ExpireDownStreamObjects()
        {
            foreach (var output in Params.Output)
                if (output is GH_ActiveObject active) active.ExpireDownStreamObjects();
        }

        public override void CollectData()
        {
            Phase = GH_SolutionPhase.Collecting;
            foreach (var input in Params.Input) input.CollectData();
            Phase = GH_SolutionPhase.Collected;
        }

        public override void ComputeData()
        {
            if (Phase != GH_SolutionPhase.Collected) CollectData();
            Phase = GH_SolutionPhase.Computing;
            var timer = Stopwatch.StartNew();
            foreach (var output in Params.Output) output.ClearData();

            foreach (var input in Params.Input)
                foreach (var message in input.RuntimeMessages(GH_RuntimeMessageLevel.Error))
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);

            var missing = Params.Input.Where(p => !p.Optional && p.VolatileDataCount == 0 && !(p.Access == GH_ParamAccess.tree)).ToList();
            if (missing.Count > 0)
            {
                foreach (var p in missing) AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Input parameter {p.NickName} failed to collect data");
            }
            else
            {
                try
                {
                    BeforeSolveInstance();
                    var access = new GH_ComponentDataAccess(this);
                    var iterations = access.IterationCount;
                    for (int i = 0; i < iterations && !access.Aborted; i++)
                    {
                        access.SetIteration(i);
                        try { SolveInstance(access); }
                        catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, (e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message); }
                        access.FillGaps();
                    }
                    AfterSolveInstance();
                }
                catch (Exception e)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
                }
            }

            foreach (var output in Params.Output) output.Phase = GH_SolutionPhase.Computed;
            timer.Stop();
            ProcessorTime = timer.Elapsed;
            RunCount++;
            Phase = RuntimeMessageLevel == GH_RuntimeMessageLevel.Error ? GH_SolutionPhase.Failed : GH_SolutionPhase.Computed;
        }

        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            Menu_AppendObjectName(menu);
            Menu_AppendPreviewItem(menu);
            Menu_AppendEnableItem(menu);
            Menu_AppendBakeItem(menu);
            AppendAdditionalMenuItems(menu);
            Menu_AppendRuntimeMessages(menu);
            Menu_AppendObjectHelp(menu);
            return true;
        }

        protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }

        public override bool Write(GH_IWriter writer)
        {
            for (int i = 0; i < Params.Input.Count; i++) Params.Input[i].Write(writer.CreateChunk("param_input", i));
            for (int i = 0; i < Params.Output.Count; i++) Params.Output[i].Write(writer.CreateChunk("param_output", i));
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            for (int i = 0; i < Params.Input.Count; i++) { var c = reader.FindChunk("param_input", i); if (c != null) Params.Input[i].Read(c); }
            for (int i = 0; i < Params.Output.Count; i++) { var c = reader.FindChunk("param_output", i); if (c != null) Params.Output[i].Read(c); }
            return base.Read(reader);
        }

        public abstract class GH_ParamManager
        {
            protected GH_ParamManager(GH_Component component) { Component = component; }
            protected GH_Component Component { get; }
            protected abstract List<IGH_Param> List { get; }
            protected abstract void Register(IGH_Param param);

            public IGH_Param this[int index] => List[index];

            public int AddParameter(IGH_Param parameter)
            {
                Register(parameter);
                return List.IndexOf(parameter);
            }

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                parameter.Name = name;
                parameter.NickName = nickname;
                parameter.Description = description;
                parameter.Access = access;
                return AddParameter(parameter);
            }

            protected int Add<TParam>(TParam param, string name, string nickname, string description, GH_ParamAccess access, IEnumerable defaults) where TParam : IGH_Param
            {
                var index = AddParameter(param, name, nickname, description, access);
                if (defaults != null && param is IGH_PersistentParam)
                {
                    var setter = param.GetType().GetMethod("SetPersistentData", new[] { typeof(IEnumerable) });
                    setter?.Invoke(param, new object[] { defaults });
                }
                return index;
            }
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            public GH_InputParamManager(GH_Component component) : base(component) { }
            protected override List<IGH_Param> List => Component.Params.Input;
            protected override void Register(IGH_Param param) => Component.Params.RegisterInputParam(param);

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_GenericObject(), name, nickname, description, access, null);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Boolean(), name, nickname, description, access, null);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(new Param_Boolean(), name, nickname, description, access, new[] { @default });
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_String(), name, nickname, description, access, null);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add(new Param_String(), name, nickname, description, access, new[] { @default });
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Plane(), name, nickname, description, access, null);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) => Add(new Param_Plane(), name, nickname, description, access, new[] { @default });
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            public GH_OutputParamManager(GH_Component component) : base(component) { }
            protected override List<IGH_Param> List => Component.Params.Output;
            protected override void Register(IGH_Param param) => Component.Params.RegisterOutputParam(param);

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_GenericObject(), name, nickname, description, access, null);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Boolean(), name, nickname, description, access, null);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_String(), name, nickname, description, access, null);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Plane(), name, nickname, description, access, null);
        }
    }

    /// <summary>
    /// Data access for one iteration of a component. Item inputs give one item per iteration, list inputs one branch,
    /// tree inputs everything; an input with fewer entries repeats its last one (longest list matching). Outputs of one
    /// iteration go to the path of the input branch it read.
    /// </summary>
    public class GH_ComponentDataAccess : IGH_DataAccess
    {
        readonly GH_Component _component;
        readonly List<(GH_Path path, object item)>[] _itemInputs;
        int _iteration;

        public GH_ComponentDataAccess(GH_Component component)
        {
            _component = component;
            var inputs = component.Params.Input;
            _itemInputs = new List<(GH_Path, object)>[inputs.Count];
            int count = inputs.Count == 0 ? 1 : 0;
            for (int i = 0; i < inputs.Count; i++)
            {
                var p = inputs[i];
                var data = p.VolatileData;
                switch (p.Access)
                {
                    case GH_ParamAccess.item:
                        _itemInputs[i] = data.Paths.SelectMany(path => data.get_Branch(path).Cast<object>().Select(item => (path, item))).ToList();
                        count = Math.Max(count, _itemInputs[i].Count);
                        break;
                    case GH_ParamAccess.list:
                        _itemInputs[i] = data.Paths.Select(path => (path, (object)data.get_Branch(path))).ToList();
                        count = Math.Max(count, _itemInputs[i].Count);
                        break;
                    default:
                        count = Math.Max(count, 1);
                        break;
                }
            }
            IterationCount = count;
        }

        internal int IterationCount { get; }
        internal bool Aborted { get; private set; }
        readonly HashSet<int> _setOutputs = new HashSet<int>();
        readonly HashSet<int> _gapLogicDisabled = new HashSet<int>();
        bool _gapLogicDisabledForAll;

        public int Iteration => _iteration;
        internal void SetIteration(int iteration)
        {
            _iteration = iteration;
            _setOutputs.Clear();
        }

        /// <summary>An item output that an iteration left unset gets a null, so that outputs stay aligned with inputs.</summary>
        internal void FillGaps()
        {
            if (_gapLogicDisabledForAll) return;
            for (int i = 0; i < _component.Params.Output.Count; i++)
            {
                if (_setOutputs.Contains(i) || _gapLogicDisabled.Contains(i)) continue;
                var output = _component.Params.Output[i];
                var path = OutputPath(out var iterationsOnPath, out var indexOnPath);
                if (output.Access == GH_ParamAccess.item) output.AddVolatileData(path, indexOnPath, null);
                else if (output.Access == GH_ParamAccess.list) output.AddVolatileDataList(iterationsOnPath > 1 ? path.AppendElement(indexOnPath) : path, null);
            }
        }
        public void IncrementIteration() => _iteration++;
        public void AbortComponentSolution() => Aborted = true;
        public void DisableGapLogic() => _gapLogicDisabledForAll = true;
        public void DisableGapLogic(int paramIndex) => _gapLogicDisabled.Add(paramIndex);

        (GH_Path path, object item)? Entry(int index)
        {
            var list = _itemInputs[index];
            if (list == null || list.Count == 0) return null;
            return list[Math.Min(_iteration, list.Count - 1)];
        }

        /// <summary>The path that this iteration's outputs go to: that of the input with the most entries.</summary>
        GH_Path OutputPath(out int iterationsOnPath, out int indexOnPath)
        {
            int best = -1;
            for (int i = 0; i < _itemInputs.Length; i++)
                if (_itemInputs[i] != null && (best < 0 || _itemInputs[i].Count > _itemInputs[best].Count)) best = i;
            if (best < 0 || _itemInputs[best].Count == 0)
            {
                iterationsOnPath = 1;
                indexOnPath = 0;
                return new GH_Path(0);
            }
            var list = _itemInputs[best];
            var entry = list[Math.Min(_iteration, list.Count - 1)];
            var onPath = list.Select((e, k) => (e.path, k)).Where(e => e.path == entry.path).Select(e => e.k).ToList();
            iterationsOnPath = _component.Params.Input[best].Access == GH_ParamAccess.item ? onPath.Count : 1;
            indexOnPath = Math.Max(0, onPath.IndexOf(Math.Min(_iteration, list.Count - 1)));
            return entry.path;
        }

        public int ParameterTargetIndex(int paramIndex) { OutputPath(out _, out var index); return index; }
        public GH_Path ParameterTargetPath(int paramIndex) => OutputPath(out _, out _);

        int InputIndex(string name) => _component.Params.IndexOfInputParam(name);
        int OutputIndex(string name) => _component.Params.IndexOfOutputParam(name);

        static bool Convert<T>(object item, ref T destination)
        {
            if (item == null) return false;
            if (item is T t) { destination = t; return true; }
            var goo = item as IGH_Goo;
            if (goo != null)
            {
                if (goo is GH_Goo<object> && goo.ScriptVariable() is T inner) { destination = inner; return true; }
                if (goo.CastTo(out T cast)) { destination = cast; return true; }
            }
            if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && !typeof(T).IsInterface && typeof(T).GetConstructor(Type.EmptyTypes) != null)
            {
                var created = (IGH_Goo)Activator.CreateInstance(typeof(T));
                if (created.CastFrom(item) || (goo != null && created.CastFrom(goo.ScriptVariable()))) { destination = (T)created; return true; }
            }
            if (goo != null && goo.ScriptVariable() is T value) { destination = value; return true; }
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            if (index < 0 || index >= _itemInputs.Length) return false;
            var param = _component.Params.Input[index];
            if (param.Access != GH_ParamAccess.item) throw new InvalidOperationException($"Input parameter {param.NickName} is not an item parameter.");
            var entry = Entry(index);
            if (entry == null || entry.Value.item == null) return false;
            if (Convert(entry.Value.item, ref destination)) return true;
            _component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Input parameter {param.NickName} failed to collect data: data conversion failed from {((IGH_Goo)entry.Value.item).TypeName} to {typeof(T).Name}");
            return false;
        }

        public bool GetData<T>(string name, ref T destination) => GetData(InputIndex(name), ref destination);

        public bool GetDataList<T>(int index, List<T> list)
        {
            if (index < 0 || index >= _itemInputs.Length || list == null) return false;
            var param = _component.Params.Input[index];
            if (param.Access != GH_ParamAccess.list) throw new InvalidOperationException($"Input parameter {param.NickName} is not a list parameter.");
            var entry = Entry(index);
            if (entry == null) return false;
            var ok = true;
            foreach (var item in (IList)entry.Value.item)
            {
                var value = default(T);
                if (item == null) { list.Add(value); continue; }
                if (Convert(item, ref value)) list.Add(value);
                else
                {
                    ok = false;
                    _component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Input parameter {param.NickName} failed to collect data: data conversion failed from {((IGH_Goo)item).TypeName} to {typeof(T).Name}");
                }
            }
            return ok;
        }

        public bool GetDataList<T>(string name, List<T> list) => GetDataList(InputIndex(name), list);

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = null;
            if (index < 0 || index >= _itemInputs.Length) return false;
            var data = _component.Params.Input[index].VolatileData;
            if (data is GH_Structure<T> same) { tree = same; return true; }
            tree = new GH_Structure<T>();
            foreach (var path in data.Paths)
            {
                var branch = tree.EnsureBranch(path);
                foreach (var item in data.get_Branch(path))
                {
                    var value = default(T);
                    branch.Add(item != null && Convert(item, ref value) ? value : default(T));
                }
            }
            return true;
        }

        public bool GetDataTree<T>(string name, out GH_Structure<T> tree) where T : IGH_Goo => GetDataTree(InputIndex(name), out tree);

        IGH_Param Output(int index) => index >= 0 && index < _component.Params.Output.Count ? _component.Params.Output[index] : null;

        public bool SetData(int paramIndex, object data)
        {
            _setOutputs.Add(paramIndex);
            var output = Output(paramIndex);
            if (output == null) return false;
            var path = OutputPath(out _, out var indexOnPath);
            if (!output.AddVolatileData(path, indexOnPath, data))
            {
                _component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, $"Output parameter {output.NickName} could not take data of type {data?.GetType().Name}");
                return false;
            }
            return true;
        }

        public bool SetData(string paramName, object data) => SetData(OutputIndex(paramName), data);

        public bool SetDataList(int paramIndex, IEnumerable data)
        {
            _setOutputs.Add(paramIndex);
            var output = Output(paramIndex);
            if (output == null) return false;
            var path = OutputPath(out var iterationsOnPath, out var indexOnPath);
            if (iterationsOnPath > 1) path = path.AppendElement(indexOnPath);
            return output.AddVolatileDataList(path, data);
        }

        public bool SetDataList(string paramName, IEnumerable data) => SetDataList(OutputIndex(paramName), data);

        public bool SetDataTree(int paramIndex, IGH_Structure tree)
        {
            _setOutputs.Add(paramIndex);
            var output = Output(paramIndex);
            return output != null && output.AddVolatileDataTree(tree);
        }

        public bool SetDataTree(int paramIndex, IGH_DataTree tree)
        {
            _setOutputs.Add(paramIndex);
            var output = Output(paramIndex);
            if (output == null || tree == null) return false;
            var ok = true;
            foreach (var path in tree.Paths) ok &= output.AddVolatileDataList(path, tree.Branch(path));
            return ok;
        }

        public bool SetDataTree(string paramName, IGH_Structure tree) => SetDataTree(OutputIndex(paramName), tree);
        public bool SetDataTree(string paramName, IGH_DataTree tree) => SetDataTree(OutputIndex(paramName), tree);
    }
}
