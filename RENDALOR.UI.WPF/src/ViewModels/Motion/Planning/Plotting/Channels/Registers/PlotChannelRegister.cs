/*
 * Keeps a list of concrete plot-channel container types and registers each non-abstract type it is
 * given with the shared Unity container. It then builds channel containers by resolving each
 * listed type that matches a requested base type. The plot, and for non-root requests a parent
 * container, are passed to the constructors as parameter overrides.
 */
using RENDALOR.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Resolution;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Registers
{
    public class PlotChannelRegister
    {


        #region Private Properties
        private List<Type> PlotChannelContainerTypes { get; } = new List<Type>();

        protected IUnityContainer Container => Client.Instance.Container;
        #endregion

        #region Public Methods

        /// <summary>
        /// Abstract types are ignored entirely. Only subclasses of VM_PlotChannelContainerBase are
        /// listed for tree building, but other types are still registered. Adding a type twice
        /// lists it twice, so it is resolved twice.
        /// </summary>
        public void Add(Type plotChannelType)
        {
            if (plotChannelType.IsAbstract)
            {
                return;
            }

            if (plotChannelType.IsSubclassOf(typeof(VM_PlotChannelContainerBase)))
            {
                PlotChannelContainerTypes.Add(plotChannelType);
            }

            Container.RegisterType(plotChannelType);
        }

        public IEnumerable<VM_PlotChannelBase> CreatePlotChannelContainerTree(VM_ProcedurePlot plot)
        {
            return CreatePlotChannelContainerTree<VM_RootPlotChannelContainerBase>(plot);
        }

        public IEnumerable<VM_PlotChannelBase> CreatePlotChannelContainerTree<T>(VM_ProcedurePlot plot, VM_PlotChannelContainerBase parent = null) where T : VM_PlotChannelContainerBase
        {
            List<VM_PlotChannelContainerBase> channels = new List<VM_PlotChannelContainerBase>();

            List<ResolverOverride> resolvers = new List<ResolverOverride>
            {
                new ParameterOverride(typeof(VM_ProcedurePlot), plot)
            };

            // True when T is VM_RootPlotChannelContainerBase or one of its base types; only
            // otherwise is the parent override supplied.
            bool isRoot = typeof(T).IsAssignableFrom(typeof(VM_RootPlotChannelContainerBase));
            if (!isRoot)
            {
                resolvers.Add(new ParameterOverride(typeof(VM_PlotChannelContainerBase), parent));
            }

            foreach (Type type in PlotChannelContainerTypes.Where(x => typeof(T).IsAssignableFrom(x)))
            {
                channels.Add((VM_PlotChannelContainerBase)Container.Resolve(type, resolvers.ToArray()));
            }

            return channels;
        }
        #endregion
    }

}
