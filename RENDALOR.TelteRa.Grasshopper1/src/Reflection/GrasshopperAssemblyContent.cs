using System;
using System.Reflection;
using Grasshopper.GUI.Widgets;
using Grasshopper.Kernel;
using RENDALOR.UI.WPF.Reflection;

namespace RENDALOR.TelteRa.Grasshopper1.Reflection
{
    /// <summary>
    /// Reads an assembly for the content manager (views included) and sorts out the Grasshopper types it can publish:
    /// components, floating parameters, the parameters handed to the parameter mapper and canvas widgets that can be built without arguments.
    /// </summary>
    internal sealed class GrasshopperAssemblyContent : UIAssemblyContent
    {
        private readonly GrasshopperContentManager _manager;

        public GrasshopperAssemblyContent(GrasshopperContentManager manager, Assembly assembly) : base(manager, assembly)
        {
            _manager = manager;
        }

        protected override void AnalyzeType(Type type, Attribute[] attributes)
        {
            base.AnalyzeType(type, attributes);

            if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || type.GetConstructor(Type.EmptyTypes) == null)
                return;

            if (typeof(GH_Component).IsAssignableFrom(type))
                _manager.DiscoveredComponentTypes.Add(type);
            else if (typeof(IGH_Param).IsAssignableFrom(type) && typeof(IGH_FloatingParameter).IsAssignableFrom(type))
                _manager.DiscoveredFloatingParameterTypes.Add(type);
            else if (typeof(IGH_Param).IsAssignableFrom(type))
                Runtime.GrasshopperClient.Parameters.DiscoveredParameterTypes.Add(type);
            else if (typeof(IGH_Widget).IsAssignableFrom(type))
                _manager.DiscoveredWidgetTypes.Add(type);
        }
    }
}
