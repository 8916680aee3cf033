// Stand-in for GH_IO, Grasshopper's serialization library (the host program's), not the real one: named values and
// nested chunks that objects write themselves into and read themselves back from.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace GH_IO.Serialization
{
    public interface GH_ISerializable
    {
        bool Write(GH_IWriter writer);
        bool Read(GH_IReader reader);
    }

    public interface GH_IChunk
    {
        string Name { get; }
        int Index { get; }
        int ItemCount { get; }
        int ChunkCount { get; }
    }

    public interface GH_IWriter : GH_IChunk
    {
        void SetBoolean(string itemName, bool itemValue);
        void SetBoolean(string itemName, int itemIndex, bool itemValue);
        void SetInt32(string itemName, int itemValue);
        void SetInt32(string itemName, int itemIndex, int itemValue);
        void SetInt64(string itemName, long itemValue);
        void SetSingle(string itemName, float itemValue);
        void SetDouble(string itemName, double itemValue);
        void SetDouble(string itemName, int itemIndex, double itemValue);
        void SetDecimal(string itemName, decimal itemValue);
        void SetDate(string itemName, DateTime itemValue);
        void SetGuid(string itemName, Guid itemValue);
        void SetGuid(string itemName, int itemIndex, Guid itemValue);
        void SetString(string itemName, string itemValue);
        void SetString(string itemName, int itemIndex, string itemValue);
        void SetByteArray(string itemName, byte[] itemValue);
        void SetDoubleArray(string itemName, double[] itemValue);
        void SetDrawingColor(string itemName, Color itemValue);
        void SetDrawingPointF(string itemName, PointF itemValue);
        void SetDrawingRectangleF(string itemName, RectangleF itemValue);
        GH_IWriter CreateChunk(string chunkName);
        GH_IWriter CreateChunk(string chunkName, int chunkIndex);
        bool RemoveItem(string itemName);
        bool RemoveChunk(string chunkName);
    }

    public interface GH_IReader : GH_IChunk
    {
        bool ItemExists(string itemName);
        bool ItemExists(string itemName, int itemIndex);
        bool ChunkExists(string chunkName);
        bool ChunkExists(string chunkName, int chunkIndex);
        bool GetBoolean(string itemName);
        bool GetBoolean(string itemName, int itemIndex);
        int GetInt32(string itemName);
        int GetInt32(string itemName, int itemIndex);
        long GetInt64(string itemName);
        float GetSingle(string itemName);
        double GetDouble(string itemName);
        double GetDouble(string itemName, int itemIndex);
        decimal GetDecimal(string itemName);
        DateTime GetDate(string itemName);
        Guid GetGuid(string itemName);
        Guid GetGuid(string itemName, int itemIndex);
        string GetString(string itemName);
        string GetString(string itemName, int itemIndex);
        byte[] GetByteArray(string itemName);
        double[] GetDoubleArray(string itemName);
        Color GetDrawingColor(string itemName);
        PointF GetDrawingPointF(string itemName);
        RectangleF GetDrawingRectangleF(string itemName);
        bool TryGetBoolean(string itemName, ref bool value);
        bool TryGetInt32(string itemName, ref int value);
        bool TryGetInt64(string itemName, ref long value);
        bool TryGetDouble(string itemName, ref double value);
        bool TryGetString(string itemName, ref string value);
        bool TryGetGuid(string itemName, ref Guid value);
        bool TryGetDrawingColor(string itemName, ref Color value);
        GH_IReader FindChunk(string chunkName);
        GH_IReader FindChunk(string chunkName, int chunkIndex);
        List<GH_IReader> Chunks { get; }
        List<GH_Item> Items { get; }
        GH_Item FindItem(string itemName);
        GH_Item FindItem(string itemName, int itemIndex);
    }

    [Serializable]
    public class GH_Item
    {
        public GH_Item(string name, int index, object value) { Name = name; Index = index; Value = value; }
        public string Name { get; }
        public int Index { get; }
        public bool HasIndex => Index >= 0;
        public object Value { get; }
        public override string ToString() => $"{Name}{(HasIndex ? $"({Index})" : "")} = {Value}";
    }

    /// <summary>
    /// A named chunk of values and child chunks. Values are kept as given and read back by name and index; reading a
    /// missing value throws, as the host does.
    /// </summary>
    [Serializable]
    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        readonly List<GH_Item> _items = new List<GH_Item>();
        readonly List<GH_Chunk> _chunks = new List<GH_Chunk>();

        public GH_Chunk(string name) : this(name, -1) { }
        public GH_Chunk(string name, int index) { Name = name; Index = index; }

        public string Name { get; }
        public int Index { get; }
        public int ItemCount => _items.Count;
        public int ChunkCount => _chunks.Count;
        public List<GH_IReader> Chunks => _chunks.Cast<GH_IReader>().ToList();
        public List<GH_Item> Items => _items.ToList();

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        void Set(string name, int index, object value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Item names cannot be empty.", nameof(name));
            _items.RemoveAll(i => Same(i.Name, name) && i.Index == index);
            _items.Add(new GH_Item(name, index, value));
        }

        public GH_Item FindItem(string itemName) => FindItem(itemName, -1);
        public GH_Item FindItem(string itemName, int itemIndex) => _items.FirstOrDefault(i => Same(i.Name, itemName) && i.Index == itemIndex);

        T Get<T>(string name, int index)
        {
            var item = FindItem(name, index) ?? throw new KeyNotFoundException($"Item {name}{(index >= 0 ? $"({index})" : "")} does not exist in chunk {Name}.");
            if (item.Value is T t) return t;
            return (T)Convert.ChangeType(item.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        bool TryGet<T>(string name, ref T value)
        {
            var item = FindItem(name, -1);
            if (item == null) return false;
            try { value = Get<T>(name, -1); return true; }
            catch (InvalidCastException) { return false; }
            catch (FormatException) { return false; }
        }

        public void SetBoolean(string itemName, bool itemValue) => Set(itemName, -1, itemValue);
        public void SetBoolean(string itemName, int itemIndex, bool itemValue) => Set(itemName, itemIndex, itemValue);
        public void SetInt32(string itemName, int itemValue) => Set(itemName, -1, itemValue);
        public void SetInt32(string itemName, int itemIndex, int itemValue) => Set(itemName, itemIndex, itemValue);
        public void SetInt64(string itemName, long itemValue) => Set(itemName, -1, itemValue);
        public void SetSingle(string itemName, float itemValue) => Set(itemName, -1, itemValue);
        public void SetDouble(string itemName, double itemValue) => Set(itemName, -1, itemValue);
        public void SetDouble(string itemName, int itemIndex, double itemValue) => Set(itemName, itemIndex, itemValue);
        public void SetDecimal(string itemName, decimal itemValue) => Set(itemName, -1, itemValue);
        public void SetDate(string itemName, DateTime itemValue) => Set(itemName, -1, itemValue);
        public void SetGuid(string itemName, Guid itemValue) => Set(itemName, -1, itemValue);
        public void SetGuid(string itemName, int itemIndex, Guid itemValue) => Set(itemName, itemIndex, itemValue);
        public void SetString(string itemName, string itemValue) => Set(itemName, -1, itemValue);
        public void SetString(string itemName, int itemIndex, string itemValue) => Set(itemName, itemIndex, itemValue);
        public void SetByteArray(string itemName, byte[] itemValue) => Set(itemName, -1, itemValue?.ToArray());
        public void SetDoubleArray(string itemName, double[] itemValue) => Set(itemName, -1, itemValue?.ToArray());
        public void SetDrawingColor(string itemName, Color itemValue) => Set(itemName, -1, itemValue);
        public void SetDrawingPointF(string itemName, PointF itemValue) => Set(itemName, -1, itemValue);
        public void SetDrawingRectangleF(string itemName, RectangleF itemValue) => Set(itemName, -1, itemValue);

        public GH_IWriter CreateChunk(string chunkName) => CreateChunk(chunkName, -1);
        public GH_IWriter CreateChunk(string chunkName, int chunkIndex)
        {
            var chunk = new GH_Chunk(chunkName, chunkIndex);
            _chunks.Add(chunk);
            return chunk;
        }

        public bool RemoveItem(string itemName) => _items.RemoveAll(i => Same(i.Name, itemName)) > 0;
        public bool RemoveChunk(string chunkName) => _chunks.RemoveAll(c => Same(c.Name, chunkName)) > 0;

        public bool ItemExists(string itemName) => FindItem(itemName, -1) != null;
        public bool ItemExists(string itemName, int itemIndex) => FindItem(itemName, itemIndex) != null;
        public bool ChunkExists(string chunkName) => FindChunk(chunkName) != null;
        public bool ChunkExists(string chunkName, int chunkIndex) => FindChunk(chunkName, chunkIndex) != null;
        public GH_IReader FindChunk(string chunkName) => _chunks.FirstOrDefault(c => Same(c.Name, chunkName));
        public GH_IReader FindChunk(string chunkName, int chunkIndex) => _chunks.FirstOrDefault(c => Same(c.Name, chunkName) && c.Index == chunkIndex);

        public bool GetBoolean(string itemName) => Get<bool>(itemName, -1);
        public bool GetBoolean(string itemName, int itemIndex) => Get<bool>(itemName, itemIndex);
        public int GetInt32(string itemName) => Get<int>(itemName, -1);
        public int GetInt32(string itemName, int itemIndex) => Get<int>(itemName, itemIndex);
        public long GetInt64(string itemName) => Get<long>(itemName, -1);
        public float GetSingle(string itemName) => Get<float>(itemName, -1);
        public double GetDouble(string itemName) => Get<double>(itemName, -1);
        public double GetDouble(string itemName, int itemIndex) => Get<double>(itemName, itemIndex);
        public decimal GetDecimal(string itemName) => Get<decimal>(itemName, -1);
        public DateTime GetDate(string itemName) => Get<DateTime>(itemName, -1);
        public Guid GetGuid(string itemName) => Get<Guid>(itemName, -1);
        public Guid GetGuid(string itemName, int itemIndex) => Get<Guid>(itemName, itemIndex);
        public string GetString(string itemName) => Get<string>(itemName, -1);
        public string GetString(string itemName, int itemIndex) => Get<string>(itemName, itemIndex);
        public byte[] GetByteArray(string itemName) => Get<byte[]>(itemName, -1)?.ToArray();
        public double[] GetDoubleArray(string itemName) => Get<double[]>(itemName, -1)?.ToArray();
        public Color GetDrawingColor(string itemName) => Get<Color>(itemName, -1);
        public PointF GetDrawingPointF(string itemName) => Get<PointF>(itemName, -1);
        public RectangleF GetDrawingRectangleF(string itemName) => Get<RectangleF>(itemName, -1);

        public bool TryGetBoolean(string itemName, ref bool value) => TryGet(itemName, ref value);
        public bool TryGetInt32(string itemName, ref int value) => TryGet(itemName, ref value);
        public bool TryGetInt64(string itemName, ref long value) => TryGet(itemName, ref value);
        public bool TryGetDouble(string itemName, ref double value) => TryGet(itemName, ref value);
        public bool TryGetString(string itemName, ref string value) => TryGet(itemName, ref value);
        public bool TryGetGuid(string itemName, ref Guid value) => TryGet(itemName, ref value);
        public bool TryGetDrawingColor(string itemName, ref Color value) => TryGet(itemName, ref value);

        public override string ToString() => $"{Name} ({ItemCount} items, {ChunkCount} chunks)";
    }

    /// <summary>
    /// An archive: a root chunk that objects are appended to, each under its own name, and extracted from.
    /// It can be written to and read from bytes.
    /// </summary>
    [Serializable]
    public class GH_Archive
    {
        GH_Chunk _root = new GH_Chunk("Root");

        public GH_IWriter GetRootNode => _root;

        public bool AppendObject(GH_ISerializable obj, string name)
        {
            if (obj == null) return false;
            _root.RemoveChunk(name);
            return obj.Write(_root.CreateChunk(name));
        }

        public bool ExtractObject(GH_ISerializable obj, string name)
        {
            var chunk = _root.FindChunk(name);
            return obj != null && chunk != null && obj.Read(chunk);
        }

        public byte[] Serialize_Binary()
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, _root);
                return stream.ToArray();
            }
        }

        public void Clear() => _root = new GH_Chunk("Root");
    }
}
