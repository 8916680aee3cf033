// Stand-in for Grasshopper (the host program), not the real one: paths and data trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>The address of a branch in a data tree, such as {0;1}.</summary>
    [Serializable]
    public class GH_Path : IComparable<GH_Path>, IEquatable<GH_Path>
    {
        int[] _indices;

        public GH_Path() : this(0) { }
        public GH_Path(int index) { _indices = new[] { index }; }
        public GH_Path(params int[] args) { _indices = args == null || args.Length == 0 ? new[] { 0 } : args.ToArray(); }
        public GH_Path(GH_Path other) { _indices = other._indices.ToArray(); }
        public GH_Path(GH_Path other, int index) { _indices = other._indices.Concat(new[] { index }).ToArray(); }

        public int Length => _indices.Length;
        public int[] Indices { get => _indices.ToArray(); set => _indices = value?.ToArray() ?? new[] { 0 }; }
        public int this[int index] => _indices[index];

        public GH_Path AppendElement(int element) => new GH_Path(this, element);
        public GH_Path Increment(int index) => Increment(index, 1);
        public GH_Path Increment(int index, int offset)
        {
            var copy = _indices.ToArray();
            copy[index] += offset;
            return new GH_Path(copy);
        }

        public static bool TryParse(string pathString, out GH_Path path)
        {
            path = null;
            if (pathString == null) return false;
            var parts = pathString.Trim().TrimStart('{').TrimEnd('}').Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            var indices = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++) if (!int.TryParse(parts[i].Trim(), out indices[i])) return false;
            if (indices.Length == 0) return false;
            path = new GH_Path(indices);
            return true;
        }

        public int CompareTo(GH_Path other)
        {
            if (other is null) return 1;
            for (int i = 0; i < Math.Min(Length, other.Length); i++)
            {
                var c = _indices[i].CompareTo(other._indices[i]);
                if (c != 0) return c;
            }
            return Length.CompareTo(other.Length);
        }

        public bool Equals(GH_Path other) => other is object && _indices.SequenceEqual(other._indices);
        public override bool Equals(object obj) => obj is GH_Path p && Equals(p);
        public override int GetHashCode() => _indices.Aggregate(17, (h, i) => h * 31 + i);
        public static bool operator ==(GH_Path a, GH_Path b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(GH_Path a, GH_Path b) => !(a == b);
        public override string ToString() => "{" + string.Join(";", _indices) + "}";
        public string ToString(bool includeBraces) => includeBraces ? ToString() : string.Join(";", _indices);
    }

    public enum GH_GraftMode { GraftAll = 0, GraftNonEmpty = 1 }
    public enum GH_SimplificationMode { None = 0, CollapseLeadingOverlaps = 1, CollapseAllOverlaps = 2 }

    public interface IGH_Structure
    {
        int PathCount { get; }
        int DataCount { get; }
        bool IsEmpty { get; }
        IList<GH_Path> Paths { get; }
        IList get_Branch(GH_Path path);
        IList get_Branch(int index);
        GH_Path get_Path(int index);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        bool PathExists(GH_Path path);
        void Clear();
        void EnsurePath(GH_Path path);
        IGH_Goo get_DataItem(GH_Path path, int index);
        void Graft(GH_GraftMode mode);
        void Flatten(GH_Path path);
        void Simplify(GH_SimplificationMode mode);
        void Clear_DataItem(GH_Path path, int index);
        string DataDescription(bool includeIndices, bool includePaths);
        string TopologyDescription { get; }
        IGH_Structure ShallowDuplicate();
    }

    /// <summary>A tree of goo: ordered branches of items, each branch at its own path.</summary>
    [Serializable]
    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        readonly SortedList<GH_Path, List<T>> _branches = new SortedList<GH_Path, List<T>>();

        public GH_Structure() { }

        public GH_Structure(GH_Structure<T> other, bool shallowCopy)
        {
            if (other == null) return;
            foreach (var kv in other._branches)
                _branches[new GH_Path(kv.Key)] = kv.Value.Select(v => shallowCopy || v == null ? v : (T)v.Duplicate()).ToList();
        }

        public int PathCount => _branches.Count;
        public int DataCount => _branches.Values.Sum(b => b.Count);
        public bool IsEmpty => DataCount == 0;
        public IList<GH_Path> Paths => _branches.Keys.ToList();
        public IList<List<T>> Branches => _branches.Values.ToList();
        public string TopologyDescription => string.Join(Environment.NewLine, _branches.Select(kv => $"{kv.Key} (N = {kv.Value.Count})"));

        public List<T> this[GH_Path path] => get_Branch(path) as List<T>;
        public T this[GH_Path path, int index] { get => _branches[path][index]; set => _branches[path][index] = value; }

        public GH_Path get_Path(int index) => _branches.Keys[index];
        public IList get_Branch(GH_Path path) => _branches.TryGetValue(path, out var b) ? b : null;
        public IList get_Branch(int index) => _branches.Values[index];
        public IGH_Goo get_DataItem(GH_Path path, int index) => _branches.TryGetValue(path, out var b) && index >= 0 && index < b.Count ? b[index] : default(T);
        public T get_FirstItem(bool skipNulls) => AllData(skipNulls).OfType<T>().FirstOrDefault();
        public bool PathExists(GH_Path path) => _branches.ContainsKey(path);

        public List<T> EnsureBranch(GH_Path path)
        {
            if (!_branches.TryGetValue(path, out var branch)) _branches[new GH_Path(path)] = branch = new List<T>();
            return branch;
        }

        public void EnsurePath(GH_Path path) => EnsureBranch(path);
        public void EnsurePath(params int[] path) => EnsureBranch(new GH_Path(path));

        public void Append(T data) => Append(data, _branches.Count > 0 ? _branches.Keys[_branches.Count - 1] : new GH_Path(0));
        public void Append(T data, GH_Path path) => EnsureBranch(path).Add(data);
        public void AppendRange(IEnumerable<T> data) => AppendRange(data, _branches.Count > 0 ? _branches.Keys[_branches.Count - 1] : new GH_Path(0));
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsureBranch(path).AddRange(data ?? Enumerable.Empty<T>());

        public void Insert(T data, GH_Path path, int index)
        {
            var branch = EnsureBranch(path);
            while (branch.Count < index) branch.Add(default(T));
            if (index < branch.Count) branch[index] = data; else branch.Add(data);
        }

        public void Clear() => _branches.Clear();
        public void Clear_DataItem(GH_Path path, int index) { if (_branches.TryGetValue(path, out var b) && index < b.Count) b[index] = default(T); }

        public void MergeStructure(GH_Structure<T> other)
        {
            if (other == null) return;
            foreach (var kv in other._branches) EnsureBranch(kv.Key).AddRange(kv.Value);
        }

        public IEnumerable<IGH_Goo> AllData(bool skipNulls) => _branches.Values.SelectMany(b => b).Where(v => !skipNulls || v != null).Cast<IGH_Goo>();
        public List<T> FlattenData() => _branches.Values.SelectMany(b => b).ToList();

        public void Flatten() => Flatten(new GH_Path(0));
        public void Flatten(GH_Path path)
        {
            var all = FlattenData();
            _branches.Clear();
            _branches[path ?? new GH_Path(0)] = all;
        }

        public void Graft(bool removeNulls) => Graft(removeNulls ? GH_GraftMode.GraftNonEmpty : GH_GraftMode.GraftAll);
        public void Graft(GH_GraftMode mode)
        {
            var old = _branches.ToList();
            _branches.Clear();
            foreach (var kv in old)
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    if (mode == GH_GraftMode.GraftNonEmpty && kv.Value[i] == null) continue;
                    _branches[kv.Key.AppendElement(i)] = new List<T> { kv.Value[i] };
                }
        }

        public void Simplify(GH_SimplificationMode mode)
        {
            if (mode == GH_SimplificationMode.None || _branches.Count == 0) return;
            // Removes the leading indices that all paths share.
            var paths = _branches.Keys.ToList();
            int common = 0;
            int shortest = paths.Min(p => p.Length);
            while (common < shortest - 1 && paths.All(p => p[common] == paths[0][common])) common++;
            if (common == 0) return;
            var old = _branches.ToList();
            _branches.Clear();
            foreach (var kv in old) _branches[new GH_Path(kv.Key.Indices.Skip(common).ToArray())] = kv.Value;
        }

        public GH_Structure<T> Duplicate() => new GH_Structure<T>(this, false);
        public IGH_Structure ShallowDuplicate() => new GH_Structure<T>(this, true);
        public void Reverse() { foreach (var b in _branches.Values) b.Reverse(); }

        public string DataDescription(bool includeIndices, bool includePaths)
        {
            var lines = new List<string>();
            foreach (var kv in _branches)
            {
                if (includePaths) lines.Add(kv.Key.ToString());
                for (int i = 0; i < kv.Value.Count; i++) lines.Add((includeIndices ? $"{i}: " : "") + (kv.Value[i]?.ToString() ?? "<null>"));
            }
            return string.Join(Environment.NewLine, lines);
        }

        public IEnumerator<T> GetEnumerator() => FlattenData().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => $"Tree (Paths = {PathCount}, Items = {DataCount})";
    }
}

