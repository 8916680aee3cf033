/*
 * Limits target-resolver visuals to resolvers that have been solved.
 */
using RENDALOR.UI.Display;
using In = RENDALOR.Motion.Settings.Kinematics.TargetResolver;
using RENDALOR.UI.Attributes;

namespace RENDALOR.TelteRa.RhinoCommon5.Display.Visuals
{
    [Visual(typeof(In))]
    public class TargetResolverVisual : TargetVisual
    {
        public override bool TrySetRepresentedObject(IVisualMapper mapper, RENDALOR.Motion.Settings.Target represented)
        {
            // Unsolved resolvers and objects of any other type are refused with false and never
            // reach the base.
            return represented is In input && input.IsSolved
                ? base.TrySetRepresentedObject(mapper, represented)
                : default;
        }
    }
}
