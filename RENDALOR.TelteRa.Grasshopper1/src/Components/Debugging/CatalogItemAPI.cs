/*
 * Captures a PNG snapshot of a mechanism's or part's display geometry. The method gathers a
 * bounding box from the part visuals registered in the current session, then finds or creates a
 * viewport named Snapshot. It sets a fixed camera and display mode on that viewport, zooms to the
 * box and writes the captured bitmap to alias.png inside directory.
 */
using System;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RENDALOR.Reflection;
using Rhino.Commands;
using System.IO;
using RENDALOR.Reflection.Attributes;
using RENDALOR.TelteRa.Grasshopper1.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Debugging
{
    public static class CatalogItemAPI
    {
        /// <summary>
        /// Does nothing unless run is true; width and height set the captured image size in pixels.
        /// </summary>
        public static void Illustrate(string alias, object value, string directory,
                                      [Default(256)] int width, [Default(256)] int height,
                                      [Default(false)] bool run)
        {
            if (!run)
                return;

            var visualizer = GrasshopperSession.Current.Visuals;

            var bounds = Rhino.Geometry.BoundingBox.Empty;

            // A mechanism contributes every segment whose visual is a PartVisual; a body whose box
            // has either corner farther than 100000 units from the origin is left out of the
            // bounds.
            if (value is Objects.Mechanisms.Mechanism mechanism)
            {
                foreach (var segment in mechanism.Segments)
                {
                    if (!visualizer.TryGetVisual(segment, out var content)
                     || !(content is RhinoCommon5.Display.Visuals.Objects.PartVisual visual))
                        continue;

                    foreach (var g in visual.ActuatedBody)
                    {
                        var item = g.GetBoundingBox(false);
                        if (item.Min.DistanceTo(Rhino.Geometry.Point3d.Origin) > 100000)
                            continue;

                        if (item.Max.DistanceTo(Rhino.Geometry.Point3d.Origin) > 100000)
                            continue;

                        bounds.Union(item);
                    }
                }
                
            }

            else if (value is RENDALOR.Objects.Parts.Part parts 
                  && visualizer.TryGetVisual(parts, out var partContent) 
                  && partContent is RhinoCommon5.Display.Visuals.Objects.PartVisual partVisual)
            {
                    // A single part adds all of its actuated bodies, with no distance filter.
                    foreach (var g in partVisual.ActuatedBody)
                    {
                        bounds.Union(g.GetBoundingBox(false));
                    }

            }
            else if (!(value is RENDALOR.Objects.Parts.Part))
            {
                // Any value that is neither a mechanism nor a part ends here without touching the
                // views.
                return;
            }

            const string name = "Snapshot";

            // The Snapshot view is looked up case-insensitively and reused on later calls. The
            // loop adds it as a top view with a window 32 pixels taller than height (256 gives
            // 288) until Find returns it.
            var rhinoView = Rhino.RhinoDoc.ActiveDoc.Views.Find(name, false);



            while (rhinoView is null)
            {
                Rhino.RhinoDoc.ActiveDoc.Views.Add(name, Rhino.Display.DefinedViewportProjection.Top, new (0, 0, width, height + 32), true);
                rhinoView = Rhino.RhinoDoc.ActiveDoc.Views.Find(name, false); 
            }

            var viewPort = rhinoView.ActiveViewport;

            // Takes the first of the three display modes that exists by name.
            viewPort.DisplayMode = Rhino.Display.DisplayModeDescription.FindByName("RENDALOR Illustrate")
                                ?? Rhino.Display.DisplayModeDescription.FindByName("Clean Shaded")
                                ?? Rhino.Display.DisplayModeDescription.FindByName("Rendered");

            viewPort.WorldAxesVisible = false;
            viewPort.ConstructionGridVisible = false;
            viewPort.ConstructionAxesVisible = false;

            // The camera is parallel, looks along a fixed direction with world Z up, and is sized
            // to width by height before zooming, so the gathered bounds fill the image.
            viewPort.ChangeToParallelProjection(true);

            var direction = new Rhino.Geometry.Vector3d(-0.696364, 0.696364, -0.173648);

            viewPort.Camera35mmLensLength = 35;
            viewPort.CameraUp = Rhino.Geometry.Vector3d.ZAxis;
            viewPort.Size = new (width, height);
            viewPort.SetCameraDirection(direction, false);
            viewPort.ZoomBoundingBox(bounds);

            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);


            // Collapses doubled backslashes that can come from directory strings, e.g. "C:\\\\out"
            // becomes "C:\\out"; a leading network-share prefix is kept.
            var filename = Path.Combine(directory, alias + ".png");
            filename = filename.StartsWith("\\\\")
                ? "\\\\" + filename.Substring(2).Replace("\\\\", "\\")
                : filename.Replace("\\\\", "\\");

            // The bitmap is encoded to PNG in memory and then written out; FileMode.Create
            // overwrites an earlier file with the same alias.
            using (var image = rhinoView.CaptureToBitmap(viewPort.Size, viewPort.DisplayMode))
            using (var memory = new MemoryStream())
            using (var stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite))
            {
                image.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                var byteArray = memory.ToArray();
                stream.Write(byteArray, 0, byteArray.Length);
            }
           
        }
    }
}