namespace Grasshopper.Kernel
{
    public interface IGH_DataTree
    {
        int BranchCount { get; }
        int DataCount { get; }
        IList<GH_Path> Paths { get; }
        IList Branch(GH_Path path);
        IList Branch(int index);
        bool PathExists(GH_Path path);
        void Clear();
        void EnsurePath(GH_Path path);
        void AddItem(object data, GH_Path path);
        IEnumerable<object> AllDataObjects { get; }
        string TopologyDescription { get; }
    }
}

namespace Grasshopper
{
    /// <summary>A tree of plain values: ordered branches of items, each branch at its own path.</summary>
    [Serializable]
    public class DataTree<T> : Kernel.IGH_DataTree, IEnumerable<T>
    {
        readonly SortedList<GH_Path, List<T>> _branches = new SortedList<GH_Path, List<T>>();

        public DataTree() { }
        public DataTree(IEnumerable<T> data, GH_Path path) { AddRange(data, path); }
        public DataTree(DataTree<T> other)
        {
            if (other == null) return;
            foreach (var kv in other._branches) _branches[new GH_Path(kv.Key)] = kv.Value.ToList();
        }

        public int BranchCount => _branches.Count;
        public int DataCount => _branches.Values.Sum(b => b.Count);
        public IList<GH_Path> Paths => _branches.Keys.ToList();
        public List<List<T>> Branches => _branches.Values.ToList();
        public string TopologyDescription => string.Join(Environment.NewLine, _branches.Select(kv => $"{kv.Key} (N = {kv.Value.Count})"));
        public IEnumerable<object> AllDataObjects => AllData().Cast<object>();

