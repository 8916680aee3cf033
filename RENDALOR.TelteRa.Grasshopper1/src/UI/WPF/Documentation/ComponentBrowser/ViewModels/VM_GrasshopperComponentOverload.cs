/*
 * Wraps one overload of a component as a view model for the component browser. The constructor
 * copies the overload's display fields. Analyze turns the overload's inputs and outputs into
 * parameter view models. The template view model creates one of these for each overload it keeps.
 */
using System.Collections.Generic;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Reflection;
using RENDALOR.UI.WPF.Runtime;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WPF.Documentation.ComponentBrowser.ViewModels
{
    public class VM_GrasshopperComponentOverload : VM_GrasshopperComponent
    {
        public VM_GrasshopperComponentOverload(IGH_ObjectProxy proxy, Function overload, int index, List<FunctionSet> parents) : base(proxy)
        {
            Overload = overload;
            Nickname = overload.CondensedName;
            Description = overload.Description;
            Icon = UIClient.Resources.RetrieveIcon(overload);
            IsObsolete = overload.IsObsolete;
            // The caller passes a zero-based position, and it is stored one-based for display. For
            // example, the template passes the current count of kept overloads, so its first
            // overload gets Index 1.
            Index = index + 1;
            Parents = parents;
            Name = overload.Name;
        }
        
        #region Properties

        protected internal Function Overload { get; }
        protected List<FunctionSet> Parents { get; }
        public int Index { get; }

        #endregion

        #region Methods

        protected override void Analyze()
        {
            // Capacity is taken from the overload's count, with a minimum of 1, so an overload
            // with no inputs or outputs still allocates a small list.
            _inputs = new List<VM_GrasshopperComponentParameter>(
                Overload.Inputs.Count > 0
                    ? Overload.Inputs.Count
                    : 1);
            _outputs = new List<VM_GrasshopperComponentParameter>(
                Overload.Outputs.Count > 0
                    ? Overload.Outputs.Count
                    : 1);
            
            // Parameters keep the overload's own order. Inputs are built with isInput true and
            // outputs with false, and that flag decides whether a parameter can be optional.
            foreach (var input in Overload.Inputs)
                _inputs.Add(new VM_GrasshopperComponentParameter(input, true));
            
            foreach (var output in Overload.Outputs)
                _outputs.Add(new VM_GrasshopperComponentParameter(output, false));
        }

        #endregion
    }
}
