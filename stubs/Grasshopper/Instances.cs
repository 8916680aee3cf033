// Stand-in for Grasshopper (the host program), not the real one: the host's global instances and settings.
// There is no Grasshopper window here: the editor and canvas are null until the host code makes them.
using System;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper
{
    public delegate void CanvasCreatedEventHandler(GH_Canvas canvas);
    public delegate void CentralSettingsChangedEventHandler();

    public static class Instances
    {
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
        public static GH_DocumentServer DocumentServer { get; } = new GH_DocumentServer();
        public static GH_DocumentEditor DocumentEditor { get; internal set; }
        public static GH_Canvas ActiveCanvas { get; internal set; }
        public static bool IsDocumentEditor => DocumentEditor != null;
        public static bool CanBeInitialized => true;
        public static event CanvasCreatedEventHandler CanvasCreated;

        internal static void OnCanvasCreated(GH_Canvas canvas)
        {
            ActiveCanvas = canvas;
            CanvasCreated?.Invoke(canvas);
        }

        public static void RedrawCanvas() => ActiveCanvas?.Refresh();
        public static void InvalidateCanvas() => ActiveCanvas?.Invalidate();
    }

    public static class CentralSettings
    {
        static double _previewPlaneRadius = 4.0;
        static bool _canvasFullNames;

        public static event CentralSettingsChangedEventHandler PreviewPlaneRadiusChanged;
        public static event CentralSettingsChangedEventHandler CanvasFullNamesChanged;

        public static double PreviewPlaneRadius
        {
            get => _previewPlaneRadius;
            set
            {
                if (_previewPlaneRadius == value) return;
                _previewPlaneRadius = value;
                PreviewPlaneRadiusChanged?.Invoke();
            }
        }

        public static bool CanvasFullNames
        {
            get => _canvasFullNames;
            set
            {
                if (_canvasFullNames == value) return;
                _canvasFullNames = value;
                CanvasFullNamesChanged?.Invoke();
            }
        }

        public static Rhino.Display.PointStyle PreviewPointStyle { get; set; } = Rhino.Display.PointStyle.X;
    }
}
