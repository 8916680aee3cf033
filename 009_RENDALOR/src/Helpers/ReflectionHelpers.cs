using System;
using System.Collections.Generic;
using System.ComponentModel;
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

        /// <summary>
        /// Sets a field of the attribute that the type descriptor holds for the named property of
        /// the instance, such as the flag behind BrowsableAttribute.Browsable. The field is found by
        /// name ignoring case, so a property name finds its backing field. When silent, a missing
        /// property, attribute or field changes nothing instead of throwing.
        /// </summary>
        public static void SetPropertyAttributeField<TAttribute>(object instance, string propertyName, string fieldName, object value, bool silent = true) where TAttribute : Attribute
        {
            try
            {
                var attribute = TypeDescriptor.GetProperties(instance)[propertyName].Attributes[typeof(TAttribute)];
                var field = typeof(TAttribute).GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
                field.SetValue(attribute, value);
            }
            catch (Exception) when (silent)
            {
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
