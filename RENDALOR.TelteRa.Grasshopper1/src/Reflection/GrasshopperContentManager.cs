/*
 * Turns discovered assembly content into Grasshopper component-server proxies and records how
 * function suites map to categories, subcategories and toolbar exposure.
 * FinalizeContentRegistration drives a fixed sequence: base registration, then parameters,
 * floating parameters, concrete components and finally function suites. Floating parameter and
 * component types are collected into concurrent bags during discovery and instantiated only at
 * publishing time. Function suites fill static lookup tables that outlive any one manager
 * instance. RegisterProxy is the shared path for adding a single object's proxy and its 24x24 icon
 * to the UI bitmap cache.
 */
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders;
using RENDALOR.TelteRa.Grasshopper1.Components.Utilities;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ComponentIcons;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Reflection;
using RENDALOR.UI.WPF.Reflection;
using RENDALOR.UI.WPF.Runtime;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENDALOR.TelteRa.Grasshopper1.Reflection
{
    /// <summary>
    /// Represents the container of, manager for and provider of content, mainly coming from assemblies.
    /// </summary>
    public sealed class GrasshopperContentManager : UIContentManager
    {
        #region Exposure

        /// <summary>
        /// Static and keyed by suite, so every manager instance writes into the same table and a
        /// later publish overwrites an earlier entry for the same suite.
        /// </summary>
        internal static Dictionary<FunctionSuite, GH_Exposure> Exposure { get; } = new Dictionary<FunctionSuite, GH_Exposure>();

        #endregion Exposure

        #region Dynamic components

        internal static Dictionary<FunctionSuite, FunctionSubcategory> ParentSubcategories { get; } = new Dictionary<FunctionSuite, FunctionSubcategory>();
        internal static Dictionary<FunctionSuite, FunctionCategory> ParentCategories { get; } = new Dictionary<FunctionSuite, FunctionCategory>();
        /// <summary>
        /// Keyed by the Id of every set or function nested under a suite, at any depth, and mapping
        /// it back to its top-level suite.
        /// </summary>
        internal static Dictionary<Guid, FunctionSuite> ParentSuites { get; } = new Dictionary<Guid, FunctionSuite>();
        private static readonly Type _dynamicComponentType = typeof(GHC_Dynamic);

        #endregion Dynamic components

        #region Discovery

        /// <summary>
        /// Concurrent bags, so discovery can add types from several threads; they hold no ordering,
        /// so publishing order is unspecified.
        /// </summary>
        internal ConcurrentBag<Type> DiscoveredFloatingParameterTypes { get; } = new ConcurrentBag<Type>();
        internal ConcurrentBag<Type> DiscoveredComponentTypes { get; } = new ConcurrentBag<Type>();
        internal ConcurrentBag<Type> DiscoveredWidgetTypes { get; } = new ConcurrentBag<Type>();

        #endregion Discovery

        #region Retrieval

        protected override AssemblyContent GetAssemblyContent(Assembly assembly) => new GrasshopperAssemblyContent(this, assembly);

        #endregion Retrieval

        #region Registration

        public override void FinalizeContentRegistration()
        {
            // Base registration runs first, then the four publish steps in order, with function
            // suites last.
            base.FinalizeContentRegistration();
            PublishParameters();
            PublishFloatingParameters();
            PublishComponents();
            PublishFunctions();
        }

        private void NotifyClientLoadingCompletion()
        {
            // Notify client about assembly loading
            foreach (KeyValuePair<string, AssemblyContent> assembly in Assemblies)
            {
                GrasshopperClient.Notify($"Assembly loaded: {assembly.Key}");
            }
        }

        private void PublishParameters()
        {
            GrasshopperClient.Parameters.PublishParameters();
        }

        private void PublishFloatingParameters()
        {
            foreach (Type discoveredFloatingParameterType in DiscoveredFloatingParameterTypes)
            {
                // Each type is built through New.Instance and cast; a failed construction, cast or
                // registration is reported and the loop moves on to the next type.
                try { RegisterProxy((IGH_Param)New.Instance(discoveredFloatingParameterType)); }
                catch (Exception ex)
                {
                    GrasshopperClient.Notify(
                        $"The component server failed to register the proxy of this floating parameter: {discoveredFloatingParameterType} ({ex})");
                }
            }
        }

        private void PublishComponents()
        {
            foreach (Type discoveredComponentType in DiscoveredComponentTypes)
            {
                // Dynamic component types, including subclasses of GHC_Dynamic, are skipped here;
                // function suites instead get a RENDALOR_DynamicComponentProxy in
                // PublishFunctions.
                if (_dynamicComponentType.IsAssignableFrom(discoveredComponentType))
                    continue;

                try { RegisterProxy((GH_Component)New.Instance(discoveredComponentType)); }
                catch (Exception ex)
                {
                    GrasshopperClient.Notify(
                        $"The component server failed to register the proxy of this component: {discoveredComponentType} ({ex})");
                }
            }

            // RENDALOR.UI WPF
            UIClient.Resources.Bitmaps[RENDALOR_DocumentationProxy.Id] = ComponentIcons.Documentation;


            // Added straight to the server rather than through RegisterProxy, so no cache check or
            // replacement happens for these two proxies.
            Grasshopper.Instances.ComponentServer.AddProxy(new RENDALOR_DocumentationProxy());


            // Object builders
            Grasshopper.Instances.ComponentServer.AddProxy(new RENDALOR_ProcedureBuilderProxy());
        }

        private void PublishFunctions()
        {
            GH_ComponentServer server = Grasshopper.Instances.ComponentServer;
            string panelName = Toolbar.ToolbarName_Main;
            // Walks category, then subcategory, then suite, so each suite gets its parent links,
            // exposure, icon and proxy in one pass.
            foreach (FunctionCategory category in FunctionCategories.Values)
            {
                string categoryName = ConvertCategory(category);
                foreach (FunctionSubcategory subcategory in category.Children.Values)
                {
                    // Computed once per subcategory and shared by all of its suites.
                    GH_Exposure convertedSubcategory = ConvertSubcategory(subcategory);
                    foreach (FunctionSuite function in subcategory.Children.Values)
                    {
                        ParentSubcategories[function] = subcategory;
                        ParentCategories[function] = category;

                        Exposure[function] = convertedSubcategory;

                        // Icon registration
                        UIClient.Resources.RetrieveIcon(function.Icon, id: function.Id);

                        if (string.IsNullOrEmpty(function.Name))
                        {
                            GrasshopperClient.Notify($"The following function suite is not named properly, and was discarded: {function}.");
                        }

                        RENDALOR_DynamicComponentProxy componentProxy =
                            new RENDALOR_DynamicComponentProxy(function, panelName, categoryName, convertedSubcategory);
                        // A rejected proxy is reported, but parent-suite registration below still
                        // runs.
                        if (!server.AddProxy(componentProxy))
                        {
                            GrasshopperClient.Notify(
                                $"The component server failed to register the proxy of this function suite: {function}");
                        }

                        // Maps every nested set and function to this suite so later lookups by
                        // child Id can find it.
                        RegisterParentSuite(function, function.Children.Values);
                    }
                }
            }
        }

        private void RegisterParentSuite(FunctionSuite parentSuite, IEnumerable<IIdentifiableSignature> setsOrFunctions)
        {
            foreach (IIdentifiableSignature setOrFunction in setsOrFunctions)
            {
                ParentSuites[setOrFunction.Id] = parentSuite;
                // Recurses only into FunctionSet children. For suite S holding set A that holds
                // function f, both A.Id and f.Id map to S; a duplicate Id keeps the last suite
                // written.
                if (setOrFunction is FunctionSet setOrSuite) RegisterParentSuite(parentSuite, setOrSuite.Children.Values);
            }
        }

        #endregion Registration

        #region Component members

        public static GH_Exposure ConvertSubcategory(FunctionSubcategory subcategory)
        {
            // Order -1 hides the subcategory and orders 0 to 6 map to primary through septenary.
            // Any other value, such as 7 or -2, falls to obscure.
            switch (subcategory.Order)
            {
                case -1:
                    return GH_Exposure.hidden;
                case 0:
                    return GH_Exposure.primary;
                case 1:
                    return GH_Exposure.secondary;
                case 2:
                    return GH_Exposure.tertiary;
                case 3:
                    return GH_Exposure.quarternary;
                case 4:
                    return GH_Exposure.quinary;
                case 5:
                    return GH_Exposure.senary;
                case 6:
                    return GH_Exposure.septenary;
                default:
                    return GH_Exposure.obscure;
            }
        }

        public static string ConvertCategory(FunctionCategory category)
        {
            // The category's Name is used unchanged as the Grasshopper category label.
            return category.Name;
        }

        #endregion Component members

        #region Proxy members

        /// <summary>
        /// Returns the server's AddProxy result, or true without adding anything when the object is
        /// already cached and does not qualify for replacement.
        /// </summary>
        internal static bool RegisterProxy(IGH_DocumentObject @object)
        {
            GH_ComponentServer server = Grasshopper.Instances.ComponentServer;

            // Only a GHC_Base whose cached proxy is a RENDALOR_Proxy is removed and re-added, so
            // repeated registration refreshes its proxy instead of leaving a duplicate.
            if (server.IsObjectCached(@object.ComponentGuid))
            {
                if (!(@object is GHC_Base)) return true;
                if (!(server.EmitObjectProxy(@object.ComponentGuid) is RENDALOR_Proxy)) return true;

                server.RemoveCachedObject(@object.ComponentGuid);
            }

            // An icon-less GHC_Base gets a null bitmap entry so that no stale icon stays under its
            // ComponentGuid.
            bool isIconLess = @object is GHC_Base component ? component.IsIconLess : false;
            if (isIconLess) UIClient.Resources.Bitmaps[@object.ComponentGuid] = null;
            else UIClient.Resources.Bitmaps[@object.ComponentGuid] = @object.Icon_24x24;

            // The proxy receives the icon-less flag and is built only after the bitmap cache is
            // updated.
            RENDALOR_Proxy proxy = new RENDALOR_Proxy(@object, isIconLess);

            return server.AddProxy(proxy);
        }

        #endregion Proxy members
    }
}
