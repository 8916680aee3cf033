/*
 * Proxies a dynamic component built from a function suite: the suite's id, ordered name, condensed
 * name, description and obsolete flag go to the base proxy with the given category, subcategory
 * and exposure, and each instance is a new GHC_Dynamic for that suite.
 */
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Reflection;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    internal
        class
        RENDALOR_DynamicComponentProxy
        :
        RENDALOR_Proxy
    {
        private
            static
            readonly
            Type
            _dynamicComponentType
            =
            typeof(GHC_Dynamic);

        public
            RENDALOR_DynamicComponentProxy(FunctionSuite suite, string category, string subcategory, GH_Exposure exposure)
            :
            base(_dynamicComponentType, suite.Id, ToolbarManager.OrderName(suite.Name, suite.Order), suite.CondensedName, suite.Description, category, subcategory, exposure, suite.IsObsolete)
        {
            Suite = suite;
        }

        internal
            FunctionSuite Suite { get; }

        public override
            IGH_DocumentObject
            CreateInstance()
        {
            IGH_DocumentObject instance = null;

            // A failing constructor is reported through GrasshopperClient.Notify with the suite
            // and exception, and null is returned instead of rethrowing.
            try
            {
                instance = new GHC_Dynamic(Suite);
            }
            catch (Exception e)
            {
                GrasshopperClient.Notify($"The component {Suite} failed to instantiate: {e}");
            }

            return
                instance;
        }
    }
}
