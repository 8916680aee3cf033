// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: the application and its one open document.
// There is no Rhino window here: the command line writes to the console and scripts run nothing.
using System;
using System.Windows.Forms;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public static class RhinoApp
    {
        static readonly HostWindow _mainWindow = new HostWindow();

        public static event EventHandler AppSettingsChanged;

        public static int ExeVersion => 7;
        public static Version Version => new Version(7, 0);
        public static string Name => "Rhinoceros";
        public static IntPtr MainWindowHandle() => IntPtr.Zero;
        public static HostWindow MainApplicationWindow => _mainWindow;
        public static bool InvokeRequired => false;

        public static void WriteLine(string message) => Console.WriteLine(message);
        public static void WriteLine(string format, params object[] args) => Console.WriteLine(format, args);
        public static void Write(string message) => Console.Write(message);
        /// <summary>Lets the window messages waiting on this thread run; without a message loop there are none.</summary>
        public static void Wait()
        {
            if (Application.MessageLoop) Application.DoEvents();
        }

        /// <summary>Rhino's command scripts have no interpreter here: nothing runs.</summary>
        public static bool RunScript(string script, bool echo) => false;
        public static bool RunScript(string script, string mruDisplayString, bool echo) => false;
    }

    /// <summary>
    /// The host's main window: a handle-less window that runs what is handed to it at once, on the calling thread.
    /// </summary>
    public class HostWindow : IWin32Window
    {
        public IntPtr Handle => IntPtr.Zero;
        public bool InvokeRequired => false;
        public object Invoke(Delegate method) => method.DynamicInvoke();
        public object Invoke(Delegate method, params object[] args) => method.DynamicInvoke(args);
    }

    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(RhinoDoc document) { Document = document; }
        public RhinoDoc Document { get; }
    }

    public class DocumentOpenEventArgs : DocumentEventArgs
    {
        public DocumentOpenEventArgs(RhinoDoc document, string fileName) : base(document) { FileName = fileName; }
        public string FileName { get; }
        public bool Merge => false;
        public bool Reference => false;
    }

    /// <summary>
    /// A Rhino document: its units and tolerances, and the tables of objects, layers, block definitions and views.
    /// One document is open (<see cref="ActiveDoc"/>); it is not saved anywhere.
    /// </summary>
    public class RhinoDoc
    {
        static RhinoDoc _activeDoc;
        static uint _serialNumbers;

        public static event EventHandler<DocumentOpenEventArgs> EndOpenDocument;
        public static event EventHandler<DocumentEventArgs> DocumentPropertiesChanged;
        public static event EventHandler<DocumentEventArgs> NewDocument;
        public static event EventHandler<DocObjects.RhinoObjectEventArgs> AddRhinoObject;
        public static event EventHandler<DocObjects.RhinoObjectEventArgs> DeleteRhinoObject;
        public static event EventHandler<DocObjects.RhinoReplaceObjectEventArgs> ReplaceRhinoObject;
        public static event EventHandler<DocObjects.RhinoObjectSelectionEventArgs> SelectObjects;
        public static event EventHandler<DocObjects.RhinoDeselectAllObjectsEventArgs> DeselectAllObjects;
        public static event EventHandler<DocObjects.RhinoObjectSelectionEventArgs> DeselectObjects;
        public static event EventHandler<DocObjects.RhinoModifyObjectAttributesEventArgs> ModifyObjectAttributes;

        UnitSystem _unitSystem = UnitSystem.Millimeters;

        RhinoDoc()
        {
            RuntimeSerialNumber = ++_serialNumbers;
            Objects = new ObjectTable(this);
            Layers = new LayerTable(this);
            InstanceDefinitions = new InstanceDefinitionTable(this);
            Views = new ViewTable(this);
            Materials = new MaterialTable(this);
        }

        public static RhinoDoc ActiveDoc
        {
            get => _activeDoc ?? (_activeDoc = new RhinoDoc());
            set => _activeDoc = value;
        }

        public static RhinoDoc Create(string modelTemplateFileName)
        {
            ActiveDoc = new RhinoDoc();
            NewDocument?.Invoke(null, new DocumentEventArgs(ActiveDoc));
            return ActiveDoc;
        }

        public uint RuntimeSerialNumber { get; }
        public string Name { get; set; } = "Untitled";
        public string Path { get; set; }
        public bool Modified { get; set; }
        public ObjectTable Objects { get; }
        public LayerTable Layers { get; }
        public InstanceDefinitionTable InstanceDefinitions { get; }
        public ViewTable Views { get; }
        public MaterialTable Materials { get; }
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
        public double ModelAngleToleranceRadians { get; set; } = Math.PI / 180.0;

        public UnitSystem ModelUnitSystem
        {
            get => _unitSystem;
            set
            {
                if (_unitSystem == value) return;
                _unitSystem = value;
                DocumentPropertiesChanged?.Invoke(this, new DocumentEventArgs(this));
            }
        }

        internal void RaiseAdd(DocObjects.RhinoObject o) => AddRhinoObject?.Invoke(this, new DocObjects.RhinoObjectEventArgs(o));
        internal void RaiseDelete(DocObjects.RhinoObject o) => DeleteRhinoObject?.Invoke(this, new DocObjects.RhinoObjectEventArgs(o));
        internal void RaiseReplace(DocObjects.RhinoObject oldObject, DocObjects.RhinoObject newObject) => ReplaceRhinoObject?.Invoke(this, new DocObjects.RhinoReplaceObjectEventArgs(oldObject, newObject));
        internal void RaiseSelect(DocObjects.RhinoObject[] objects, bool selected)
        {
            if (selected) SelectObjects?.Invoke(this, new DocObjects.RhinoObjectSelectionEventArgs(this, objects, true));
            else DeselectObjects?.Invoke(this, new DocObjects.RhinoObjectSelectionEventArgs(this, objects, false));
        }
        internal void RaiseDeselectAll(int count) => DeselectAllObjects?.Invoke(this, new DocObjects.RhinoDeselectAllObjectsEventArgs(this, count));
        internal void RaiseModifyAttributes(DocObjects.RhinoObject o, DocObjects.ObjectAttributes oldAttributes) => ModifyObjectAttributes?.Invoke(this, new DocObjects.RhinoModifyObjectAttributesEventArgs(this, o, oldAttributes));
    }
}
