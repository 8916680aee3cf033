// Stand-in for Grasshopper (the host program), not the real one: the component server that loads add-in assemblies
// and makes objects from registered proxies, and the library information of add-ins.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Grasshopper.Kernel
{
    public interface IGH_ObjectProxy
    {
        Guid LibraryGuid { get; }
        GH_ObjectType Kind { get; }
        bool SDKCompliant { get; }
        Type Type { get; }
        Guid Guid { get; }
        IGH_InstanceDescription Desc { get; }
        GH_Exposure Exposure { get; set; }
        bool Obsolete { get; }
        Bitmap Icon { get; }
        string Location { get; }
        IGH_ObjectProxy DuplicateProxy();
        IGH_DocumentObject CreateInstance();
    }

    /// <summary>The proxy the host makes for a compiled object type found in a loaded assembly.</summary>
    public class GH_ObjectProxy : IGH_ObjectProxy
    {
        public GH_ObjectProxy(IGH_DocumentObject prototype, Guid libraryGuid)
        {
            Type = prototype.GetType();
            Guid = prototype.ComponentGuid;
            Desc = new GH_InstanceDescription(prototype);
            Exposure = prototype.Exposure;
            Obsolete = prototype.Obsolete;
            Icon = prototype.Icon_24x24;
            LibraryGuid = libraryGuid;
        }

        GH_ObjectProxy(GH_ObjectProxy other)
        {
            Type = other.Type; Guid = other.Guid; Desc = other.Desc; Exposure = other.Exposure; Obsolete = other.Obsolete; Icon = other.Icon; LibraryGuid = other.LibraryGuid;
        }

        public Guid LibraryGuid { get; }
        public GH_ObjectType Kind => GH_ObjectType.CompiledObject;
        public bool SDKCompliant => true;
        public Type Type { get; }
        public Guid Guid { get; }
        public IGH_InstanceDescription Desc { get; }
        public GH_Exposure Exposure { get; set; }
        public bool Obsolete { get; }
        public Bitmap Icon { get; }
        public string Location => Type.Assembly.Location;
        public IGH_ObjectProxy DuplicateProxy() => new GH_ObjectProxy(this);
        public IGH_DocumentObject CreateInstance() => (IGH_DocumentObject)Activator.CreateInstance(Type);
        public override string ToString() => Desc.Name;
    }

    /// <summary>What an add-in tells about itself; the host finds one in each assembly it loads.</summary>
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => GetType().Assembly.GetName().Name;
        public virtual Bitmap Icon => null;
        public virtual string Description => string.Empty;
        public virtual Guid Id => GetType().GUID;
        public virtual string AuthorName => string.Empty;
        public virtual string AuthorContact => string.Empty;
        public virtual string Version => GetType().Assembly.GetName().Version.ToString();
        public virtual GH_LibraryLicense License => GH_LibraryLicense.unset;
        public Assembly Assembly { get; internal set; }
        public string Location => Assembly?.Location;
        public bool IsCoreLibrary => false;
        public override string ToString() => Name;
    }

    /// <summary>An add-in's entry point: the host calls PriorityLoad before it loads anything else of the assembly.</summary>
    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }

    public class GH_ComponentServer
    {
        readonly List<IGH_ObjectProxy> _proxies = new List<IGH_ObjectProxy>();
        readonly List<GH_AssemblyInfo> _libraries = new List<GH_AssemblyInfo>();
        readonly Dictionary<string, Bitmap> _categoryIcons = new Dictionary<string, Bitmap>();
        readonly Dictionary<string, string> _categoryShortNames = new Dictionary<string, string>();
        readonly Dictionary<string, char> _categorySymbols = new Dictionary<string, char>();

        /// <summary>The host's own objects (its parameters, panels, toggles…) are registered before any add-in's.</summary>
        public GH_ComponentServer()
        {
            LoadAssembly(typeof(GH_ComponentServer).Assembly);
        }

        public List<IGH_ObjectProxy> ObjectProxies => _proxies.ToList();
        public List<GH_AssemblyInfo> Libraries => _libraries.ToList();

        /// <summary>The ribbon is redrawn here in the host; there is no ribbon in this one.</summary>
        public static void UpdateRibbonUI() { }

        public bool AddProxy(IGH_ObjectProxy proxy)
        {
            if (proxy == null) return false;
            lock (_proxies)
            {
                if (_proxies.Any(p => p.Guid == proxy.Guid)) return false;
                _proxies.Add(proxy);
                return true;
            }
        }

        public bool IsObjectCached(Guid id)
        {
            lock (_proxies) return _proxies.Any(p => p.Guid == id);
        }

        public bool RemoveCachedObject(Guid id)
        {
            lock (_proxies) return _proxies.RemoveAll(p => p.Guid == id) > 0;
        }

        public IGH_ObjectProxy EmitObjectProxy(Guid id)
        {
            lock (_proxies) return _proxies.FirstOrDefault(p => p.Guid == id);
        }

        /// <summary>Makes a new object from the proxy registered under the id; null when there is none.</summary>
        public IGH_DocumentObject EmitObject(Guid id) => EmitObjectProxy(id)?.CreateInstance();

        public IGH_ObjectProxy FindObjectByName(string name, bool includeHidden, bool includeObsolete)
        {
            lock (_proxies)
                return _proxies
                    .Where(p => (includeHidden || p.Exposure != GH_Exposure.hidden) && (includeObsolete || !p.Obsolete))
                    .FirstOrDefault(p => string.Equals(p.Desc.Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Desc.NickName, name, StringComparison.OrdinalIgnoreCase));
        }

        public GH_AssemblyInfo FindAssembly(Guid id) => _libraries.FirstOrDefault(l => l.Id == id);

        public void AddCategoryIcon(string category, Bitmap icon) => _categoryIcons[category] = icon;
        public void AddCategoryShortName(string category, string shortName) => _categoryShortNames[category] = shortName;
        public void AddCategorySymbolName(string category, char symbol) => _categorySymbols[category] = symbol;

        /// <summary>Loads an add-in assembly (a .gha) from its file, as the host does at start; see <see cref="LoadAssembly"/>.</summary>
        public bool LoadGHA(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
            return LoadAssembly(Assembly.LoadFrom(path));
        }

        /// <summary>
        /// Loads an add-in assembly: reads its library information, runs the PriorityLoad of each of its priority
        /// classes (an Abort stops the loading of the assembly), then registers a proxy for each public object type it
        /// holds that can be made without arguments.
        /// </summary>
        public bool LoadAssembly(Assembly assembly)
        {
            if (assembly == null) return false;
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

            bool Creatable(Type t) => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null;

            GH_AssemblyInfo info = null;
            foreach (var t in types.Where(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t) && Creatable(t)))
            {
                info = (GH_AssemblyInfo)Activator.CreateInstance(t);
                info.Assembly = assembly;
                if (_libraries.All(l => l.Id != info.Id)) _libraries.Add(info);
            }

            foreach (var t in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t) && Creatable(t)))
            {
                var priority = (GH_AssemblyPriority)Activator.CreateInstance(t);
                if (priority.PriorityLoad() == GH_LoadingInstruction.Abort) return false;
            }

            foreach (var t in types.Where(t => t.IsPublic && typeof(IGH_DocumentObject).IsAssignableFrom(t) && Creatable(t)))
            {
                try
                {
                    var prototype = (IGH_DocumentObject)Activator.CreateInstance(t);
                    AddProxy(new GH_ObjectProxy(prototype, info?.Id ?? Guid.Empty));
                }
                catch (Exception)
                {
                    // The host skips objects that fail to construct.
                }
            }
            return true;
        }
    }
}
