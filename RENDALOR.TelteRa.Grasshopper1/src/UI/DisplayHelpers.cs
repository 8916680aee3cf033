/*
 * Lazily caches wrappers around the Rhino main window and the Grasshopper editor window handles.
 * It also animates a Grasshopper canvas so that a given rectangle is centred and takes up at most
 * half the view.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using RENDALOR.UI.WPF.Helpers.WinFormHelpers;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.UI {
    public static class DisplayHelpers {
        static private IWin32Window _rhWindow;
        static public IWin32Window RhinoWindow {
            get {
                if (_rhWindow == null) {
                    var wind = Rhino.RhinoApp.MainWindowHandle();
                    // A zero handle returns null without caching, so a later call tries again once
                    // the window exists.
                    if (wind == IntPtr.Zero) {
                        return null;
                    }
                    _rhWindow = new WindowWrapper(wind);
                }
                return _rhWindow;
            }
        }

        static private IWin32Window _ghWindow;
        static public IWin32Window GrasshopperWindow {
            get {
                if (_ghWindow == null) {
                    var wind = Instances.DocumentEditor.Handle;
                    // Same retry-on-zero rule as the Rhino window.
                    if (wind == IntPtr.Zero) {
                        return null;
                    }
                    _ghWindow = new WindowWrapper(wind);
                }
                return _ghWindow;
            }
        }


        static public void Focus(PointF pivot, RectangleF zone, int duration = 250, GH_Canvas canvas = null) {
            if (canvas == null) {
                canvas = Instances.ActiveCanvas;
            }
            // The zoom makes the zone span half the screen on its tighter axis. For example, a
            // 1000×600 screen and a 200×100 zone give 2.5 by width and 3 by height, and the
            // smaller value, 2.5, is used.
            float zoom = Convert.ToSingle(canvas.Viewport.ScreenPort.Width / (zone.Width * 2f));
            var scr = canvas.Viewport.ScreenPort;
            var heightZoom = Convert.ToSingle(canvas.Viewport.ScreenPort.Height / (zone.Height * 2f));
            zoom = Math.Min(zoom, heightZoom);
            // Midpoint of the zone in canvas coordinates, which the named view centres on.
            var center = new PointF(zone.Left + (zone.Right - zone.Left) / 2f, zone.Bottom + (zone.Top - zone.Bottom) / 2f);
            var view = new GH_NamedView("focus", center, zoom, GH_NamedViewType.focus);
            view.SetToViewport(canvas, duration);
            canvas.Refresh();

        }
    }
}
