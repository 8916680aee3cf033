/*
 * Picks the object under the cursor while a Rhino point is being gotten. Mouse moves store the
 * cursor's world point, screen point and pick context, and each dynamic draw uses them to find and
 * draw the hovered item. The search first takes whatever Rhino reports under the point. If that is
 * missing or not of an eligible type, it casts the pick line against the meshes of candidate
 * parent objects and keeps the nearest hit. An eligible object is wrapped whole; otherwise a
 * point, curve, frame or surface is built on the parent at CursorLocationInWorld, which the search
 * updates before it calls these factories.
 */
namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections;

using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.UI.Display;
using RENDALOR.UI.Interactivity.Selections;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.Linq;

public class RhinoObjectPicker : GetPoint
{
    /// <summary>
    /// Supplies the eligible and selected lists, the parent identities, both filters and the
    /// sub-object switches that the search consults.
    /// </summary>
    protected RhinoSelector Selector { get; }

    /// <summary>
    /// Starts as the mouse's world point and may be replaced by the nearest mesh hit during the
    /// search; every sub-object factory reads it.
    /// </summary>
    protected Point3d CursorLocationInWorld { get; set; }
    protected System.Drawing.Point CursorLocationOnScreen { get; set; }
    /// <summary>
    /// Null until a mouse move sets it, or if the helper returns null; drawing then falls back to a
    /// plain point.
    /// </summary>
    protected PickContext CursorContext { get; set; }
    /// <summary>
    /// Flag sets converted with ToObjectType: EligibleType says what may be picked, ParentType what
    /// may host a sub-object.
    /// </summary>
    protected internal SelectableRhinoType EligibleType { get; set; }
    protected internal SelectableRhinoType ParentType { get; set; }

    public RhinoObjectPicker(RhinoSelector selector)
    {
        Selector = selector;
    }

    protected override void OnMouseMove(
        GetPointMouseEventArgs e)
    {
        CursorLocationInWorld = e.Point;
        CursorLocationOnScreen = e.WindowPoint;
        // The pick context supplies the pick line that the hover search intersects with meshes.
        CursorContext = DisplayHelpers.GetPickContext(CursorLocationOnScreen);

        base.OnMouseMove(e);
    }

    protected override void OnDynamicDraw(
        GetPointDrawEventArgs e)
    {
        if(CursorContext is null)
        {
            e.Display.DrawPoint(
                CursorLocationInWorld, PointStyle.ActivePoint,
                (int)RhinoDisplaySettings.DpiScaling, DisplaySettings.Current.StrongColor);

            return;
        }

        DisplayPipeline display = e.Display;
        Line pickLine = CursorContext.PickLine;
        // Flip swaps From and To, so the arrow is drawn from the line's To end back toward its
        // From end.
        pickLine.Flip();
        display.DrawArrow(pickLine, DisplaySettings.Current.StrongColor);

        // Without an eligible list nothing is hovered and only the arrow is drawn.
        if(Selector?.CurrentEligibles is null)
            return;

        ISelectable hoveredObject = null;

        if(!TryGetHoveredObject(out hoveredObject))
            return;

        // The flag is set on the object the search returned, before any swap below.
        hoveredObject.IsHovered = true;

        int? eligibleIndex = Selector
            ?.CurrentEligibles
            ?.IndexOf(hoveredObject);
        int? selectionIndex = Selector
            ?.CurrentSelection
            ?.IndexOf(hoveredObject);
        int invalidIndex = -1;

        // A null index from a missing list compares false against -1 and falls through. The
        // selection's instance wins over the eligibles' instance: an object at index 2 of the
        // selection and 5 of the eligibles is taken from the selection.
        if(selectionIndex > invalidIndex)
            hoveredObject = Selector
                .CurrentSelection[(int)selectionIndex];
        else if(eligibleIndex > invalidIndex)
            hoveredObject = Selector
                .CurrentEligibles[(int)eligibleIndex];

        // Only items implementing IRhinoDisplayable are drawn; others are hovered without drawing.
        var displayable = hoveredObject as IRhinoDisplayable;
        displayable?.Display(e.Display);
    }

