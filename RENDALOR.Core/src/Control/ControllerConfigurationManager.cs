/*
 * Keeps a registry of controller capability types and implementation types, then answers which
 * implementations and versions fit a given controller type. Callers register capabilities and
 * implementations first, then call Initialize, which attaches each implementation to every
 * registered capability type it is assignable to. The version queries only see implementations
 * attached by Initialize, while TryGetImplementation reads the flat set directly.
 */
using RENDALOR.Control.Subsystems;
using RENDALOR.Reflection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Control
{
    public class ControllerConfigurationManager
    {
        /// <summary>
        /// Keyed by capability type; registering the same type again replaces the earlier entry
        /// together with any implementations attached to it.
        /// </summary>
        private Dictionary<Type, ControllerCapability> Capabilities { get; } = new Dictionary<Type, ControllerCapability>();
        private HashSet<ControllerCapabilityImplementation> UnorderedImplementations { get; } = new HashSet<ControllerCapabilityImplementation>();

        public void RegisterCapability(Type type, ControllerCapabilityAttribute attribute)
        {
            var capability = new ControllerCapability(type, attribute);
            Capabilities[type] = capability;
        }

        public void RegisterImplementation(Type type, ControllerCapabilityImplementationAttribute attribute)
        {
            UnorderedImplementations.Add(new ControllerCapabilityImplementation(type, attribute));
        }

        /// <summary>
        /// Checks every capability against every implementation, so one implementation can be
        /// attached under several capabilities, for example if it implements two registered
        /// interfaces. Implementations registered after this call stay unattached unless Initialize
        /// runs again.
        /// </summary>
        public void Initialize()
        {
            foreach (var root in Capabilities)
            {
                foreach (var impl in UnorderedImplementations)
                {
                    if (root.Key.IsAssignableFrom(impl.Type))
                    {
                        root.Value.Implementations.Add(impl);
                    }
                }
            }
        }

        internal List<Type> GetAllCapabilities()
        {
            return Capabilities.Keys.ToList();
        }

        public bool TryGetImplementation(Type implementationType, out ControllerCapabilityImplementation implementation)
        {
            // Matches the exact type only, so a subclass of a registered implementation type is
            // not found.
            implementation = UnorderedImplementations.FirstOrDefault(i => i.Type == implementationType);
            return implementation != null;
        }

        public bool TryGetCapability(Type capabilityType, out ControllerCapability capability)
        {
            return Capabilities.TryGetValue(capabilityType, out capability);
        }

        #region Version Compatibility

        #region Interface

        /// <summary>
        /// Retrieves all versions that come from established port versions.
        /// </summary>
        /// <param name="controllerType">controller type</param>
        /// <param name="versions"></param>
        /// <returns></returns>
        public bool TryGetSystemVersions(Type controllerType, out Catalogs.Version[] versions)
        {
            var versionSet = new HashSet<Catalogs.Version>();
            foreach (var cap in Capabilities)
            {
                // Keeps implementations whose declared controller type is the given type or one of
                // its bases, so an implementation declared for a base controller also counts for
                // derived controllers.
                var impls = cap.Value.Implementations.Where(implementation => implementation.Attribute.ControllerType.IsAssignableFrom(controllerType));

                foreach (var implementation in impls)
                {
                    var range = implementation.Attribute.VersionRange;
                    // Only range bounds are collected, not the versions between them; ranges 1.0
                    // to 2.0 and 1.5 with no maximum give 1.0, 1.5 and 2.0.
                    if (range.MinVersion != null)
                        versionSet.Add(range.MinVersion);
                    if (range.MaxVersion != null)
                        versionSet.Add(range.MaxVersion);
                }
            }

            if (versionSet.Count > 0)
            {
                versions = versionSet.OrderBy(v => v).ToArray();
                return true;
            }

            // With no bounds found, versions is null rather than an empty array.
            versions = null;
            return false;
        }

        /// <summary>
        /// Retrieves all subsystems that have implementations compatible with the controller type and version.
        /// </summary>
        /// <param name="controllerType">controller type</param>
        /// <param name="version">version</param>
        /// <returns></returns>
        public List<ControllerCapability> GetCompatibleSubsystems(Type controllerType, Catalogs.Version version)
        {
            var caps = new List<ControllerCapability>();

            foreach (var kvp in Capabilities)
            {
                var cap = kvp.Value;
                var impls = cap.GetCompatibleImplementations(controllerType, version);
                if (impls == null || impls.Count <= 0) continue;

                // A fresh capability holding only the compatible implementations is returned, so
                // the registered capability's list is left unchanged; capabilities with no
                // compatible implementation are skipped.
                var compatibleCapability = new ControllerCapability(kvp.Value.Type, kvp.Value.Attribute);
                foreach (var impl in impls)
                    compatibleCapability.Implementations.Add(impl);
                caps.Add(compatibleCapability);
            }

            return caps;
        }

        #endregion
        #endregion
    }
}