        public List<T> Branch(GH_Path path) => _branches.TryGetValue(path, out var b) ? b : null;
        public List<T> Branch(params int[] path) => Branch(new GH_Path(path));
        public List<T> Branch(int index) => _branches.Values[index];
        IList Kernel.IGH_DataTree.Branch(GH_Path path) => Branch(path);
        IList Kernel.IGH_DataTree.Branch(int index) => Branch(index);
        public GH_Path Path(int index) => _branches.Keys[index];
        public bool PathExists(GH_Path path) => _branches.ContainsKey(path);
        public bool PathExists(params int[] indices) => PathExists(new GH_Path(indices));
        public T this[GH_Path path, int index] { get => _branches[path][index]; set => _branches[path][index] = value; }

        public List<T> EnsurePath(GH_Path path)
        {
            if (!_branches.TryGetValue(path, out var branch)) _branches[new GH_Path(path)] = branch = new List<T>();
            return branch;
        }

        public List<T> EnsurePath(params int[] path) => EnsurePath(new GH_Path(path));
        void Kernel.IGH_DataTree.EnsurePath(GH_Path path) => EnsurePath(path);

        public void Add(T data) => Add(data, new GH_Path(0));
        public void Add(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AddRange(IEnumerable<T> data) => AddRange(data, new GH_Path(0));
        public void AddRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data ?? Enumerable.Empty<T>());
        public void AddItem(object data, GH_Path path) => Add((T)data, path);
        public void Insert(T data, GH_Path path, int index) => EnsurePath(path).Insert(index, data);
        public void Clear() => _branches.Clear();
        public List<T> AllData() => _branches.Values.SelectMany(b => b).ToList();

        public void Flatten() => Flatten(new GH_Path(0));
        public void Flatten(GH_Path path)
        {
            var all = AllData();
            _branches.Clear();
            _branches[path ?? new GH_Path(0)] = all;
        }

        public void Graft(bool removeNulls)
        {
            var old = _branches.ToList();
            _branches.Clear();
            foreach (var kv in old)
                for (int i = 0; i < kv.Value.Count; i++)
                {
                    if (removeNulls && kv.Value[i] == null) continue;
                    _branches[kv.Key.AppendElement(i)] = new List<T> { kv.Value[i] };
                }
        }

        public IEnumerator<T> GetEnumerator() => AllData().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => $"Tree (Branches = {BranchCount})";
    }
}
