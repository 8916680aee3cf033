using System;
using System.Collections.Concurrent;
using System.Linq;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.Display;

namespace RENDALOR.TelteRa.RhinoCommon5.Runtime
{
    /// <summary>
    /// Registers the visuals of this assembly with the visual mapper once its types are analyzed:
    /// each class marked [Visual] draws the object types its attribute names.
    /// </summary>
    public class RhinoCommonLoader : RENDALOR.Runtime.AssemblyLoader
    {
        public override void OnCompletedAnalysis(ConcurrentDictionary<Type, Attribute[]> assemblyTypes)
        {
            foreach (var entry in assemblyTypes)
                foreach (var visual in entry.Value.OfType<VisualAttribute>())
                    if (visual.Types != null)
                        VisualMapperBase.Register(entry.Key, visual.Types);
        }
    }
}
