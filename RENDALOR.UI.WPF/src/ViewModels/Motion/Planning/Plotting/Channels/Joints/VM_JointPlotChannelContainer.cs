/*
 * Top-level "Joints" container. It asks the plot channel register for the tree of joint
 * measurement containers for this plot, then reorders them as positions, speeds and accelerations,
 * followed by everything else. A null result from the register passes through as null.
 */
using System.Collections.Generic;
using System.Linq;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels.Joints
{
    public sealed class VM_JointPlotChannelContainer : VM_RootPlotChannelContainerBase
    {
        public VM_JointPlotChannelContainer(VM_ProcedurePlot plot)
            : base(plot, "Joints", "Robot joints")
        { }

        #region Overrides of VM_PlotChannelContainerBase

        /// <summary>
        /// The null-conditional keeps a null sequence null. ToList materialises the sequence so it
        /// can be sorted.
        /// </summary>
        protected override IList<VM_PlotChannelBase> CreateNestedChannels() 
            => SortNestedChannels(UIClient.PlotChannelRegister.CreatePlotChannelContainerTree<VM_JointMeasurementPlotChannelContainerBase>(Plot, this)?.ToList());

        #endregion Overrides of VM_PlotChannelContainerBase

        private IList<VM_PlotChannelBase> SortNestedChannels(IList<VM_PlotChannelBase> channels)
        {
            if (channels == null)
                return null;
            var sortedChannels = new List<VM_PlotChannelBase>();

            var sortedPositions = new List<VM_PlotChannelBase>();
            var sortedSpeeds = new List<VM_PlotChannelBase>();
            var sortedAccelerations = new List<VM_PlotChannelBase>();
            var sortedTorques = new List<VM_PlotChannelBase>();
            var sortedForces = new List<VM_PlotChannelBase>();

            // Each channel lands in exactly one list by its type, and anything else goes to the
            // last group. Order within a group is kept, so [Speeds, Other, Positions] becomes
            // [Positions, Speeds, Other].
            foreach (var channel in channels)
            {
                if (channel is VM_JointPositionsPlotChannelContainer)
                    sortedPositions.Add(channel);
                else if (channel is VM_JointSpeedsPlotChannelContainer)
                    sortedSpeeds.Add(channel);
                else if (channel is VM_JointAccelerationsPlotChannelContainer)
                    sortedAccelerations.Add(channel);
                else
                    sortedForces.Add(channel);
            }
            sortedChannels.AddRange(sortedPositions);
            sortedChannels.AddRange(sortedSpeeds);
            sortedChannels.AddRange(sortedAccelerations);
            sortedChannels.AddRange(sortedTorques);
            sortedChannels.AddRange(sortedForces);
            return sortedChannels;
        }
    }
}
