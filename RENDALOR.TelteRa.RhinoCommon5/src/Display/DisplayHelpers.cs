/*
 * Extension helpers draw RhinoCommon geometry and planes into a display pipeline, drive the active
 * viewport's camera, build pick contexts, capture view images and recolor document objects. The
 * public Draw overload resolves thickness, color and material through GetDisplaySettings, then
 * hands them to a private Draw that picks a pipeline call by object type, with breps and meshes
 * going through DrawBrep and DrawMesh. The CurrentViews, CurrentView and CurrentViewport
 * properties walk down from the active document, and GetPickContext and RedrawViewports depend on
 * them. The ZoomOn overloads reduce an object or point to a bounding box before animating the
 * camera.
 */
using System;
using System.Drawing;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.UI.Display;
using RENDALOR.Units;
using RENDALOR.Units.Length;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Color = System.Drawing.Color;
using Point = Rhino.Geometry.Point;


namespace RENDALOR.TelteRa.RhinoCommon5.Display
{
    public static class DisplayHelpers
    {
        /// <summary>
        /// Resolves the settings for one draw: any argument left null takes a fixed default, and
        /// isHighlighted then chooses either the highlighted or the default triple.
        /// </summary>
        private static void GetDisplaySettings(out int thickness, out Color color, out DisplayMaterial material,
            bool isHighlighted = false, int? highlightedThickness = null, Color? highlightedColor = null,
            DisplayMaterial highlightedMaterial = null, int? defaultThickness = null, Color? defaultColor = null,
            DisplayMaterial defaultMaterial = null)
        {
            if (!defaultThickness.HasValue)
            {
                // DPI scaling is rounded before it is multiplied, so a scaling of 1.0 gives 3 + 2
                // = 5 and 2.0 gives 7. Math.Round rounds halves to even, so 1.5 rounds to 2 and
                // also gives 7.
                defaultThickness = 3 + (int)Math.Round(RhinoDisplaySettings.DpiScaling) * 2;
            }

            if (!highlightedThickness.HasValue)
            {
                // Highlighted lines grow by three per scaling step instead of two, so a scaling of
                // 1.0 gives 6 and 2.0 gives 9.
                highlightedThickness = 3 + (int)Math.Round(RhinoDisplaySettings.DpiScaling) * 3;
            }

            if (!defaultColor.HasValue)
            {
                defaultColor = Color.FromArgb(95, 95, 95);
            }

            if (!highlightedColor.HasValue)
            {
                highlightedColor = Color.Black;
            }

            // When no material is passed, one is built from the resolved color with a transparency
            // of 0.33, so the default shading shows through.
            if (defaultMaterial == null || !defaultColor.HasValue || defaultColor.Value != defaultColor)
            {
                defaultMaterial = new DisplayMaterial(defaultColor.Value, 0.33);
            }

            if (highlightedMaterial == null || highlightedColor.HasValue == false ||
                highlightedColor.Value != highlightedColor)
            {
                highlightedMaterial = new DisplayMaterial(highlightedColor.Value);
            }

            // The nullable fields all hold values by this point, so reading .Value cannot fail.
            thickness = (isHighlighted ? highlightedThickness : defaultThickness).Value;
            color = (isHighlighted ? highlightedColor : defaultColor).Value;
            material = isHighlighted ? highlightedMaterial : defaultMaterial;
        }

        public static void Draw(this DisplayPipeline pipeline, GeometryBase toDraw, bool isHighlighted = false,
            int? highlightedThickness = null, Color? highlightedColor = null, DisplayMaterial highlightedMaterial = null,
            int? defaultThickness = null, Color? defaultColor = null, DisplayMaterial defaultMaterial = null,
            bool drawShaded = true, bool drawWireFrame = false)
        {
            GetDisplaySettings(out var thickness, out var color, out var material, isHighlighted,
                highlightedThickness, highlightedColor, highlightedMaterial, defaultThickness, defaultColor,
                defaultMaterial);

            pipeline.Draw(toDraw, thickness, color, material, drawShaded, drawWireFrame);
        }

        /// <summary>
        /// Draws the plane as frame axes whose length comes from the current display settings'
        /// TargetAxesLength. That length is converted from a metre measurement to a plain double,
        /// then kept whole when highlighted or cut to 70 percent otherwise, so 100 becomes 70.
        /// </summary>
        public static void Draw(this DisplayPipeline pipeline, Plane toDraw, bool isHighlighted = false,
            Color? color = null)
        {
            VisualHelpers.DrawFrameAxes(pipeline, toDraw,
                RENDALOR.Runtime.Converters.Converter<m, double>.From(
                    ((Measurement<m, Length>)DisplaySettings.Current.TargetAxesLength).Value) *
                (isHighlighted ? 1 : 0.7), color, color, color);
        }

