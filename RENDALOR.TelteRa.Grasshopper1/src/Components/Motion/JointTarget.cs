/*
 * Builds a motion target from a mechanism and a list of joint positions, previews the mechanism's
 * part meshes posed at those positions, and offers a context-menu command that creates joint
 * sliders wired into the position input. Each construction takes over the caches of the instance
 * passed by reference. The Mechanism setter then refills them from the session's part visuals, and
 * PreviewRobotPosition solves forward kinematics and moves the cached meshes in place.
 * RenderMeshes draws those meshes with the cached materials. The menu command reads Mechanism and
 * Alias from the instance it is invoked on.
 */
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Kinematics.Solvers.Forward;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.TelteRa.Grasshopper1.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using RENDALOR.Motion;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using RENDALOR.UI.Display;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mesh = Rhino.Geometry.Mesh;
using Target = RENDALOR.Motion.Settings.Target;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Motion
{
  public partial class JointTarget :
    IGH_ContextMenuModifier,
    IGH_Render
  {
    #region Fields

    private const string TargetComponent = "{368CCE5F-D7E8-4A40-B53A-6AE623149F0C}";

    /// <summary>
    /// Set only through the Mechanism property, which also rebuilds KinematicGraph and the caches
    /// below; reading it before any construction gives null.
    /// </summary>
    private Mechanism _mechanism;
    /// <summary>
    /// Rebuilt on each preview: one plane per segment in Segments order, then the
    /// forward-kinematics result plane last.
    /// </summary>
    private List<Plane> _rhinoSkeleton;
    /// <summary>
    /// Per part identity, duplicated body meshes that are transformed in place on each preview. A
    /// value may be null when the part had no cached meshes at preview time.
    /// </summary>
    private Dictionary<Identifier, List<Mesh>> _actuatedMeshCache = new Dictionary<Identifier, List<Mesh>>();
    /// <summary>
    /// Per part identity, the plane the matching meshes in _actuatedMeshCache currently sit at. The
    /// two caches must be updated together, or the next PlaneToPlane transform starts from the
    /// wrong plane.
    /// </summary>
    private Dictionary<Identifier, Plane> _actuatedPlaneCache = new Dictionary<Identifier, Plane>();
    /// <summary>
    /// Per part identity, one display material per body mesh, matched to the meshes by index when
    /// rendering.
    /// </summary>
    private Dictionary<Identifier, List<DisplayMaterial>> _materialCache = new Dictionary<Identifier, List<DisplayMaterial>>();

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Public overload with clamping on and base-relative output off; passing a null position
    /// previews the mechanism's initial joint positions.
    /// </summary>
    [Function(JointTarget.CreateJointTargetId, "Target", "Target", "Creates a motion target from a mechanism position.")]
    [FunctionCategory("2c1ace9f-a7b3-4e68-8345-72af3bb9df29")]
    [FunctionSubcategory("cea176e0-4c43-45f7-ae14-63ab6f79009a")]
    [FunctionSuite(TargetComponent, "Target", "Target", "Creates a motion target.", -1, "Target")]
    [FunctionSet(FromJointPositionsSet, "From Joint Positions", "Target", "Creates a motion target from a mechanism position.", 2)]
    public JointTarget([Hidden, Cached(true)] ref JointTarget instance, [Default("")] string alias, Mechanism mechanism, [Default(null)] List<double> position, [Rendered] out Target target)
      : this(ref instance, alias, mechanism, position, true, false, out target) { }

    /// <summary>
    /// Runs the overload above, then flattens every non-null cached mesh list into one output list,
    /// so the meshes are already posed at the requested positions.
    /// </summary>
    public JointTarget([Hidden, Cached(true)] ref JointTarget instance, [Default("")] string alias, Mechanism mechanism, List<double> position, [Rendered] out Target target, out List<Mesh> meshes)
      : this(ref instance, alias, mechanism, position, out target) => meshes = this._actuatedMeshCache.Values.Where(jM => jM != null).SelectMany(jM => jM).ToList();

    /// <summary>
    /// Worker of the constructors above: the caches of the cached instance are kept, the mechanism
    /// is (re)read, and the target is previewed at the given positions (clamped to the joint limits
    /// when asked; the initial positions when none are given), in the base frame when relativeToBase.
    /// </summary>
    private JointTarget(ref JointTarget instance, string alias, Mechanism mechanism, List<double> position, bool clamp, bool relativeToBase, out Target target)
    {
      // Takes over the previous instance's caches so that the meshes kept from the last preview
      // can keep being moved incrementally instead of being rebuilt.
      if (instance != null)
      {
        this._mechanism = instance._mechanism;
        this._actuatedMeshCache = instance._actuatedMeshCache;
        this._actuatedPlaneCache = instance._actuatedPlaneCache;
        this._materialCache = instance._materialCache;
      }

      this.Alias = alias;
      // The setter runs after the caches are copied, so its clearing rules compare against the
      // previous mechanism.
      this.Mechanism = mechanism;
      // Replaces the cached instance, so the next construction inherits this one's caches.
      instance = this;

      // When a list is given, its values are mapped onto ActiveJoints in order and clamped when
      // the clamp flag is set.
      JointPositions positions = position == null
        ? new JointPositions(mechanism.InitialJointPositions)
        : new JointPositions(mechanism.ActiveJoints, position.ToArray(), clamp);
      // Both public overloads pass false here, so the base override is null for them.
      target = this.PreviewRobotPosition(positions, alias, relativeToBase ? this.KinematicGraph.BaseLocation : null);
    }

    #endregion Constructors

    #region Properties

    protected Mechanism Mechanism
    {
      get => this._mechanism;
      set
      {
        //Reset when the mechanism or the number of its parts/joints changes
        if (this._mechanism != value || this._mechanism.VertexCount != value.VertexCount || this._mechanism.EdgeCount != value.EdgeCount)
          this._actuatedMeshCache.Clear();

        //Always reset the actuated plane caches either way
        this._actuatedPlaneCache.Clear();
        this._materialCache.Clear();

        //Cache all the meshes
        IVisualMapper visuals = GrasshopperSession.Current.Visuals;

        // Parts without a visual, a PartVisual, or a body are skipped and get no cache entries, so
        // they are neither moved nor drawn.
        foreach (Part part in value.Segments)
        {
          if (!visuals.TryGetVisual(part, out IVisual visual) ||
              !(visual is PartVisual partVisual) || !partVisual.HasBody) continue;

          //Save the material
          this._materialCache[part.Identity] = partVisual.BodyMaterials.ToList();

          //Save the part's current location
          this._actuatedPlaneCache[part.Identity] = partVisual.Location;

          //Actuated mesh gets cached to be transformed later
          this._actuatedMeshCache[part.Identity] =
            partVisual.ActuatedBody.Select(m => m.DuplicateMesh()).ToList();
        }

        // Assigned after the loop, because the condition above compares against the old value.
        this._mechanism = value;
        this.KinematicGraph = new KinematicGraph(value);
      }
    }

    private KinematicGraph KinematicGraph { get; set; }

    protected string Alias { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Solves forward kinematics and returns a target built from the result frame. For every
    /// segment, it also moves the cached meshes from the plane they last sat at to the segment's
    /// new plane.
    /// </summary>
    private Target PreviewRobotPosition(JointPositions position, string alias = "", MatrixFrame baseFrameOverride = null)
    {
      ForwardSolverSettings settings =
        new ForwardSolverSettings(this.KinematicGraph, position, baseFrameOverride);

      MatrixFrame fk = this.KinematicGraph.ForwardSolver.Solve<MatrixFrame>(settings, out ForwardSolverResults results);

      // With a base override, the target frame is re-expressed relative to the graph's base
      // location and referenced to the mechanism base. Without one, it is referenced as solved.
      Target target =
        baseFrameOverride is null
          ? new Target(new CompositeFrame(new ReferencedFrame(fk), position, alias), null)
          : new Target(new CompositeFrame(
              new ReferencedFrame(this.Mechanism.Base, fk.RelativeTo(this.KinematicGraph.BaseLocation)), position,
              alias), null);

      this._rhinoSkeleton = new List<Plane>();

      List<IObjectGraphVertex> roots = this.Mechanism.Roots.ToList();

      foreach (Part segment in this.Mechanism.Segments)
      {
        // A root segment takes the base override if present, otherwise its own world location. Its
        // meshes are not moved.
        if (roots.FirstOrDefault(r => r == segment) is {} root)
        {
          this._rhinoSkeleton.Add(RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(baseFrameOverride ?? ((ILocatable)root).LocationInWorld()));
          continue;
        }

        // Every non-root segment must have a location in the solver results; a missing one aborts
        // the preview with a modeling alert.
        MatrixFrame partLocation = results.LocationInBase(segment);
        if (partLocation is null)
          throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error,
            "Target from joint position preview failed.",
            $"The segment {segment} is corrupted.");

        Plane visualPlane = RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(partLocation);
        Identifier id = segment.Identity;

        // Segments without an identity only contribute their plane to the skeleton, since the
        // caches are keyed by identity.
        if (id is null)
        {
          this._rhinoSkeleton.Add(visualPlane);
          continue;
        }

        //Pull the cached plane
        this._actuatedPlaneCache.TryGetValue(id, out Plane oldPlane);

        //Get the mesh
        this._actuatedMeshCache.TryGetValue(id, out List<Mesh> meshes);

        // Maps the cached plane onto the newly solved plane. Applying this to meshes already at
        // the cached plane leaves them at the new plane.
        Transform xform = Transform.PlaneToPlane(oldPlane, visualPlane);

        //Transform the part visual
        if (meshes != null && meshes.Count > 0)
          meshes.ForEach(m => m.Transform(xform));

        // Writes back whatever was found, including null, so RenderMeshes and the meshes output
        // must both skip null entries.
        this._actuatedMeshCache[id] = meshes;
        this._actuatedPlaneCache[id] =
          visualPlane; //the newly transformed mesh is the new old plane, save it for next set
      }

      // The forward-kinematics result frame is always the last skeleton entry.
      this._rhinoSkeleton.Add(RENDALOR.Runtime.Converters.Converter<MatrixFrame, Plane>.From(fk));

      return target;
    }

    /// <summary>
    /// Draws nothing; only shaded meshes are rendered.
    /// </summary>
    public void RenderWireframe(GH_Component owner, IGH_PreviewArgs args) { }

    /// <summary>
    /// Draws each part's cached meshes in the viewport, skipping the component when it is hidden or
    /// locked.
    /// </summary>
    public void RenderMeshes(GH_Component owner, IGH_PreviewArgs args)
    {
      if (this.Mechanism is null) return;
      if (owner.Hidden || owner.Locked) return;

      foreach (Part part in this.Mechanism.Segments)
      {
        this._actuatedMeshCache.TryGetValue(part.Identity, out List<Mesh> meshes);
        this._materialCache.TryGetValue(part.Identity, out List<DisplayMaterial> displayMaterials);

        if (meshes is null) continue;

        // Meshes and materials are paired by index, so a part is skipped unless both lists are
        // non-empty and equal in length.
        if (meshes.Count < 1 || displayMaterials is null || displayMaterials.Count < 1 ||
            meshes.Count != displayMaterials.Count)
          continue;

        for (int j = 0; j < meshes.Count; j++)
        {
          DisplayPipeline displays = args.Display;
          Mesh jMesh = meshes[j];

          DisplayMaterial material;
          // Unselected components use a copy of each mesh's own material. Selected ones use the
          // accent color with low shine. Both use the same Transparency.
          if (!owner.Attributes.Selected)
          {
            // Copies the cached material, so the Transparency assignment does not change the
            // cached entry.
            material = new DisplayMaterial(displayMaterials[j]);
            material.Transparency = this.Transparency;
          }
          else
          {
            material = new DisplayMaterial(DisplaySettings.Current.AccentColor);
            material.Transparency = this.Transparency;
            material.Shine = 0.1;
          }

          displays.DrawMeshShaded(jMesh, material);
        }
      }
    }

    private double Transparency { get; set; }

    #endregion Methods

    #region Fields

    protected static readonly Guid MergeIdentity = new Guid("{3CADDDEF-1E2B-4c09-9390-0E8F78F7609F}");
    protected static readonly Guid NumberSliderIdentity = new Guid("{57DA07BD-ECAB-415d-9D86-AF36D7073ABC}");

    /// <summary>
    /// Set id used in the FunctionSet attribute on the public constructor.
    /// </summary>
    protected const string FromJointPositionsSet = "9a8f5fa7-3da3-41a7-a263-7a1bf6bee288";
    protected const string CreateJointTargetId = "{5D77D21E-17FF-46EE-A31B-EE4149508C18}";
    protected const string CreateJointTargetId2 = "{CD735EB5-E53D-491C-84E9-F97DEE3626C9}";

    #endregion Fields

    #region Methods

    /// <summary>
    /// Adds "Create Joint Sliders" to the menu when the position input is unwired. The command
    /// builds one slider, one display-unit parameter and one SI parameter per active joint. With
    /// more than one joint, it merges them and packs everything except the sliders into a cluster.
    /// </summary>
    public virtual void AppendToContextMenu(GH_Document document, GH_Component component, ToolStripDropDown menu)
    {
      GHC_Dynamic ghcDynamic = component as GHC_Dynamic;

      // Returns only for a GHC_Dynamic whose overload id matches neither constant. For any other
      // component type, the null-conditional yields null, which is not equal to false, so it
      // continues.
      if (ghcDynamic?.Overload.Id.Equals(new Guid(JointTarget.CreateJointTargetId)) == false &&
          ghcDynamic?.Overload.Id.Equals(new Guid(JointTarget.CreateJointTargetId2)) == false) return;

      //Finds the position input
      IGH_Param positionInput = component.Params.Input.FirstOrDefault(p =>
      {
        // The match runs on the undecorated name, case-insensitively; the first input containing
        // "position" is taken.
        ComponentHelpers.Undecorate(p, out string _, out string name);
        return name.ToLowerInvariant().Contains("position");
      });

      // Offers no command when the input already has a source, so existing wiring is never
      // replaced.
      if (positionInput.SourceCount != 0) return;

      GH_DocumentObject.Menu_AppendItem(menu, "Create Joint Sliders",
        delegate
        {
          // Objects created per joint: SI parameter, display parameter and slider, in that order.
          // The index arithmetic in the layout loop below relies on this.
          int parameterScalar = 3;

          int count = this.Mechanism.ActiveJoints.Count;
          // A single joint is wired directly without a merge or cluster.
          bool wrapInGroup = count > 1;

          //Room for each joint's objects, the merge and the cluster
          List<IGH_DocumentObject> list = new List<IGH_DocumentObject>(count * parameterScalar + 1 + 1);

          ComponentHelpers.Undecorate(positionInput, out string mergeName, out string mergeNickName);

          IGH_VariableParameterComponent merge = null;
          GH_Component merger = null;

          //Create a merge
          if (wrapInGroup)
          {
            merge = (IGH_VariableParameterComponent)Instances.ComponentServer.EmitObject(MergeIdentity);
            merger = (GH_Component)merge;
            merger.Name = mergeName;
            merger.NickName = mergeNickName;
            merger.Hidden = true;

            // Abandons the command if the document rejects the merge, before anything else is
            // added.
            if (!document.AddObject(merger, false, int.MaxValue)) return;

            // Trims or grows the merge to exactly one input per active joint.
            if (merger.Params.Input.Count > count)
              merger.Params.Input.RemoveRange(count, merger.Params.Input.Count - count);
            while (merger.Params.Input.Count < count)
              merger.Params.RegisterInputParam(merge.CreateParameter(GH_ParameterSide.Input, merger.Params.Input.Count));

            // Lets the merge refresh its variable inputs after the count change, then notifies the
            // document.
            merge.VariableParameterMaintenance();
            merger.Params.OnParametersChanged();
          }

          // Example: mechanism alias "Arm" and component alias "A" give "Arm - A". An empty
          // component alias gives just "Arm", or "" when the mechanism alias is null.
          string clusterName = string.IsNullOrEmpty(this.Alias)
            ? this.Mechanism.Identity.Alias ?? ""
            : $"{this.Mechanism.Identity.Alias} - {this.Alias}";

          //Create a group around the sliders and their parameters
          GH_Group group = new GH_Group
          {
            Colour = GH_Skin.group_back,
            Name = clusterName,
            NickName = clusterName,
            Description = $"{this.Mechanism.Identity.Alias} joints positions."
          };

          if (wrapInGroup)
          {
            // The merge goes first in the list, shifting every joint's objects by one index.
            list.Add(merger);
            group.AddObject(merger.InstanceGuid);
          }

          //Make a slider for each joint's position
          for (int i = 0; i < count; i++)
          {
            Joint j = this.Mechanism.ActiveJoints[i];
            GH_NumberSlider numberSlider =
              (GH_NumberSlider)Instances.ComponentServer.EmitObject(NumberSliderIdentity);

            IMeasurementParameter siParameter = null;
            IMeasurementParameter parameter = null;

            numberSlider.Name = j.Identity.Alias;
            numberSlider.NickName =
              StringHelpers
                .ApplyStringConvention(j.Identity.Alias,
                  CentralSettings.CanvasFullNames ? StringConvention.Sentence : StringConvention.Concatenation)
                .Trim();

            // Takes the decimal scale of the converted (m)(mm)0.01 length. The scale sits in bits
            // 16 to 23 of the fourth int from GetBits, which is byte 2 of that int. Example: if
            // the conversion returns 0.01, the scale is 2, so prismatic sliders show 2 decimals.
            byte decPlacesTotal =
              BitConverter.GetBytes(decimal.GetBits(Convert.ToDecimal(RENDALOR.Runtime.Converters.Converter<Length, double>.From(new Length((m)(mm)0.01))))[3])[2];

            IMeasurement position = j.Position;

            // Revolute joints use an SI parameter locked to rad and a display parameter in deg.
            // The slider limits and value are converted from (rad) to (deg), with 2 decimals.
            if (j.Type == JointType.Revolute)
            {
              AngleParameter radParameter =
                (AngleParameter)Instances.ComponentServer.EmitObject(AngleParameter.Id);
              radParameter.SelectedUnit = typeof(rad);
              siParameter = radParameter;

              AngleParameter degParameter =
                (AngleParameter)Instances.ComponentServer.EmitObject(AngleParameter.Id);
              degParameter.SelectedUnit = typeof(deg);
              parameter = degParameter;

              numberSlider.Slider.DecimalPlaces = 2;
              numberSlider.Slider.Minimum =
                Convert.ToDecimal(((deg)(rad)position.Range.Min).Value);
              numberSlider.Slider.Maximum =
                Convert.ToDecimal(((deg)(rad)position.Range.Max).Value);

              // A driven joint starts the slider at its virtual position rather than its position.
              IMeasurement current = j.Driver != null ? j.VirtualPosition : j.Position;
              numberSlider.Slider.Value = Convert.ToDecimal(((deg)(rad)current.Value).Value);
            }

            // Prismatic joints use an SI parameter set to m and a display parameter left at its
            // default unit. Limits and value go through the Length converter.
            if (j.Type == JointType.Prismatic)
            {
              LengthParameter meterParameter =
                (LengthParameter)Instances.ComponentServer.EmitObject(LengthParameter.Id);
              meterParameter.SelectedUnit = typeof(m);
              siParameter = meterParameter;

              parameter = (LengthParameter)Instances.ComponentServer.EmitObject(LengthParameter.Id);

              numberSlider.Slider.DecimalPlaces = decPlacesTotal;
              numberSlider.Slider.Minimum = Convert.ToDecimal(
                RENDALOR.Runtime.Converters.Converter<Length, double>.From(new Length((m)position.Range.Min)));
              numberSlider.Slider.Maximum = Convert.ToDecimal(
                RENDALOR.Runtime.Converters.Converter<Length, double>.From(new Length((m)position.Range.Max)));
              numberSlider.Slider.Value = Convert.ToDecimal(
                RENDALOR.Runtime.Converters.Converter<Length, double>.From(new Length((m)position.Value)));
            }

            IGH_Param siParam = (IGH_Param)siParameter;
            IGH_Param param = (IGH_Param)parameter;

            if (!document.AddObject(numberSlider, false, int.MaxValue)) return;
            if (!document.AddObject(param, false, int.MaxValue)) return;
            if (!document.AddObject(siParam, false, int.MaxValue)) return;

            // Chain per joint: slider feeds the display parameter, which feeds the SI parameter.
            // Locking the SI unit keeps the values reaching the position input in SI.
            param.AddSource(numberSlider);
            siParam.AddSource(param);
            siParameter.IsUnitSelectionLocked = true;

            if (wrapInGroup)
            {
              IGH_Param mergeInput = merger.Params.Input[i];
              mergeInput.AddSource(siParam);
              // Flattening makes each merge input pass one value per joint, whatever tree
              // structure the chain produces.
              mergeInput.DataMapping = GH_DataMapping.Flatten;
            }

            siParam.Name = $"{numberSlider.Name} [SI]";
            siParam.NickName = $"{numberSlider.NickName} [SI]";
            param.Name = numberSlider.Name;
            param.NickName = numberSlider.NickName;

            // Appended as SI parameter, display parameter, slider, matching the offsets k, k + 1
            // and k + 2 used in layout.
            list.Add(siParam);
            list.Add(param);
            list.Add(numberSlider);

            group.AddObject(siParam.InstanceGuid);
            group.AddObject(param.InstanceGuid);
            group.AddObject(numberSlider.InstanceGuid);
          }

          //Layout each object in the list
          foreach (IGH_DocumentObject item in list)
          {
            // Layouts are expired and the canvas refreshed, so the Bounds widths read below are
            // current before pivots are computed from them.
            item.Attributes.ExpireLayout();
          }

          document.DestroyAttributeCache();
          GH_Canvas canvas = Instances.ActiveCanvas;
          canvas.Refresh();

          PointF gripPosition = ParameterHelpers.GetInputGrip(positionInput).Value;

          float xOffset = 20;

          List<IGH_DocumentObject> sliders = new List<IGH_DocumentObject>();

          if (wrapInGroup)
          {
            //Position the merge before the positional input object
            merger.Attributes.Pivot = new PointF(gripPosition.X - xOffset - merger.Params.OutputWidth - 24,
              gripPosition.Y);
            merger.Attributes.ExpireLayout();
            merger.Attributes.PerformLayout();
          }

          //Position each parameter and slider before the input they feed
          for (int i = 0; i < count; i++)
          {
            // Example: with a merge and i = 1, k = 1 + 1 * 3 = 4, so list[4], list[5] and list[6]
            // hold that joint's SI parameter, parameter and slider.
            int k = (wrapInGroup ? 1 : 0) + i * parameterScalar;

            IGH_DocumentObject siParam = list[k];
            IGH_DocumentObject param = list[k + 1];
            IGH_DocumentObject numberSlider = list[k + 2];

            PointF anchor = gripPosition;

            if (wrapInGroup)
            {
              IGH_Param mergeInput = merger.Params.Input[i];
              mergeInput.Name = numberSlider.Name;
              mergeInput.NickName = numberSlider.NickName;
              anchor = ParameterHelpers.GetInputGrip(mergeInput).Value;
            }

            // Objects are placed right to left, each xOffset apart. The parameters are offset by
            // half their width, and the slider by its full width and half its height.
            siParam.Attributes.Pivot = new PointF(
              anchor.X - xOffset - siParam.Attributes.Bounds.Width / 2, anchor.Y);
            param.Attributes.Pivot = new PointF(
              siParam.Attributes.Pivot.X - siParam.Attributes.Bounds.Width / 2 - xOffset -
              param.Attributes.Bounds.Width / 2, anchor.Y);
            numberSlider.Attributes.Pivot = new PointF(
              param.Attributes.Pivot.X - param.Attributes.Bounds.Width / 2 - xOffset -
              numberSlider.Attributes.Bounds.Width,
              anchor.Y - numberSlider.Attributes.Bounds.Height / 2);

            sliders.Add(numberSlider);
          }

          // The group is added only after all its members exist in the document.
          document.AddObject(group, false, int.MaxValue);

          // Without a merge, list[0] is the single joint's SI parameter.
          if (wrapInGroup)
            positionInput.AddSource(merger.Params.Output[0]);
          else
            positionInput.AddSource((IGH_Param)list[0]);

          // Clears every selection so that only the objects selected next go into the cluster.
          foreach (IGH_DocumentObject documentObject in document.Objects)
          {
            documentObject.Attributes.Selected = false;
          }

          if (wrapInGroup)
          {
            // Selects the merge and both parameters of every joint and removes them from the list,
            // leaving only sliders there before the cluster is added.
            foreach (IGH_DocumentObject p in list.Where(o => !(o is GH_NumberSlider)).ToList())
            {
              p.Attributes.Selected = true;
              list.Remove(p);
            }

            GH_Cluster cluster = new GH_Cluster();
            cluster.CreateFromSelection(document, true, true, true);
            cluster.Hidden = true;

            list.Add(cluster);

            cluster.Name = "Position";
            cluster.NickName = "Position";
            cluster.Description = "Joint positions in SI units.";

            cluster.Params.Output[0].Name = positionInput.Name;
            // Uses "[P]" as the nickname unless full canvas names are enabled.
            cluster.Params.Output[0].NickName = CentralSettings.CanvasFullNames ? positionInput.NickName : "[P]";
            cluster.Params.Output[0].Description = cluster.Description;

            group.AddObject(cluster.InstanceGuid);

            // Laid out once to get OutputWidth for placement, then again after the pivot changes.
            cluster.Attributes.ExpireLayout();
            cluster.Attributes.PerformLayout();
            cluster.Attributes.Pivot = new PointF(gripPosition.X - xOffset - cluster.Params.OutputWidth - 24,
              gripPosition.Y);
            cluster.Attributes.ExpireLayout();
            cluster.Attributes.PerformLayout();

            //Position each slider before its cluster input
            for (int i = 0; i < sliders.Count; i++)
            {
              // Pairs slider i with cluster input i.
              PointF inputGrip = ParameterHelpers.GetInputGrip(cluster.Params.Input[i]).Value;
              IGH_DocumentObject slider = sliders[i];
              slider.Attributes.Pivot = new PointF(inputGrip.X - xOffset - slider.Attributes.Bounds.Width,
                inputGrip.Y - slider.Attributes.Bounds.Height / 2);
            }
          }

          // Records the undo event for the list as it stands now: sliders plus the cluster when
          // wrapped, otherwise the three objects of the single joint.
          document.NewSolution(false);
          document.UndoUtil.RecordAddObjectEvent("Add joint position sliders", list);
        });
    }

    /// <summary>
    /// Adds nothing to menus during iteration.
    /// </summary>
    public void AppendToContextMenuIteration(GH_Document document, GH_Component component, ToolStripDropDown menu) { }

    #endregion Methods
  }
}
