using RENDALOR.Control;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects
{
   /// <summary>
   /// Registers this visual for Controller parts.
   /// </summary>
   [Visual(typeof(Controller))]
   public class ControllerVisual : PartVisual
   {
      public override bool TrySetRepresentedObject(IVisualMapper mapper, Part part)
      {
         // Try to cast the part
         if (!(part is Controller controller))
            return false;

         // Set represented part for this object
         bool result = base.TrySetRepresentedObject(mapper, part);
         // If the base mapping fails, no procedures are added.
         if (!result)
            return false;

         // Map the procedures of a robot controller.
         if (controller is RobotController robotController)
         {
            foreach (Procedure procedure in robotController.ProcedureManager.Procedures)
            {
               // Every procedure is added even after one fails; the &= keeps the overall result
               // false if any single add returned false.
               result &= mapper.Add(procedure, true);
            }
         }

         return result;
      }
   }
}