    /// <summary>
    /// Returns true when an item is found and the selector's Filter accepts it; false when nothing
    /// qualifies under the cursor or sub-object building fails.
    /// </summary>
    public virtual bool TryGetHoveredObject(out ISelectable @object)
    {
        @object = default;

        RhinoDoc rhinoDoc = RhinoDoc.ActiveDoc;
        ObjectTable objectTable = rhinoDoc.Objects;

        // PointOnObject reports what Rhino itself found at the point; null when nothing was hit.
        RhinoObject rhinoObject = PointOnObject()?.Object();

        var eligibles = EligibleType.ToObjectType();
        var parents = ParentType.ToObjectType();

        // The ray search runs only when the direct hit is missing or not eligible; an eligible
        // direct hit keeps the mouse's world point as cursor location.
        if(rhinoObject is null || !eligibles.HasFlag(rhinoObject.ObjectType))
        {
            var parentObjects = new List<RhinoObject>();

            // Explicit parent identities limit candidates to found objects whose type matches
            // ParentType; ids for which Find returns null are skipped.
            if(Selector.ParentIdentities?.Count > 0)
            {
                foreach(var parentId in Selector.ParentIdentities)
                {
                    var parent = objectTable.Find(parentId);

                    if(parent is not null && parents.HasFlag(parent.ObjectType))
                        parentObjects.Add(parent);
                }
            }
            else
            {
                // Without identities, every volume in the document is a candidate when volumes are
                // eligible, or when they may parent sub-objects and the selector accepts
                // sub-objects; meshes follow the same rule below.
                if(EligibleType.HasFlag(SelectableRhinoType.Volume)
                    || (ParentType.HasFlag(SelectableRhinoType.Volume) && Selector.AcceptsSubObjects))
                {
                    var volumes = objectTable
                        .FindByObjectType(SelectableRhinoType.Volume.ToObjectType());

                    if(volumes.Length != 0)
                        parentObjects.AddRange(volumes);
                }

                if(EligibleType.HasFlag(SelectableRhinoType.Mesh)
                    || (ParentType.HasFlag(SelectableRhinoType.Mesh) && Selector.AcceptsSubObjects))
                {
                    var meshes = objectTable
                        .FindByObjectType(SelectableRhinoType.Mesh.ToObjectType());

                    if(meshes.Length != 0)
                        parentObjects.AddRange(meshes);
                }
            }

            // Maps each intersected parent's Id to the smallest distance of its hits from the pick
            // line's To end; nearestProximity tracks the smallest across all parents.
            var proximities = new Dictionary<Guid, double>();
            var nearestProximity = double.MaxValue;
            foreach(var parentObject in parentObjects)
            {
                if(!Selector.ParentFilter(parentObject))
                    continue;

                // Meshes of any kind attached to the object are tested; an object with none is
                // never intersected and gets no entry.
                var meshes = parentObject.GetMeshes(MeshType.Any);
                var intersected = false;
                var proximity = double.MaxValue;

                for(var meshIndex = 0; meshIndex < meshes.Length; ++meshIndex)
                {
                    var hits = Intersection.MeshLine(meshes[meshIndex], CursorContext.PickLine,
                        out var faces);

                    if(hits.Length < 1)
                        continue;

                    intersected = true;
                    var point = Point3d.Unset;
                    var farthestParameter = double.MinValue;

                    // Of several hits on one mesh, the one with the largest pick-line parameter,
                    // nearest the To end, is kept: for hits at 0.3 and 0.7 the 0.7 hit wins.
                    foreach(var hit in hits)
                    {
                        var ray = CursorContext.PickLine;
                        var parameter = ray.ClosestParameter(hit);

                        if(farthestParameter >= parameter)
                            continue;

                        farthestParameter = parameter;
                        point = hit;
                    }

                    var pickLine = CursorContext.PickLine;
                    var proxyPoint = pickLine.To;
                    // The distance from the To end to that hit scores this mesh; a parent's score
                    // is its best mesh.
                    var distance = proxyPoint.DistanceTo(point);

                    if(distance >= proximity)
                        continue;

                    proximity = distance;
                    // This overwrites the cursor location that the sub-object factories below
                    // read. It is updated only when the hit scores at least as well as every hit
                    // so far, so it ends on the parent that is chosen below.
                    if(distance > nearestProximity)
                        continue;

                    nearestProximity = distance;
                    CursorLocationInWorld = point;
                }

                // Parents whose meshes the line misses get no entry.
                if(!intersected)
                    continue;

                proximities[parentObject.Id] = proximity;
            }

            // When nothing was intersected, rhinoObject keeps the direct hit, which may be null or
            // an ineligible object that the checks below still handle.
            if(proximities.Count > 0)
            {
                if(proximities.Count == 1)
                    rhinoObject = objectTable
                        .Find(proximities.Keys.First());
                else
                {
                    // The smallest score wins; because equal scores are not skipped, the later
                    // entry visited wins a tie.
                    var proximity = double.MaxValue;

                    foreach(var kvp in proximities)
                    {
                        if(kvp.Value > proximity)
                            continue;

                        proximity = kvp.Value;
                        rhinoObject = objectTable
                            .Find(kvp.Key);
                    }
                }
            }

            if(rhinoObject is null)
            {
                @object = null;
                return false;
            }
        }

        // A whole object is returned only when its type is eligible and the selector does not
        // insist on sub-objects. Otherwise a parent type with sub-objects accepted builds a
        // sub-object, and in any other case @object stays null.
        if(eligibles.HasFlag(rhinoObject.ObjectType) && !Selector.RestrictedToSubObjects)
            @object = new RhinoSelectable(rhinoObject, true, false, false);
        else if(Selector.AcceptsSubObjects && parents.HasFlag(rhinoObject.ObjectType))
        {
            if(!TryGetSubObject(rhinoObject, out @object))
                return false;
        }

        // Even a found item can still be rejected here by the selector's Filter.
        return Selector.Filter(@object);
    }

