/*
 * Hidden, obsolete Grasshopper component that joins two mechanisms into one composite mechanism.
 * Each solve first undoes the previous attachment and replaces the composite with a new one that
 * keeps the old identity under the given alias. The parent is added as a sub-mechanism, and the
 * child is placed on the composite's active end point, optionally at a given plane and as
 * end-effector. The result is shown in the session visuals and sent to the output. Before
 * attaching, the child's first incoming graph edge is stored, and Detach restores it on the next
 * solve, when the component becomes locked, or when it is removed from a document that is not
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using RENDALOR.Graphs;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Cell
{
    using RENDALOR.Runtime.Converters;

    [Obsolete]
    public class GHC_Attach_OBSOLETE : GHC_Keeper
    {
        #region Members
        public override Guid ComponentGuid { get; } = new Guid("{D656ECF8-8275-4A5B-952D-EE8CF5837787}");

        private RENDALOR.Objects.Mechanisms.Mechanism Mechanism { get; set; }

        private RENDALOR.Objects.Mechanisms.Mechanism Parent { get; set; }

        private RENDALOR.Objects.Mechanisms.Mechanism Child { get; set; }

        private Connection RemovedConnection { get; set; }
        #endregion

        #region Constructors
        public GHC_Attach_OBSOLETE()
            : base(new GH_InstanceDescription(
                    ToolbarManager.OrderName("Attach", 0), 
                    "Attach", 
                    "Attach two mechanisms together.", 
                    Resources.Toolbar.ToolbarName_Main,
                    Resources.Toolbar.CategoryName_Cell), 
                  GH_Exposure.hidden,
                  Resources.ComponentIcons.ComponentIcons.Attach,
                  true)
        {
            // Removing before adding keeps the handler subscribed at most once.
            this.ObjectChanged -= this.OnComponentChanged;
            this.ObjectChanged += this.OnComponentChanged;
        }
        #endregion

        #region Methods
        protected override void RegisterInputs(GH_Component.GH_InputParamManager inputs)
        {
            inputs.AddTextParameter("Alias",
                                    "Alias",
                                    "Composite mechanism alias.",
                                    GH_ParamAccess.item,
                                    "Composite Mechanism");

            inputs.AddParameter(new MechanismParameter(),
                                "Parent",
                                "Parent",
                                "Parent mechanism.",
                                GH_ParamAccess.item);

            inputs.AddParameter(new MechanismParameter(),
                                "Child",
                                "Child",
                                "Child mechanism.",
                                GH_ParamAccess.item);

            inputs.AddBooleanParameter("Is End-Effector",
                                       "IsEndEffector",
                                       "Whether the child mechanism should be linked as an end-effector of the parent mechanism.",
                                       GH_ParamAccess.item,
                                       true);

            inputs.AddParameter(new PartParameter(),
                                "Connection",
                                "Connection",
                                "Parent connection on which to place the child mechanism. The current active end-point will be used by default.",
                                GH_ParamAccess.item);

            inputs.AddPlaneParameter("Location",
                                     "Location",
                                     "Child mechanism location relative to its parent socket.",
                                     GH_ParamAccess.item,
                                     Plane.Unset);

            inputs.AddBooleanParameter("From World",
                                       "FromWorld",
                                       "Whether the child location frame is relative to the document reference frame (World) or the parent connection.",
                                       GH_ParamAccess.item,
                                       true);

            // Optional inputs are Alias, Is End-Effector, Connection, Location and From World.
            // Parent (1) and Child (2) must be supplied.
            inputs[0].Optional = true;
            inputs[3].Optional = true;
            inputs[4].Optional = true;
            inputs[5].Optional = true;
            inputs[6].Optional = true;
        }

        protected override void RegisterOutputs(GH_Component.GH_OutputParamManager outputs)
        {
            outputs.AddParameter(new MechanismParameter(),
                                 "Mechanism",
                                 "Mechanism",
                                 "Composite mechanism.",
                                 GH_ParamAccess.item);
        }

        protected override bool ReadAndCompareInput(IGH_DataAccess io, IGH_Param parameter, int index, object prior, out object data)
        {
            data = null;
            return true;
        }

        protected override void Work(IGH_DataAccess io, out List<Alerts.IAlertEmitter> alerts)
        {
            alerts = new List<Alerts.IAlertEmitter>();

            // The earlier attachment is removed first, so the child from the last solve gets its
            // original edge and display back before anything is rebuilt.
            if (this.Mechanism != null)
                this.Detach();

            string alias = null;
            if (!this.GetItem(io, 0, alias, out alias))
                alias = "Composite Mechanism";

            // The identity is read before the old mechanism is disposed. Reusing it keeps the
            // composite's identifier stable across solves, and only the first solve creates a new
            // Identifier.
            Identifier identity = this.Mechanism?.Identity;
            if (identity != null)
                identity.Alias = alias;
            else
                identity = new Identifier(alias);

            this.Mechanism?.Dispose();
            this.Mechanism = new RENDALOR.Objects.Mechanisms.Mechanism(identity);

            RENDALOR.Objects.Mechanisms.Mechanism parent = null;
            // With a missing parent or child, the method returns early. The new, empty composite
            // is already stored, but no output is set.
            if (!this.GetItem(io, 1, parent, out parent))
                return;

            this.Parent = parent;
            this.Parent.ExpireCache();

            RENDALOR.Objects.Mechanisms.Mechanism child = null;
            if (!this.GetItem(io, 2, child, out child))
                return;

            this.Child = child;
            this.Child.ExpireCache();

            var isEndEffector = true;
            if (!this.GetItem(io, 3, isEndEffector, out isEndEffector))
                isEndEffector = true;

            Connection connection = null;
            this.GetItem(io, 4, connection, out connection);

            Plane location = Plane.Unset;
            this.GetItem(io, 5, location, out location);

            var isFromWorld = true;
            if (!this.GetItem(io, 6, isFromWorld, out isFromWorld))
                isFromWorld = true;

            // The parent has to be in the composite before EnsureEndPoint and before the child is
            // placed on the end point, because the child's placement depends on that end point.
            this.Mechanism.AddSubMechanism(parent, null, out _, Persistence.Simulated, null);
            this.Mechanism.EnsureEndPoint();

            // A supplied connection that is not among the composite's connections is ignored, and
            // the current active end point is kept.
            if (connection != null && this.Mechanism.Connections.Contains(connection))
                this.Mechanism.SetActiveEndPoint(connection, Persistence.Simulated);

            MatrixFrame matrix;
            // The default Plane.Unset is invalid, so with no Location the matrix stays null and no
            // local frame is passed when the child is added.
            if (location.IsValid)
                matrix = Converter<MatrixFrame, Plane>.To(location);
            else
                matrix = null;

            MatrixFrame localmatrix = null;
            if (matrix != null)
            {
                // From World: the world plane is expressed relative to the parent's active end
                // point, which is itself taken relative to the object graph root's world location.
                // Otherwise, the plane is used directly as the frame relative to the parent
                // connection.
                if (isFromWorld)
                    localmatrix = matrix.RelativeTo(parent.GetActiveEndPointLocation(true, false).RelativeTo(((ILocatable)RENDALOR.Runtime.Session.Current.ObjectGraph.Root).LocationInWorld(true)));
                else
                    localmatrix = matrix;
            }

            // The child's first incoming edge is captured before the child is attached, so Detach
            // can add it back to the graph. It is null when the child has no incoming edge.
            this.RemovedConnection = (Connection)RENDALOR.Runtime.Session.Current.ObjectGraph.InEdges(child.Base).FirstOrDefault();

            this.Mechanism.AddSubMechanismToEndPoint(child, out _, Persistence.Simulated, localmatrix);

            if (isEndEffector)
                this.Mechanism.SetEndEffector(child, Persistence.Simulated, true);

            Mechanism.EnsureEndPoint();
            Mechanism.IsRuntimeAssembly = true;

            GrasshopperSession.Current.Visuals.Add(this.Mechanism, true);

            io.SetData(0, this.Mechanism);
        }

        private void OnComponentChanged(IGH_DocumentObject sender, GH_ObjectChangedEventArgs e)
        {
            switch (e.Type)
            {
                case GH_ObjectEventType.Enabled:
                    // Only the Enabled event is handled, and the attachment is undone when the
                    // component is locked.
                    if (this.Locked)
                        this.Detach();
                    break;
            }
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            // When the document is closing, nothing is detached, and only the base removal runs.
            if (document.Context != GH_DocumentContext.Close)
                this.Detach();

            base.RemovedFromDocument(document);
        }

        private void Detach()
        {
            // Detach does nothing before the first solve, when no composite exists yet.
            if (this.Mechanism == null)
                return;

            try
            {
                // The end-effector link is removed before the sub-mechanism. Any exception is
                // swallowed, so the edge restore and the child's display below still run.
                if (Equals(this.Mechanism.EndEffector, this.Child))
                    this.Mechanism.RemoveEndEffector(Persistence.Simulated);

                this.Mechanism.RemoveSubMechanism(this.Child, Persistence.Simulated);
            }
            catch (Exception) { }

           // The child's earlier incoming edge goes back into the object graph, and the child is
           // shown on its own again.
           RENDALOR.Runtime.Session.Current.ObjectGraph.AddEdge(this.RemovedConnection);
           GrasshopperSession.Current.Visuals.Add(this.Child, true);
        }

        public override void Dispose()
        {
            // Unsubscribes the handler added in the constructor.
            this.ObjectChanged -= this.OnComponentChanged;
        }
        #endregion
    }
}
