// Stand-in for Grasshopper (the host program), not the real one: the kernel's enumerations and delegates.
using System;

namespace Grasshopper.Kernel
{
    [Flags]
    public enum GH_Exposure
    {
        hidden = -1,
        primary = 2,
        secondary = 4,
        tertiary = 8,
        quarternary = 16,
        quinary = 32,
        senary = 64,
        septenary = 128,
        dropdown = 1,
        obscure = 65536
    }

    public enum GH_ParamAccess { item = 0, list = 1, tree = 2 }
    public enum GH_ParamKind { unknown = -1, floating = 0, input = 1, output = 2 }
    public enum GH_ParameterSide { Input = 0, Output = 1 }
    public enum GH_RuntimeMessageLevel { Blank = 0, Remark = 1, Warning = 10, Error = 20 }
    public enum GH_LibraryLicense { unset = 0, opensource = 1, free = 2, commercial = 3, developer = 4, trial = 5, demo = 6, expired = 7 }
    public enum GH_LoadingInstruction { Proceed = 0, Abort = 1 }
    public enum GH_ObjectType { CompiledObject = 0, UserObject = 1, ExternalObject = 2, Unknown = 3 }
    public enum GH_DocumentContext { None = 0, Loaded = 1, Unloaded = 2, Open = 3, Close = 4, Lock = 5, Unlock = 6 }
    public enum GH_ProcessStep { PreProcess = 0, Process = 1, PostProcess = 2 }
    public enum GH_SolutionPhase { Blank = 0, Collecting = 1, Collected = 2, Computing = 3, Computed = 4, Failed = 5 }
    public enum GH_ObjectResponse { Ignore = 0, Handled = 1, Capture = 2, Release = 3 }
    public enum GH_GetterResult { success = 0, cancel = 1, accept = 2 }
    public enum GH_DataMapping { None = 0, Flatten = 1, Graft = 2 }
    public enum GH_PreviewFilter { none = 0, selected = 1 }
    public enum GH_PreviewMode { Disabled = 0, Wireframe = 1, Shaded = 2 }
    public enum GH_ParamWireDisplay { @default = 0, faint = 1, hidden = 2 }
    public enum GH_RelevantObjectFilter { All = 0, ObjectsOnly = 1, ClustersOnly = 2 }
    public enum GH_SolutionMode { Default = 0, Silent = 1, CommandLine = 2 }

    public enum GH_ObjectEventType
    {
        Unknown = 0,
        Icon = 1,
        IconDisplayMode = 2,
        Layout = 3,
        NickName = 4,
        NickNameAccepted = 5,
        Preview = 6,
        Enabled = 7,
        Sources = 8,
        DataMatching = 9,
        Options = 10,
        PersistentData = 11,
        Selected = 12,
        Custom = 13,
        Locked = 14
    }

    public delegate void GH_ObjectChangedEventHandler(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e);
    public delegate void GH_SolutionExpiredEventHandler(IGH_DocumentObject sender, GH_SolutionExpiredEventArgs e);

    public class GH_ObjectChangedEventArgs : EventArgs
    {
        public GH_ObjectChangedEventArgs(GH_ObjectEventType type) : this(type, null) { }
        public GH_ObjectChangedEventArgs(GH_ObjectEventType type, object tag) { Type = type; Tag = tag; }
        public GH_ObjectEventType Type { get; }
        public object Tag { get; }
    }

    public class GH_SolutionExpiredEventArgs : EventArgs
    {
        public GH_SolutionExpiredEventArgs(bool recompute) { Recompute = recompute; }
        public bool Recompute { get; }
    }

    public class GH_SolutionEventArgs : EventArgs
    {
        public GH_SolutionEventArgs(GH_Document document, TimeSpan duration) { Document = document; Duration = duration; }
        public GH_Document Document { get; }
        public TimeSpan Duration { get; }
    }

    public class GH_DocContextEventArgs : EventArgs
    {
        public GH_DocContextEventArgs(GH_Document document, GH_DocumentContext context) { Document = document; Context = context; }
        public GH_Document Document { get; }
        public GH_DocumentContext Context { get; }
    }

    public class GH_DocObjectEventArgs : EventArgs
    {
        public GH_DocObjectEventArgs(GH_Document document, System.Collections.Generic.IList<IGH_DocumentObject> objects) { Document = document; Objects = objects; }
        public GH_Document Document { get; }
        public System.Collections.Generic.IList<IGH_DocumentObject> Objects { get; }
        public int ObjectCount => Objects.Count;
    }
}