    /// <summary>
    /// Builds the sub-object the eligible type asks for on a Brep, extrusion, mesh or curve parent.
    /// The first matching check in the order surface, curve, frame, point decides, so a type
    /// flagged both Surface and Point gets a surface. Returns false for a null parent, for other
    /// parent types, or when no check matched.
    /// </summary>
    public virtual bool TryGetSubObject(
        RhinoObject parent,
        out ISelectable subObject)
    {
        subObject = default;

        if(parent is null)
            return false;

        RhinoObject parentObject = parent;
        ObjectType type = EligibleType.ToObjectType();
        bool isExtrusion = parent.ObjectType == ObjectType.Extrusion;

        if(parent.ObjectType == ObjectType.Brep || isExtrusion)
        {
            // Frame is tested on the unconverted SelectableRhinoType flags, the others on the
            // converted ObjectType.
            if(type.HasFlag(ObjectType.Surface))
                subObject = isExtrusion
                    ? GetSurfaceOnExtrusion(parentObject)
                    : GetSurfaceOnBrep(parentObject);
            else if(type.HasFlag(ObjectType.BrepLoop) || type.HasFlag(ObjectType.Curve))
                subObject = isExtrusion
                    ? GetCurveOnExtrusion(parentObject)
                    : GetCurveOnBrep(parentObject);
            else if(EligibleType.HasFlag(SelectableRhinoType.Frame))
                subObject = isExtrusion
                    ? GetFrameOnExtrusion(parentObject)
                    : GetFrameOnBrep(parentObject);
            else if(type.HasFlag(ObjectType.Point))
                subObject = isExtrusion
                    ? GetPointOnExtrusion(parentObject)
                    : GetPointOnBrep(parentObject);
        }
        else if(parent.ObjectType == ObjectType.Mesh)
        {
            // Mesh parents accept the mesh-specific face, edge and vertex types as well as the
            // general surface, curve and point ones.
            if(type.HasFlag(ObjectType.MeshFace) || type.HasFlag(ObjectType.Surface))
                subObject = GetSurfaceOnMesh(parentObject);
            else if(type.HasFlag(ObjectType.MeshEdge) || type.HasFlag(ObjectType.Curve))
                subObject = GetCurveOnMesh(parentObject);
            else if(EligibleType.HasFlag(SelectableRhinoType.Frame))
                subObject = GetFrameOnMesh(parentObject);
            else if(type.HasFlag(ObjectType.MeshVertex) || type.HasFlag(ObjectType.Point))
                subObject = GetPointOnMesh(parentObject);
        }
        else if(parent.ObjectType == ObjectType.Curve)
        {
            // Curve parents support only points.
            if(type.HasFlag(ObjectType.Point))
                subObject = GetPointOnCurve(parentObject);
        }
        else
        {
            subObject = default;
            return false;
        }

        return subObject is not null;
    }

