/*
 * Lets the user pick edges of Rhino Brep volumes and grows each pick into a chain of continuous
 * edges. After each successful pick, FilterEdges joins the selected edges and pulls in
 * neighbouring edges that pass the enabled continuity checks. It repeats this until no more edges
 * are added. Neighbours that only touch in position become the eligible choices for the next pick.
 * A closed joined loop leaves no eligibles, so Select returns without prompting. Deselecting an
 * edge walks the chain from it and releases its continuous neighbours before eligibility is
 * recomputed.
 */
using RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.UI.Interactivity.Selections;
using RENDALOR.Units.Angle;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RENDALOR.TelteRa.RhinoCommon5.Interactivity.Selections
{
    using RENDALOR.Runtime.Converters;
    public class ChainedBrepEdgeSelector : RhinoSelector
    {
        /// <summary>
        /// The flags can be combined. Each set flag passes its tolerance to IsContinuous, and each
        /// cleared flag passes null in its place.
        /// </summary>
        [Flags]
        public enum EdgeContinuity
        {
            None = 0,
            Position = 1,
            Tangency = 2,
            CoPlanarity = 4
        }
        public EdgeContinuity Constraints { get; }
        public Units.Length.Length PositionTolerance { get; }
        public Angle TangencyTolerance { get; }
        public Angle PlanarityTolerance { get; }
        /// <summary>
        /// Edges are offered as curves sub-selected from volume parents, with only selectable
        /// objects shown.
        /// </summary>
        public ChainedBrepEdgeSelector
        (
            EdgeContinuity constraints = EdgeContinuity.Position | EdgeContinuity.Tangency,
            Units.Length.Length positionTolerance = null,
            Angle tangencyTolerance = null,
            Angle planarityTolerance = null,
            Func<object, bool> filter = null,
            int minimum = 1,
            int maximum = 0,
            string instructions = null,
            string description = null,
            bool zoomOnSelection = true,
            Func<object, bool> parentFilter = null,
            HashSet<Guid> parentIdentities = null
        ) :
            base
            (
                new ObservableCollection<SelectableRhinoType> { SelectableRhinoType.Curve },
                filter,
                minimum,
                maximum,
                instructions,
                description,
                zoomOnSelection,
                subSelect: true,
                showSelectableOnly: true,
                new ObservableCollection<SelectableRhinoType> { SelectableRhinoType.Volume },
                parentFilter,
                parentIdentities
            )
        {
            Constraints = constraints;
            // With no length given, this reads RhinoDoc.ActiveDoc, so the default needs an active
            // document.
            PositionTolerance = positionTolerance ?? Converter<Units.Length.Length, double>.To(RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            // 0.0174533 rad is about one degree, the default for both angle tolerances.
            PlanarityTolerance = planarityTolerance ?? new Angle((rad)0.0174533);
            TangencyTolerance = tangencyTolerance ?? new Angle((rad)0.0174533);
        }
        /// <summary>
        /// Copies every setting, including the clonee's tolerances, so the copy never falls back to
        /// the defaults.
        /// </summary>
        protected ChainedBrepEdgeSelector(ChainedBrepEdgeSelector clonee) :
            this
            (
                clonee.Constraints,
                clonee.PositionTolerance,
                clonee.TangencyTolerance,
                clonee.PlanarityTolerance,
                clonee.Filter,
                clonee.Minimum,
                clonee.Maximum,
                clonee.Instructions,
                clonee.Description,
                clonee.ZoomOnSelection,
                clonee.ParentFilter,
                clonee.ParentIdentities
            )
        {

        }
        public override ISelector Clone()
            => new ChainedBrepEdgeSelector(this);
        /// <summary>
        /// When no eligibles are supplied, they are first computed from the given selection. An
        /// empty result, as after a closed loop, ends selection without prompting.
        /// </summary>
        public override IList<ISelectable> Select(IList<ISelectable> selection = null, IList<ISelectable> eligibles = null)
        {
            CurrentSelection = selection;
            CurrentEligibles = eligibles;
            if (CurrentEligibles is null) FilterEdges();
            if (CurrentEligibles?.Count == 0) return CurrentSelection;
            return base.Select(CurrentSelection, CurrentEligibles);
        }
        protected override bool TrySelect(ISelectable item, bool enableDeselection = true)
        {
            var retval = base.TrySelect(item, enableDeselection);
            // A successful pick can pull further edges into the selection and replaces the
            // eligibles.
            if (retval)
                FilterEdges();
            return retval;
        }
        protected override bool TryDeselect(ISelectable item)
        {
            var retval = base.TryDeselect(item);

            if (retval)
            {
                // Chained edges are released before eligibility is recomputed, so FilterEdges runs
                // once on the final selection.
                // The chain is walked twice from the picked edge, once for each side of it.
                DeselectContinuousEdge(item);
                DeselectContinuousEdge(item);
                FilterEdges();
            }

            return retval;
        }
        /// <summary>
        /// Starting from a released edge, finds the first selected edge that is continuous with it
        /// under the active constraints, releases it and continues from there. base.TryDeselect is
        /// used so that the overriding TryDeselect does not re-enter this walk and FilterEdges at
        /// every step. The walk stops when no neighbour matches or the base refuses the
        /// deselection.
        /// </summary>
        private void DeselectContinuousEdge(ISelectable item)
        {
            while (item is CurveOnBrep curveSelectableOnHost)
            {
                var edge = curveSelectableOnHost.Parent.Edges[curveSelectableOnHost.Index];
                ISelectable continuousSelectable = null;
                
                foreach (var curve in CurrentSelection.OfType<CurveOnBrep>())
                {
                    if (curve.Value.IsContinuous(edge, out var position, out var tangency, out var planarity,
                        Constraints.HasFlag(EdgeContinuity.Position) ? PositionTolerance : null,
                        Constraints.HasFlag(EdgeContinuity.Tangency) ? TangencyTolerance : null,
                        Constraints.HasFlag(EdgeContinuity.CoPlanarity) ? PlanarityTolerance : null))
                    {
                        continuousSelectable = curve;
                        break;
                    }
                }
                
                if (continuousSelectable is null || !base.TryDeselect(continuousSelectable))
                    return;

                // The next step searches from the edge just released.
                item = continuousSelectable;
            }
        }
        /// <summary>
        /// Loops until a pass adds nothing. Each pass joins the selected edge curves within
        /// PositionTolerance and scans the faces beside every selected edge for their other edges.
        /// Each such edge is either adopted, when it is continuous with a joined curve, or recorded
        /// as eligible, when only its position matches.
        /// </summary>
        private void FilterEdges()
        {
            while (true)
            {
                var currentSelectedCurves = CurrentSelection.Count > 0 ?
                    Curve.JoinCurves
                    (
                        CurrentSelection.OfType<CurveOnBrep>().Select(c => c.Value),
                        Converter<Units.Length.Length, double>.From(PositionTolerance)
                    ) :
                    null;

                // One closed joined curve means the chain is complete; for example, four edges
                // around a face that join into a single loop. The empty list stops further picks.
                if (currentSelectedCurves != null && currentSelectedCurves.Length == 1 && currentSelectedCurves[0].IsClosed)
                {
                    CurrentEligibles = new List<ISelectable>();
                    return;
                }

                var continuation = false;
                var adjacentEdges = new List<ISelectable>();

                foreach (var current_Selectable in CurrentSelection.OfType<CurveOnBrep>())
                {
                    var host = current_Selectable.Parent;
                    var currentIBrepEdge = current_Selectable.Parent.Edges[current_Selectable.Index];
                    var adjacentFaces = currentIBrepEdge.AdjacentFaces();
                    var adjacentFacesArray = adjacentFaces.Select(afi => host.Faces[afi]);

                    foreach (var af in adjacentFacesArray)
                    {
                        var adjacentFaceEdgesArray = af.AdjacentEdges();
                        var adjacentFaceEdges_Selectable = adjacentFaceEdgesArray.Select(aei => host.Edges[aei]);
                        // Only the other edges of each neighbouring face are candidates, not the
                        // selected edge itself.
                        var adjacentUsedEdges = adjacentFaceEdges_Selectable.Where(ae => !ae.Equals(currentIBrepEdge));

                        foreach (var faceEdge in adjacentUsedEdges)
                        {
                            // The candidate carries the selected edge's parent identity. Contains
                            // decides, by CurveOnBrep equality, whether it is already picked.
                            var candidate = new CurveOnBrep(host, faceEdge.EdgeIndex, current_Selectable.ParentIdentity);

                            if (CurrentSelection.Contains(candidate))
                                continue;

                            foreach (var currentSelectedCurve in currentSelectedCurves)
                            {
                                if (!faceEdge.IsContinuous(currentSelectedCurve, out var position, out var tangency, out var planarity,
                                    Constraints.HasFlag(EdgeContinuity.Position) ? PositionTolerance : null,
                                    Constraints.HasFlag(EdgeContinuity.Tangency) ? TangencyTolerance : null,
                                    Constraints.HasFlag(EdgeContinuity.CoPlanarity) ? PlanarityTolerance : null))
                                {
                                    // An edge that fails the check but still touches in position
                                    // is offered once as eligible. An edge that does not touch is
                                    // tried against the next joined curve.
                                    if (!position || adjacentEdges.Contains(candidate))
                                        continue;

                                    candidate.IsEligible = true;
                                    adjacentEdges.Add(candidate);
                                    break;
                                }

                                // Adding changes both the selection being enumerated and the
                                // joined curves. Every loop therefore breaks out, and the outer
                                // while restarts the pass from scratch.
                                CurrentSelection.Add(candidate);
                                continuation = true;
                                break;
                            }

                            if (continuation)
                                break;
                        }
                    }

                    if (continuation)
                        break;
                }

                if (continuation)
                    continue;

                // The result is null only when nothing is selected and nothing is adjacent.
                // Otherwise it is the eligible list, and if that list is empty, Select returns at
                // once.
                CurrentEligibles = (adjacentEdges.Count is 0 && CurrentSelection.Count is 0) ? null : adjacentEdges;
                return;
            }
        }
    }
}