        private static void Draw(this DisplayPipeline pipeline, GeometryBase toDraw, int thickness, Color color,
            DisplayMaterial material,
            bool drawShaded = true, bool drawWireFrame = false)
        {
            // Null or invalid geometry is skipped without drawing anything.
            if (toDraw == null || !toDraw.IsValid)
            {
                return;
            }

            var objectType = toDraw.ObjectType;

            // Only None, Point and PointSet sort at or below PointSet in the enum. Every other
            // type goes to the else branch.
            if (objectType <= ObjectType.PointSet)
            {
                if (objectType == ObjectType.Point)
                {
                    pipeline.DrawPoint(((Point)toDraw).Location, PointStyle.X, thickness, color);
                    return;
                }

                if (objectType != ObjectType.PointSet)
                {
                    return;
                }

                pipeline.DrawPointCloud((PointCloud)toDraw, thickness, color);
                return;
            }
            else
            {
                if (objectType == ObjectType.Curve)
                {
                    pipeline.DrawCurve((Curve)toDraw, color, thickness);
                    return;
                }

                // Types other than surfaces are handled by the switch. Any case that only returns,
                // along with the default, draws nothing.
                if (objectType != ObjectType.Surface)
                {
                    switch (objectType)
                    {
                        case ObjectType.Brep:
                            DrawBrep(pipeline, (Brep)toDraw, thickness, color, material, drawShaded, drawWireFrame);
                            return;
                        case ObjectType.Mesh:
                            DrawMesh(pipeline, (Mesh)toDraw, thickness, color, material, drawShaded, drawWireFrame);
                            return;
                        case ObjectType.Extrusion:
                            // Extrusions are converted to a brep first, so they share the brep
                            // path with its wire and shade options.
                            DrawBrep(pipeline, ((Extrusion)toDraw).ToBrep(true), thickness, color, material,
                                drawShaded, drawWireFrame);
                            return;
                        case ObjectType.BrepLoop:
                            pipeline.DrawCurve(((BrepLoop)toDraw).To3dCurve(), color, thickness);
                            return;
                        case ObjectType.InstanceReference:
                            return;
                        case ObjectType.Light:
                            return;
                        case ObjectType.Annotation:
                        case ObjectType.Detail:
                        case ObjectType.Hatch:
                        case ObjectType.PolysrfFilter:
                        case ObjectType.PolyedgeFilter:
                        case ObjectType.MeshVertex:
                        case ObjectType.MeshFace:
                        case ObjectType.Cage:
                            return;
                        case ObjectType.TextDot:
                            return;
                        case ObjectType.ClipPlane:
                            return;
                        default:
                            return;
                    }
                }

                // A BrepFace is duplicated into a brep of its own. Any other surface goes through
                // TryConvertBrep, and when that returns null nothing is drawn.
                var brep = toDraw is BrepFace brepFace
                    ? brepFace.DuplicateFace(true)
                    : Brep.TryConvertBrep(toDraw);
                if (brep != null)
                {
                    DrawBrep(pipeline, brep, thickness, color, material, drawShaded, drawWireFrame);
                    return;
                }

                return;
            }
        }

        /// <summary>
        /// Wires are drawn before the shaded pass. Callers here always pass both flags, so the
        /// default of true for drawWireFrame is never used.
        /// </summary>
        private static void DrawBrep(this DisplayPipeline pipeline, Brep brep,
            int thickness, Color color, DisplayMaterial material, bool drawShaded = true,
            bool drawWireFrame = true)
        {
            if (drawWireFrame)
            {
                pipeline.DrawBrepWires(brep, color, thickness);
            }

            if (drawShaded)
            {
                pipeline.DrawBrepShaded(brep, material);
            }
        }

        private static void DrawMesh(this DisplayPipeline pipeline, Mesh mesh, int thickness, Color color,
            DisplayMaterial material, bool drawShaded = true, bool drawWireFrame = true)
        {
            if (drawWireFrame)
            {
                pipeline.DrawMeshWires(mesh, color, thickness);
            }

            if (drawShaded)
            {
                pipeline.DrawMeshShaded(mesh, material);
            }
        }


        /// <summary>
        /// Builds a point pick in shaded mode along the frustum line under the cursor, with group
        /// picking and subobject selection turned off. With no active document CurrentViewport is
        /// null and the call throws.
        /// </summary>
        public static PickContext GetPickContext(System.Drawing.Point cursorLocationOnScreen)
        {
            var activeViewport = CurrentViewport;

            CurrentViewport.GetFrustumLine((double)cursorLocationOnScreen.X,
                (double)cursorLocationOnScreen.Y, out var pickLine);

            var pickContext = new PickContext()
            {
                View = activeViewport.ParentView,
                PickStyle = PickStyle.PointPick,
                PickMode = PickMode.Shaded,
                PickLine = pickLine,
                PickGroupsEnabled = false,
                SubObjectSelectionEnabled = false,
            };
            // The pick transform comes from the same viewport and cursor point as the pick line.
            // UpdateClippingPlanes runs afterwards so that the planes it computes follow this
            // transform.
            pickContext.SetPickTransform(activeViewport.GetPickTransform(cursorLocationOnScreen));

            pickContext.UpdateClippingPlanes();

            return pickContext;
        }

