using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENDALOR.Helpers
{
    public static class ReflectionHelpers
    {
        /// <summary>
        /// The concrete, non-generic classes of the loaded assemblies that derive from or implement
        /// the given type, an open generic type included; the type itself is not among them.
        /// </summary>
        public static IEnumerable<Type> GetConstructableImplementingTypes(Type type)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                foreach (var candidate in types)
                {
                    if (candidate == type || !candidate.IsClass || candidate.IsAbstract || candidate.ContainsGenericParameters) continue;
                    if (IsImplementing(candidate, type)) yield return candidate;
                }
            }
        }

        private static bool IsImplementing(Type candidate, Type type)
        {
            if (!type.IsGenericTypeDefinition) return type.IsAssignableFrom(candidate);
            if (type.IsInterface) return candidate.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == type);
            for (var current = candidate; current != null; current = current.BaseType)
            {
                if (current.IsGenericType && current.GetGenericTypeDefinition() == type) return true;
            }
            return false;
        }
    }
}