    /// <summary>
    /// Each factory casts parent.Geometry to the type TryGetSubObject dispatched on, anchors the
    /// new item at CursorLocationInWorld and tags it with the parent's Id.
    /// </summary>
    public virtual ISelectable GetPointOnCurve(RhinoObject parent)
        => new Spatial.BasedObjects.PointOnCurve((Curve)parent.Geometry,
            CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetPointOnBrep(RhinoObject parent)
        => new Spatial.BasedObjects.PointOnBrep((Brep)parent.Geometry,
            CursorLocationInWorld, parent.Id, true);

    /// <summary>
    /// Extrusions are converted with ToBrep so they reuse the Brep-based item types.
    /// </summary>
    public virtual ISelectable GetPointOnExtrusion(RhinoObject parent)
        => new Spatial.BasedObjects.PointOnBrep(
            ((Extrusion)parent.Geometry).ToBrep(),
            CursorLocationInWorld, parent.Id, true);

    public virtual ISelectable GetPointOnMesh(RhinoObject parent)
        => new Spatial.BasedObjects.PointOnMesh((Mesh)parent.Geometry,
            CursorLocationInWorld, parent.Id, true);

    public virtual ISelectable GetFrameOnBrep(RhinoObject parent)
        => new Spatial.BasedObjects.FrameOnBrep(
            (Brep)parent.Geometry, CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetFrameOnExtrusion(RhinoObject parent)
        => new Spatial.BasedObjects.FrameOnBrep(
            ((Extrusion)parent.Geometry).ToBrep(),
            CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetFrameOnMesh(RhinoObject parent)
        => new Spatial.BasedObjects.FrameOnMesh(
            (Mesh)parent.Geometry, CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetCurveOnBrep(RhinoObject parent)
        => new Spatial.BasedObjects.CurveOnBrep(
            (Brep)parent.Geometry, CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetCurveOnExtrusion(RhinoObject parent)
        => new Spatial.BasedObjects.CurveOnBrep(
            ((Extrusion)parent.Geometry).ToBrep(),
            CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetCurveOnMesh(RhinoObject parent)
        => new Spatial.BasedObjects.CurveOnMesh(
            (Mesh)parent.Geometry, CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetSurfaceOnBrep(RhinoObject parent)
        => new Spatial.BasedObjects.SurfaceOnBrep(
            (Brep)parent.Geometry, CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetSurfaceOnExtrusion(RhinoObject parent)
        => new Spatial.BasedObjects.SurfaceOnBrep(
            ((Extrusion)parent.Geometry).ToBrep(),
            CursorLocationInWorld, parent.Id);

    public virtual ISelectable GetSurfaceOnMesh(RhinoObject parent)
        => new Spatial.BasedObjects.SurfaceOnMesh(
            (Mesh)parent.Geometry, CursorLocationInWorld, parent.Id);
}