        /// <summary>
        /// Each property in this chain yields null when there is no active document, view or
        /// viewport.
        /// </summary>
        public static ViewTable CurrentViews => RhinoDoc.ActiveDoc?.Views;
        public static RhinoView CurrentView => CurrentViews?.ActiveView;
        public static RhinoViewport CurrentViewport => CurrentView?.ActiveViewport;

        public static void RedrawViewports()
        {
            CurrentViews?.Redraw();
        }

        /// <summary>
        /// Null or invalid objects are ignored. GetBoundingBox(false) asks for the fast box instead
        /// of the tight one, which is acceptable because the box is padded later anyway.
        /// </summary>
        public static void ZoomOn(this RhinoViewport viewport, GeometryBase @object, int frames = 10)
        {
            if (@object == null)
            {
                return;
            }

            if (!@object.IsValid)
            {
                return;
            }

            var box = @object.GetBoundingBox(false);

            viewport.ZoomOn(box, frames);
        }

        public static void ZoomOn(this RhinoViewport viewport, Point3d location, int frames = 10)
        {
            // Builds a cube around the point whose half-size is 0.005 metres converted to a
            // double, so the zoom has a volume to frame instead of a bare point.
            var tolerance = RENDALOR.Runtime.Converters.Converter<m, double>.From((m)0.005);
            var coordinateInterval = new Interval(-tolerance, tolerance);

            var box = new Box(
                new Plane(location, Vector3d.ZAxis), coordinateInterval,
                coordinateInterval, coordinateInterval);

            viewport.ZoomOn(box.BoundingBox, frames);
        }

        public static void ZoomOn(this RhinoViewport viewport, BoundingBox box, int frames = 10)
        {
            // Pads the box by a fifth of its diagonal on every side. A diagonal of 10 grows each
            // side by 2.
            box.Inflate(box.Diagonal.Length / 5);

            viewport.ZoomBoundingBox(box);

            var oldTarget = viewport.CameraLocation;

            // Setting the target with the second argument true moves the camera, so the location
            // read before and after gives the two ends of the animation line.
            viewport.SetCameraTarget(box.Center, true);
            var newTarget = viewport.CameraLocation;

            var line = new Line(oldTarget, newTarget);
            // With frames = 10 the step is 0.1, and t runs 0.1, 0.2 … 1.0, so the last frame lands
            // on the new location. A frames value of zero or less skips the animation entirely.
            var step = 1d / frames;
            var t = step;
            var i = 0;
            while (!(frames <= 0) && i < frames)
            {
                var nextPoint = line.PointAt(t);
                viewport.SetCameraLocation(nextPoint, false);
                viewport.ParentView.Redraw();
                t += step;
                // RhinoApp.Wait lets the application process pending events so that each redraw
                // appears before the next step.
                RhinoApp.Wait();
                i++;
            }


            // Fits the padded box once more after the camera has moved.
            viewport.ZoomBoundingBox(box);
        }


        public static void TakeSnapshot(this ViewportInfo info, Rectangle3d rectangle, string viewportName,
            int scaleFactor,
            string filePath, ref object A)
        {
            // The view size is ten times the rectangle's size, rounded by Convert.ToInt32, so a
            // rectangle of 19.2 by 10.8 gives 192 by 108 pixels.
            var height = Convert.ToInt32(rectangle.Height * 10.0);
            var width = Convert.ToInt32(rectangle.Width * 10.0);
            // Opens a temporary perspective view of that size and applies the projection from info
            // to it. The view is closed once the image has been saved.
            var rhinoView = RhinoDoc.ActiveDoc.Views.Add(viewportName, DefinedViewportProjection.Perspective,
                new System.Drawing.Rectangle(0, 0, width, height), true);
            rhinoView.ActiveViewport.SetViewProjection(info, true);
            var size = new Size(width, height);
            // Captures the bitmap with the grid, world axes and construction plane axes all turned
            // off.
            var image = rhinoView.CaptureToBitmap(size, false, false, false);
            image.Save(filePath);
            rhinoView.Close();
        }


        /// <summary>
        /// Returns the world-to-screen scale at testPoint. The result depends on the point because
        /// scale varies with depth in perspective views.
        /// </summary>
        public static double GetPixelScale(this RhinoViewport viewport, Point3d testPoint)
        {
            viewport.GetWorldToScreenScale(testPoint, out var scale);
            return scale;
        }

        public static void Colorize(Guid id, Color color)
        {
            // An empty id, or one not found in the active document, leaves everything unchanged.
            if (id == Guid.Empty)
            {
                return;
            }

            var doc = RhinoDoc.ActiveDoc;
            var o = doc.Objects.Find(id);
            if (o == null)
            {
                return;
            }

            Colorize(doc, o, color);
        }

        public static void Colorize(RhinoDoc doc, RhinoObject @object, Color color)
        {
            var attributes = @object.Attributes;

            // The color source is switched to the object itself; otherwise ObjectColor would be
            // ignored in favour of the source that was set before, such as the layer.
            attributes.ColorSource = ObjectColorSource.ColorFromObject;

            attributes.ObjectColor = color;
            doc.Objects.ModifyAttributes(@object.Id, attributes, true);
        }
    }
}
