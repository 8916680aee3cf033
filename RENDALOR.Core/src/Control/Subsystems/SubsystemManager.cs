/*
 * Keeps a list of subsystem instances and a map from capability type to the instance currently
 * serving it, where a null value marks a capability that is known but unassigned. Add stores the
 * instance and maps it, and Remove clears mappings and drops the instance once no capability
 * points to it. Every stored instance is given the manager's controller. Cloning copies each
 * instance and rebuilds the map onto the copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Control;
using Newtonsoft.Json;

namespace RENDALOR.Control.Subsystems
{
    [DataContract]
    public partial class SubsystemManager : IDisposable, ICloneable<SubsystemManager>
    {
        /// <summary>
        /// Clones every subsystem keyed by its original, then points each active capability at the
        /// copy of its original; the copies take the given controller, or the source's when none is
        /// given.
        /// </summary>
        private SubsystemManager(SubsystemManager clonee, IController controller = null) : this(controller ?? clonee?.Controller)
        {
            if (clonee == null)
                return;

            var cloned = clonee.Subsystems.ToDictionary(s => s, s => s.Clone());

            // Add the cloned subsystems
            foreach (IControllerSubsystem subsystem in cloned.Values)
            {
                AddSubsystemInstance(subsystem);
            }

            // Set the cloned active subsystems 
            foreach (KeyValuePair<Type, IControllerSubsystem> activeItem in clonee.ActiveSubsystems)
            {
                // Null slots are not copied, so a cleared capability is absent from the clone
                // rather than kept as a null entry.
                if (activeItem.Value != null && cloned.TryGetValue(activeItem.Value, out IControllerSubsystem subsystem))
                {
                    ActiveSubsystems[activeItem.Key] = subsystem;
                }
            }
        }

        public SubsystemManager(IController controller)
        {
            Controller = controller;
        }

        [JsonConstructor]
        protected SubsystemManager(IController controller, Dictionary<Type, IControllerSubsystem> activeSubsystems, List<IControllerSubsystem> subsystems) : this(controller)
        {
            // Add subsystem instances first so new instances don't overwrite
            // active subsystems.

            foreach (IControllerSubsystem subsystem in subsystems ?? Enumerable.Empty<IControllerSubsystem>())
            {
                AddSubsystemInstance(subsystem);
            }

            // Add capability-to-instance mapping
            foreach (KeyValuePair<Type, IControllerSubsystem> item in activeSubsystems ?? Enumerable.Empty<KeyValuePair<Type, IControllerSubsystem>>())
            {
                if (item.Value != null)
                {
                    AddSubsystemInstance(item.Value);

                    // The active system wasn't properly serialized so we need to add it here.
                    if (ActiveSubsystems.TryGetValue(item.Key, out IControllerSubsystem activeSubsystem) && activeSubsystem == null)
                    {
                        ActiveSubsystems[item.Key] = item.Value;
                    }
                }
            }
        }

        [DataMember]
        protected virtual IController Controller { get; private set; }

        public IReadOnlyList<IControllerSubsystem> Subsystems => _subsystems;

        [DataMember]
        private readonly List<IControllerSubsystem> _subsystems = new List<IControllerSubsystem>();

        [DataMember]
        private Dictionary<Type, IControllerSubsystem> ActiveSubsystems { get; } = new Dictionary<Type, IControllerSubsystem>();

        public SubsystemManager Clone() => Clone(null);

        public SubsystemManager Clone(IController controller) => new SubsystemManager(this, controller);

        /// <summary>
        /// Keeps at most one list entry per instance and always rebinds the instance to the current
        /// controller, even if it was already stored.
        /// </summary>
        private void AddSubsystemInstance(IControllerSubsystem subsystem)
        {
            if (!_subsystems.Contains(subsystem))
            {
                _subsystems.Add(subsystem);
            }

            subsystem.Controller = Controller;
        }

        /// <summary>
        /// Points each given capability that the subsystem's type implements at it. With overwrite
        /// false, a slot is filled only when absent or null: if the map holds IA to x and IB to
        /// null and s implements both, Map(s, false) sets only IB.
        /// </summary>
        private void Map(IControllerSubsystem subsystem, bool overwrite = true, params Type[] capabilities)
        {
            // With no capabilities given, only keys already present are considered, so a
            // capability never seen before is not created this way.
            if (capabilities == null || capabilities.Length == 0)
            {
                // This subsystem should be mapped to all previously
                // defined capabilities. 
                capabilities = ActiveSubsystems.Keys.ToArray();
            }

            Type type = subsystem.GetType();
            for (int i = 0; i < capabilities.Length; i++)
            {
                Type capability = capabilities[i];
                if (!capability.IsAssignableFrom(type))
                {
                    // Skip capability subsystems that do not match the capability
                    continue;
                }

                if (!ActiveSubsystems.TryGetValue(capability, out IControllerSubsystem activeSystem) || activeSystem == null || overwrite)
                {
                    ActiveSubsystems[capability] = subsystem;
                }
            }
        }

        /// <summary>
        /// Null is ignored, and the instance is stored even when none of the capabilities match its
        /// type.
        /// </summary>
        public void Add(IControllerSubsystem subsystem, bool overwrite = true, params Type[] capabilities)
        {
            if (subsystem == null)
                return;

            // Add this subsystem instance to the array of subsystems even if
            // it is already active to avoid storing multiple instances.
            AddSubsystemInstance(subsystem);

            Map(subsystem, overwrite, capabilities);
        }

        /// <summary>
        /// Clears each matching slot to null instead of deleting the key, so the capability stays
        /// listed for a later Add without capabilities.
        /// </summary>
        public void Remove(IControllerSubsystem subsystem, params Type[] capabilities)
        {
            if (capabilities == null || capabilities.Length == 0)
            {
                // This subsystem should be removed from all capabilities.
                capabilities = ActiveSubsystems.Keys.ToArray();
            }

            for (int i = 0; i < capabilities.Length; i++)
            {
                Type capability = capabilities[i];

                if (ActiveSubsystems.TryGetValue(capability, out IControllerSubsystem activeSystem) && activeSystem == subsystem)
                {
                    ActiveSubsystems[capability] = null;
                }
            }

            // An instance still serving another capability keeps its controller and stays in the
            // list.
            if (ActiveSubsystems.Values.Contains(subsystem))
                return;

            subsystem.Controller = null;
            _subsystems.Remove(subsystem);
        }

        /// <summary>
        /// Returns false both when the capability was never mapped and when its slot was cleared to
        /// null.
        /// </summary>
        public bool TryGetSubsystem(Type capability, out IControllerSubsystem subsystem)
        {
            if (ActiveSubsystems.TryGetValue(capability, out subsystem))
                return subsystem != null;

            return false;
        }

        /// <summary>
        /// Looks up the exact key typeof(TCapability), so a subsystem registered only under a base
        /// or derived capability type is not found.
        /// </summary>
        public bool TryGetSubsystem<TCapability>(out TCapability subsystem) where TCapability : IControllerSubsystem
        {
            bool found = ActiveSubsystems.TryGetValue(typeof(TCapability), out IControllerSubsystem controllerSubsystem);
            subsystem = controllerSubsystem is TCapability capability ? capability : default(TCapability);
            if (found)
            {
                return subsystem != null;
            }

            return false;
        }

        /// <summary>
        /// A null controller is ignored; otherwise it replaces the stored one and is pushed to
        /// every stored instance.
        /// </summary>
        internal void AssignController(Controller controller)
        {
            if (controller == null)
                return;

            Controller = controller;

            foreach (IControllerSubsystem subsystem in Subsystems)
            {
                subsystem.Controller = Controller;
            }
        }

        /// <summary>
        /// Disposes each stored subsystem that implements IDisposable, iterating a snapshot of the
        /// list; the list and map are left unchanged.
        /// </summary>
        public void Dispose()
        {
            foreach (IDisposable subsystem in _subsystems.OfType<IDisposable>().ToList())
            {
                subsystem?.Dispose();
            }
        }
    }
}
