/*
 * Writes the results stored for the current solver iteration onto each output parameter of the
 * component. Values are looked up in OutputData by io.Iteration and per parameter. Each value is
 * then written by the parameter's access kind: single item, list or data tree. Values already
 * usable by Grasshopper, or from outside the RENDALOR assemblies going to non-wrapper types, are
 * passed through unchanged. Other values are converted item by item through CastOrConvertItem with
 * the recommended output converters. Measurement parameters then get ApplyScale(false).
 */
using System;
using Grasshopper.Kernel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using RENDALOR.Alerts;
using RENDALOR.Runtime.Converters;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.UI;
using Grasshopper.GUI;
using RENDALOR.Helpers;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// Represents a dynamic Grasshopper component that allows to bind WPF controls or RENDALOR's forms via slider
    /// </summary>
    public partial class GHC_Dynamic : GHC_BackgroundWorker<object>, IGH_VariableParameterComponent, IGH_InitCodeAware
    {
        /// <summary>
        /// Evaluates output data of the Grasshopper component
        /// </summary>
        /// <param name="io">Data I/O API of Grasshopper component</param>
        /// <param name="result">output returned from async action of component.</param>
        protected override void SetOutputs(IGH_DataAccess io, object result)
        {
            // When nothing was stored for this iteration, the method returns before any parameter
            // is touched, so no output is set and no scale is applied for it.
            if (!OutputData.TryGetValue(io.Iteration, out var iterationOutputs))
                return;

            foreach (var p in Params.Output)
            {
                var signature = Parameters.Signatures[p];
                
                var value = iterationOutputs[p];

                // SetData and its siblings address outputs by position, so the parameter's index
                // is found from its InstanceGuid. A negative index means the parameter is not in
                // the output list.
                var index = Params.IndexOfOutputParam(p.InstanceGuid);

                if (index < 0)
                    throw new ArgumentInvalidAlert("Output parameter not found.", p.Name);

                switch (p.Access)
                {
                    case GH_ParamAccess.item:
                        // Null and IGH_Goo values are handed to Grasshopper directly without
                        // conversion.
                        if (value == null || value is IGH_Goo)
                            io.SetData(index, value);
                        else if (!typeof(IWrapper).IsAssignableFrom(p.Type) && !value.GetType().Assembly.FullName.Contains("RENDALOR"))
                            io.SetData(index, value);
                        else
                            io.SetData(index, CastOrConvertItem((dynamic)value, signature, p, index, false, _recommendedOutputConverters));
                        break;

                    case GH_ParamAccess.list:
                        var enumerable = value as System.Collections.IEnumerable;

                        if (enumerable == null)
                        {
                            // A value that is not enumerable, null included, writes a null list to
                            // this output.
                            io.SetDataList(index, (System.Collections.IEnumerable)null);
                            break;
                        }

                        // A parameter typed as the native wrapper takes the enumerable as is, with
                        // no element conversion.
                        if (p.Type == _defaultNativeWrapperType)
                        {
                            io.SetDataList(index, enumerable);
                            break;
                        }

                        var valueType = value.GetType();

                        // Takes the element type from an array or from the first generic argument;
                        // a non-generic, non-array enumerable has no such argument and is treated as holding objects.
                        var elementType = valueType.IsArray ? valueType.GetElementType() : valueType.GenericTypeArguments.Length > 0 ? valueType.GenericTypeArguments[0] : typeof(object);

                        // Elements from outside the RENDALOR assemblies, going to a parameter that
                        // is not a wrapper type, are already in a form Grasshopper can handle and
                        // pass through as is.
                        if (!_defaultWrapperType.IsAssignableFrom(p.Type) && !elementType.Assembly.FullName.Contains("RENDALOR"))
                        {
                            io.SetDataList(index, enumerable);
                            break;
                        }

                        // Picks the element type of the new list. For a wrapper-typed parameter,
                        // the source element type is kept; otherwise, the parameter's own type is
                        // used. For example, a List<T> going to a non-wrapper parameter of type P
                        // becomes a list of P.
                        var wrapper = _defaultWrapperType.IsAssignableFrom(p.Type) ? elementType : p.Type;

                        // The generic list type is closed over that element type, so converted
                        // items are stored in a typed list.
                        var list = (System.Collections.IList)Helpers.New.Instance(_listType.MakeGenericType(wrapper));

                        foreach (var item in enumerable)
                            list.Add(CastOrConvertItem(item, signature, p, index, false, _recommendedOutputConverters));

                        io.SetDataList(index, list);
                        break;

                    case GH_ParamAccess.tree:
                        // Tree outputs are only written for values that are IGH_DataTree or
                        // IGH_Structure; anything else leaves the output unset.
                        if (value == null) break;

                        if (!(value is IGH_DataTree) && !(value is IGH_Structure)) break;

                        if (p.Type == _defaultNativeWrapperType)
                        {
                            if (value is IGH_DataTree nativeTree)
                                io.SetDataTree(index, nativeTree);
                            else if (value is IGH_Structure nativeStructure)
                                io.SetDataTree(index, nativeStructure);

                            break;
                        }

                        var treeType = value.GetType();

                        // The item type comes from the array element or the first generic
                        // argument, e.g. GH_Structure<GH_Number> gives GH_Number.
                        var branch = treeType.IsArray ? treeType.GetElementType() : treeType.GenericTypeArguments[0];

                        if (!_defaultWrapperType.IsAssignableFrom(p.Type) && !branch.Assembly.FullName.Contains("RENDALOR"))
                        {
                            if (value is IGH_DataTree dataTree)
                                io.SetDataTree(index, dataTree);
                            else if (value is IGH_Structure structure)
                                io.SetDataTree(index, structure);

                            break;
                        }

                        var branchType = _defaultWrapperType.IsAssignableFrom(p.Type) ? branch : p.Type;

                        // Held as dynamic so Add(item, path) binds against the constructed generic
                        // tree type at run time.
                        dynamic tree = Helpers.New.Instance(_dataTreeType.MakeGenericType(branchType));

                        // IGH_Structure is tested first, so a value implementing both interfaces
                        // is read through get_Branch. Every item is converted and re-added under
                        // its original path, keeping the branch layout.
                        if (value is IGH_Structure generic)
                        {
                            foreach (var path in generic.Paths)
                                foreach (var item in generic.get_Branch(path))
                                    tree.Add(CastOrConvertItem(item, signature, p, index, false, _recommendedOutputConverters), path);
                        }
                        else if (value is IGH_DataTree sourceTree)
                        {
                            // Paths and Branch are reached dynamically on the runtime tree type.
                            // Items are converted and added under the same paths.
                            dynamic source = sourceTree;

                            foreach (var path in source.Paths)
                                foreach (var item in source.Branch(path))
                                    tree.Add(CastOrConvertItem(item, signature, p, index, false, _recommendedOutputConverters), path);
                        }

                        io.SetDataTree(index, tree);
                        break;
                }

                var measurementParam = p as IMeasurementParameter;

                // Runs after the switch for every output reached in the loop, including the early
                // breaks, whenever the parameter implements IMeasurementParameter.
                measurementParam?.ApplyScale(false);
            }
        }
    }
}
