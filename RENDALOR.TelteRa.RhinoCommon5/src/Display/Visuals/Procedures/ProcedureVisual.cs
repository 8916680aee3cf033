/*
 * Shows a Procedure by giving each action vertex of its simulation graph its own visual in the
 * mapper. When the procedure is set, each action is added to the mapper, and each resulting
 * IRhinoActionVisual receives the procedure and is stored by the action's GUID. Caching, cache
 * clearing and rendering look each action's visual up again through the mapper, not through the
 * stored dictionary. Removal removes every action visual before the procedure's own. TraceSegment
 * pairs a curve piece with an alert level and its parameter range.
 */
using Action = RENDALOR.Procedures.Actions.Action;
using RENDALOR.Alerts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Procedures
{
  [Visual(typeof(Procedure))]
  public class ProcedureVisual : RhinoVisual<Procedure>
  {
    /// <summary>
    /// Set id that groups the GetProperties function under "Procedure Visual".
    /// </summary>
    public const string ProcedureVisualPropertiesSet = "80d9d5d7-f714-4e41-a43b-1afaf7c871e0";

    [Function(id: "c3655e60-5604-443f-9767-e10179eef6a7")]
    [FunctionSuite("b90ea0b2-1bf8-418a-828d-0757045bd68e")]
    [FunctionSet(ProcedureVisualPropertiesSet, "Procedure Visual", "ProcedureVisual", "Retrieves the properties of a procedure visual.", 2)]
    public static void GetProperties([Default(null)] ProcedureVisual visual, 
                                     out List<IRhinoActionVisual> action)
    {
      // A null visual yields a null list; otherwise the list is a snapshot of the stored action
      // visuals.
      action = visual?.Actions?.Values.ToList();
    }

    public override bool CanBeOptimized { get; protected set; }

    /// <summary>
    /// Filled in TrySetRepresentedObject; an action whose GUID is already present overwrites the
    /// earlier entry.
    /// </summary>
    protected Dictionary<Guid, IRhinoActionVisual> Actions { get; } = new Dictionary<Guid, IRhinoActionVisual>();

    public override bool TrySetRepresentedObject(IVisualMapper mapper, Procedure represented)
    {
      if (!base.TrySetRepresentedObject(mapper, represented)) { return false; }

      foreach (var action in Represented.SimulationGraph.Vertices)
      {
        // Actions the mapper refuses to add, or whose visual it cannot return, are left out of
        // Actions.
        if (!mapper
              .Add(action, true)) { continue; }

        else if (!mapper
                   .TryGetVisual(action, out var visual)) { continue; }

        else
        if (visual is IRhinoActionVisual actionVisual)
        {
          actionVisual.SetProcedure(Represented);

          Actions[action.Identity.GUID] = actionVisual;
        }
      }

      return true;
    }

    public override bool InitializeRemoval()
    {
      var removed = true;

      foreach (var action in Represented.SimulationGraph.Vertices)
      {
        // Using &= still tries to remove every action after one fails, but any failure makes the
        // method return false without removing the procedure itself.
        removed &= Mapper.Remove(action);
      }

      return removed ? base.InitializeRemoval() : false;
    }

    public override void ClearCache()
    {
      // Action visuals are cleared concurrently, so each visual's ClearCache runs on a pool
      // thread.
      Parallel.ForEach(Represented.SimulationGraph.Vertices,
                       action =>
                       {
                         if (Mapper.TryGetVisual(action, out var visual)
                             && visual is IRhinoActionVisual actionVisual)
                         {
                           actionVisual.ClearCache();
                         }
                       });
    }

    public override bool Cache()
    {
      Parallel.ForEach(Represented.SimulationGraph.Vertices,
                       action =>
                       {
                         if (Mapper.TryGetVisual(action, out var visual)
                             && visual is IRhinoActionVisual actionVisual)
                         {
                           actionVisual.EnsureCache();
                         }
                       });

      // Returns true even when individual EnsureCache calls fail.
      return true;
    }

    protected override void RenderWireframe(DisplayPipeline pipeline)
    {
      // Drawing walks the graph's current vertices, so an action the mapper has no visual for is
      // skipped.
      foreach (var action in Represented.SimulationGraph.Vertices)
      {
        if (!Mapper.TryGetVisual(action, out var visual)) { continue; }

        else
        if (visual is IRhinoActionVisual actionVisual)
        {
          actionVisual.TryRenderWireframe(pipeline);
        }
      }
    }

    protected override void RenderMeshes(DisplayPipeline pipeline, DisplayMaterial material = null)
    {
      foreach (var action in Represented.SimulationGraph.Vertices)
      {
        if (!Mapper.TryGetVisual(action, out var visual)) { continue; }

        else
        if (visual is IRhinoActionVisual actionVisual)
        {
          actionVisual.TryRenderMeshes(pipeline, material);
        }
      }
    }
  }

  //---------------------------------------------------------
  // Support Classes
  //---------------------------------------------------------

  public class TraceSegment
  {
    public TraceSegment(AlertLevel notificationLevel, double from, double to, Curve segment)
    {
      NotificationLevel = notificationLevel; StartParameter = from; EndParameter = to;

      // The midpoint of the range, e.g. from 2 to 6 gives 2 + (6 − 2) / 2 = 4.
      MidParameter = StartParameter + (EndParameter - StartParameter) / 2;

      Curve = segment;
    }

    public AlertLevel NotificationLevel { get; }
    public double StartParameter { get; }
    public double EndParameter { get; }
    public double MidParameter { get; }

    internal Curve Curve { get; }
  }
}
