using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Reflection;
using RENDALOR.Runtime;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// Provides a base class for Grasshopper components that maintain and manage cached input and output data for each iteration.
    /// </summary>
    /// <remarks>Use this class to implement custom Grasshopper components that require reading, comparing,
    /// and caching input parameters and their resulting outputs across solution iterations. It simplifies tracking changes
    /// to inputs, managing cached objects, and visualizing outputs in Grasshopper. Derived classes must implement the
    /// ReadAndCompareInput method to define how individual input parameters are interpreted and compared between
    /// iterations.</remarks>
    public abstract class GHC_Keeper : GHC_Base
    {
        /// <summary>
        /// Gets the collection of cached objects, indexed by their associated reference.
        /// </summary>
        protected Dictionary<int, object> CachedObjects { get; set; } = [];
        /// <summary>
        /// Gets the collection of input data for each iteration, indexed by iteration and parameter.
        /// </summary>
        protected Dictionary<int, Dictionary<IGH_Param, object>> InputData { get; } = [];
        /// <summary>
        /// Gets the collection of output data for each iteration, indexed by iteration and parameter.
        /// </summary>
        protected Dictionary<int, Dictionary<IGH_Param, object>> OutputData { get; } = [];
        /// <summary>
        /// Gets the collection of visualized objects, indexed by iteration and parameter signature.
        /// </summary>
        protected Dictionary<int, Dictionary<ParameterSignature, List<IIdentifiable>>> Visualized { get; } = [];

        /// <summary>
        /// Indicates whether any tracked inputs have changed in the current iteration.
        /// </summary>
        protected bool InputsChanged;

        /// <summary>
        /// Initializes a new instance of the GHC_Keeper class.
        /// </summary>
        protected GHC_Keeper(GH_InstanceDescription signature, GH_Exposure exposure, Bitmap icon, bool isObsolete = false) : base(signature, exposure, icon, isObsolete) { }

        /// <summary>
        /// Reads the input of a single parameter and compares it with the prior value.
        /// </summary>
        /// <param name="io">The data access interface for reading input values.</param>
        /// <param name="parameter">The parameter being read.</param>
        /// <param name="index">The index of the input parameter.</param>
        /// <param name="prior">The previously read value for this parameter, if any.</param>
        /// <param name="data">When this method returns, contains the newly read input value.</param>
        /// <returns>The result of the comparison.</returns>
        protected abstract bool ReadAndCompareInput(IGH_DataAccess io, IGH_Param parameter, int index, object prior, out object data);

        /// <summary>
        /// Clears all cached instance objects when the component is removed from the document.
        /// </summary>
        /// <param name="document">The document the component is removed from.</param>
        public override void RemovedFromDocument(GH_Document document)
        {
            // Cached objects are released from the session before the base removal runs, so their
            // visuals do not outlive the component.
            ClearInstanceObjects();
            base.RemovedFromDocument(document);
        }

        /// <summary>
        /// Clears all cached instance objects associated with the current context.
        /// </summary>
        protected void ClearInstanceObjects()
        {
            // The keys are copied first because RemoveKey deletes entries from CachedObjects while
            // the loop runs.
            foreach (var kv in CachedObjects.ToList())
            {
                RemoveKey(kv.Key); // calls RemoveFromSession
            }
        }

        /// <summary>
        /// Initializes job processing by reading inputs and resetting change tracking.
        /// </summary>
        /// <param name="io">The data access interface used to read inputs.</param>
        protected override void JobInitialization(IGH_DataAccess io)
        {
            base.JobInitialization(io);
            // The flag is reset before every job so a change seen in one iteration does not carry
            // into the next.
            InputsChanged = false;
            InputsChanged |= ReadInputs(io);
        }

        /// <summary>
        /// Reads input data for the current iteration and caches it.
        /// </summary>
        /// <remarks>This method gathers input values from the provided data access interface, compares
        /// them to any previously cached inputs, and updates the cache as needed. Thread safety is not guaranteed; callers
        /// should ensure appropriate synchronization if accessing from multiple threads.</remarks>
        /// <param name="io">The data access interface used to read input parameters from the Grasshopper document.</param>
        /// <returns>true if any comparison reported a change, or if the component has no inputs; otherwise, false.</returns>
        protected virtual bool ReadInputs(IGH_DataAccess io)
        {
            // With no cached entry for this iteration, input stays null and each prior passed to
            // the comparison is null.
            bool hasCachedInput = InputData.TryGetValue(io.Iteration, out var input);
            // A new dictionary is built each time, so inputs whose parameters no longer exist drop
            // out of the cache.
            var inputVersionedCache = new Dictionary<IGH_Param, object>();

            bool anyInputChanged = false;

            for (int i = 0; i < Params.Input.Count; i++)
            {
                object data = ReadInput(io, i, hasCachedInput, input!, ref anyInputChanged, out IGH_Param parameter);
                inputVersionedCache[parameter] = data;
            }

            // A component with no inputs has nothing to compare, so it is always treated as
            // changed and runs every time.
            if (Params.Input.Count == 0)
            {
                anyInputChanged = true;
            }

            InputData[io.Iteration] = inputVersionedCache;
            // Iterations grows by one on each read, so three reads from zero leave it at 3.
            int prevIteration = Iterations;
            Iterations = prevIteration + 1;

            return anyInputChanged;
        }

        /// <summary>
        /// Reads the value of a specified input parameter and compares it with a prior value.
        /// </summary>
        /// <param name="io">The data access interface used to read input values from the component.</param>
        /// <param name="inputIndex">The zero-based index of the input parameter to read.</param>
        /// <param name="hasPriorData">Indicates whether prior data is available for comparison. Set to true if a previous value exists; otherwise,
        /// false.</param>
        /// <param name="prior">A dictionary containing previously read input parameter values, keyed by parameter instance.</param>
        /// <param name="inputsChanged">A reference parameter that is set to true if the comparison returns true;
        /// otherwise, remains unchanged.</param>
        /// <param name="parameter">When the method returns, contains the input parameter corresponding to the specified index.</param>
        /// <returns>The value of the specified input parameter after reading and comparison.</returns>
        private object ReadInput(IGH_DataAccess io, int inputIndex, bool hasPriorData,
            Dictionary<IGH_Param, object> prior, ref bool inputsChanged, out IGH_Param parameter)
        {
            parameter = Params.Input[inputIndex];
            object? priorData = null;

            if (hasPriorData)
            {
                // A parameter missing from the prior cache, for example one added since the last
                // run, leaves the prior as null.
                prior.TryGetValue(parameter, out priorData);
            }

            // Results are combined with OR, so one parameter reporting true marks the whole read
            // as true.
            inputsChanged = inputsChanged | ReadAndCompareInput(io, parameter, inputIndex, priorData!, out object data);
            return data;
        }

        /// <summary>
        /// Reads an input value from the data access interface and compares it with the prior value.
        /// </summary>
        /// <typeparam name="T">The type of the input value to read and compare.</typeparam>
        /// <param name="io">The data access interface used to retrieve the input value for the specified parameter.</param>
        /// <param name="parameter">The input parameter from which to read the value.</param>
        /// <param name="index">The zero-based index of the input parameter.</param>
        /// <param name="prior">The previous value of the input parameter to compare against.</param>
        /// <param name="data">When this method returns, contains the new input value read from the data access interface.</param>
        /// <returns>true if the new input value differs from the prior value; otherwise, false.</returns>
        protected virtual bool ReadAndCompareInput<T>(IGH_DataAccess io, IGH_Param parameter, int index, T prior, out T data)
        {
            // A missing item falls back to default(T) and does not raise an error.
            this.GetItem(io, index, default(T)!, out T input, true, false, true);
            data = input;
            // Equals accepts nulls, so a null prior and a null input compare as equal.
            return !Equals(prior, data);
        }

        /// <summary>
        /// Removes cached objects that are no longer needed and performs the base cleanup after the main work.
        /// </summary>
        protected override void AfterWork()
        {
            // Stale cached objects are cropped before base cleanup runs.
            CropInstanceObjects();
            base.AfterWork();
        }

        /// <summary>
        /// Removes cached instance objects that are no longer needed due to a reduction in required iterations.
        /// </summary>
        /// <remarks>This method acts when the current iteration is lower than the number of cached
        /// objects minus one, evicting the objects of all later iterations so that unused cached objects are not retained in memory.</remarks>
        private void CropInstanceObjects()
        {
            // Cropping runs only when more objects are cached than iterations remain. With five
            // cached entries (keys 0 to 4) and Iteration 2, keys 3 and 4 are removed.
            if (Iteration < CachedObjects.Count - 1)
            {
                var itemsToCache = CachedObjects.Keys.Where(k => k > Iteration).ToList();

                foreach (var key in itemsToCache)
                {
                    RemoveKey(key);
                }
            }
        }

        /// <summary>
        /// Cached stored objects are no longer needed if their corrresponding parameters were deleted from memory, therefore requiring deletion.
        /// </summary>
        /// <param name="iteration">index to delete</param>
        private void RemoveKey(int iteration)
        {
            // Each cached entry is cast to a dictionary keyed by ParameterSignature, so any other
            // stored type throws. Only values whose attribute marks them as created by the method
            // are removed from the session.
            foreach (var pair in ((Dictionary<ParameterSignature, object>)CachedObjects[iteration]).Where(parameterPair => parameterPair.Key.CachedAttribute.CreatedByMethod))
            {
                if (!pair.Key.IsCollection)
                {
                    RemoveFromSession(pair.Value);
                }
                else
                {
                    // Collection values are enumerated so that every element is removed on its
                    // own.
                    foreach (var val in ((IEnumerable)pair.Value))
                    {
                        RemoveFromSession(val);
                    }
                }
            }

            // The entry is removed only after its values have left the session, so a throw partway
            // through keeps the entry in place.
            CachedObjects.Remove(iteration); // make sure we remove after removing all attributes
        }

        /// <summary>
        /// Perform removal tasks such as updating visuals dictionary
        /// </summary>
        /// <param name="cached"></param>
        protected virtual void RemoveFromSession(object cached)
        {
            // Note: Removing is not setting it to null; other components can reference it. Therefore, removing visuals solves orphan visuals.
            IIdentifiable? identifiable = cached as IIdentifiable;

            // A value can be both a session object and identifiable, so the two checks are
            // separate and both can run.
            if (cached is ISessionObject sessionObject)
            {
                sessionObject.RemoveFromSession(default!, default!);
            }

            if (identifiable is not null)
            {
                // Only the visual is removed, not the object, since other components may still
                // reference it.
                GrasshopperSession.Current.Visuals.Remove(identifiable);
            }
        }
    }
}
