/*
 * Binds the parameters of a function signature to a Grasshopper dynamic component's inputs and
 * outputs, and keeps two-way maps between signature entries and the live IGH_Param objects. Swap
 * rebuilds the component's parameters from the signature, reusing similar old ones where allowed,
 * and finishes with Sync. Adjust instead rebinds the parameters the component already holds,
 * matching each signature entry by side, type, access, name and position. Both skip hidden
 * signature entries and rewrite name, nickname and description from the signature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using RENDALOR.Reflection;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using GH_IO.Serialization;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.System;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    internal class RENDALOR_ParameterSet
    {
        /// <summary>
        /// Enum parameters live on the component with this Type, so Adjust compares against it
        /// instead of the converted parameter's type.
        /// </summary>
        private static readonly Type _enumWrapperType = typeof(EnumWrapper);

        public RENDALOR_ParameterSet(Function signature)
        {
            Signature = signature;
            Parameters = new Dictionary<ParameterSignature, IGH_Param>(Signature.Parameters.Count);
            Signatures = new Dictionary<IGH_Param, ParameterSignature>(Signature.Parameters.Count);
        }

        public Function Signature { get; }
        /// <summary>
        /// Parameters and Signatures are inverse maps, cleared and filled together by Swap and
        /// Adjust.
        /// </summary>
        public Dictionary<ParameterSignature, IGH_Param> Parameters { get; }
        public Dictionary<IGH_Param, ParameterSignature> Signatures { get; }

        private GH_ComponentParamServer.IGH_SyncObject Synchronizer;


        private GHC_Dynamic Component;
        public void Swap(GHC_Dynamic component, bool keepSimilarParameters)
        {
            var oldPs = component.Parameters;
            Component = component;
            // Reuse needs an earlier parameter set and at least one signature parameter on each
            // side; otherwise every parameter is created fresh.
            keepSimilarParameters = keepSimilarParameters && oldPs != null && Signature.Parameters.Count > 0 && oldPs.Signature.Parameters.Count > 0;

            // The sync object records the layout before Clear, so the Sync call at the end can
            // compare the new parameters with it.
            Synchronizer = component.Params.EmitSyncObject();
            component.Params.Clear(false);
            Parameters.Clear();
            Signatures.Clear();
            foreach (var parameter in Signature.Parameters)
            {
                if (parameter.IsHidden)
                    continue;

                // The first old signature entry that still has a live parameter, is similar, and
                // agrees on HasDefault supplies the instance to reuse.
                var newParameterIndex = keepSimilarParameters
                    ? oldPs.Signature.Parameters.FirstOrDefault(p => oldPs.Parameters.ContainsKey(p) && p.IsSimilarTo(parameter) && p.HasDefault.Equals(parameter.HasDefault))
                    : null;

                IGH_Param newParameter;

                if (newParameterIndex != null)
                {
                    newParameter = oldPs.Parameters[newParameterIndex];
                    GrasshopperClient.Parameters.SetDefaultValue(newParameter, parameter.Default);
                    newParameter.Name = parameter.Name;
                    newParameter.NickName = parameter.CondensedName;
                    newParameter.Description = parameter.Description;
                }
                else
                    newParameter = GrasshopperClient.Parameters.CreateParameterInstance(parameter);

                // The breaking-changes text is prefixed to whatever description the reused or new
                // parameter carries.
                if (parameter.IsBroken)
                    newParameter.Description = $"BROKEN! {parameter.BrokenAttribute.BreakingChanges} {newParameter.Description}";

                Parameters[parameter] = newParameter;
                Signatures[newParameter] = parameter;

                // Each parameter goes to the output or input side as the signature entry says, in
                // signature order.
                if (parameter.IsOutParameter)
                    component.Params.RegisterOutputParam(newParameter);
                else
                    component.Params.RegisterInputParam(newParameter);
            }

            Sync();
        }

        /// <summary>
        /// Needs Swap to have run first, since Component and Synchronizer are only set there;
        /// otherwise this throws NullReferenceException.
        /// </summary>
        public void Sync()
        {
            Component.Params.Sync(Synchronizer);
        }


        /// <summary>
        /// Registers nothing: the converted instance only supplies Type and Access, and an existing
        /// component parameter replaces it, or an exception is thrown.
        /// </summary>
        public void Adjust(GHC_Dynamic component)
        {
            Component = component;
            Parameters.Clear();
            Signatures.Clear();

            int index = 0;
            foreach (var parameter in Signature.Parameters)
            {
                if (parameter.IsHidden)
                    continue;

                var convertedParameter = GrasshopperClient.Parameters.CreateParameterInstance(parameter);

                List<IGH_Param> matchingNames;
                var hasMatchingNames = false;

                if (parameter.IsEnum)
                    matchingNames = Component.Params.Where(p => parameter.IsOutParameter == Component.Params.IsOutputParam(p) && p.Type == _enumWrapperType && convertedParameter.Access.Equals(p.Access)).ToList();
                else
                    matchingNames = Component.Params.Where(p => parameter.IsOutParameter == Component.Params.IsOutputParam(p) && convertedParameter.Type == p.Type && convertedParameter.Access.Equals(p.Access)).ToList();

                // A single parameter on the same side with matching type and access is taken
                // without looking at names.
                if (matchingNames.Count == 1)
                {
                    convertedParameter = matchingNames[0];
                    hasMatchingNames = true;
                }
                else
                {
                    // With no type match, the search widens to any type on the same side with the
                    // same access before comparing names.
                    if (matchingNames.Count == 0)
                        matchingNames = Component.Params.Where(p => parameter.IsOutParameter == Component.Params.IsOutputParam(p) && convertedParameter.Access.Equals(p.Access)).ToList();

                    var sameNames = matchingNames.Where(m => string.Equals(m.Name, convertedParameter.Name, StringComparison.InvariantCultureIgnoreCase)).ToList();

                    if (sameNames.Count == 1)
                    {
                        convertedParameter = sameNames[0];
                        hasMatchingNames = true;
                    }
                    else
                    {
                        // Positional fallback, e.g. two double inputs "A" and "B" for entry
                        // "Width": no unique type or name match, so the parameter at the current
                        // visible index is taken, but only if no signature entry claims its name.
                        // ElementAt throws when index passes the parameter count.
                        var param = Component.Params.ElementAt(index);

                        if (matchingNames.Contains(param) && !Signature.Parameters.Any(p => string.Equals(p.Name, param.Name, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            convertedParameter = param;
                            hasMatchingNames = true;
                        }
                    }
                }

                if (!hasMatchingNames)
                    throw new Exception($"An {(parameter.IsOutParameter ? "output" : "input")} parameter mapping failed: {parameter.Name} ({parameter.CondensedName})");

                convertedParameter.Name = parameter.Name;
                convertedParameter.NickName = parameter.CondensedName;
                convertedParameter.Description = parameter.Description;
                Parameters[parameter] = convertedParameter;
                Signatures[convertedParameter] = parameter;

                // Counts only visible entries, so hidden signature parameters don't shift the
                // positional fallback.
                index++;
            }
        }
    }
}
