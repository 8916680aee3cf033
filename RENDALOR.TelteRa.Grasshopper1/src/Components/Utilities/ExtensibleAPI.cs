/*
 * Reads and writes extension properties on an IExtensible object. SetProperty stores a value under
 * an alias and hands back the same object, so it can be chained; GetProperties reports whether the
 * object is extended and lists its aliases and values.
 */
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using RENDALOR.Reflection.Attributes;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Utilities
{
    public static class ExtensibleAPI
    {
        private const string ExtensibleObjectSuite = "{AC9BF23C-7AD1-4B29-A48B-46CC78BAD52F}";
        /// <summary>
        /// Sets the value of an extension property.
        /// </summary>
        public static void SetProperty(IExtensible extensibleObject, string propertyAlias, [Default(null)]object propertyValue, out IExtensible updatedObject)
        {
            // A null or empty alias is rejected before anything is written.
            if (string.IsNullOrEmpty(propertyAlias))
            {
                throw new System.ArgumentNullException("propertyAlias");
            }

            extensibleObject.ExtensionProperties[propertyAlias] = propertyValue;

            // The output is the input reference itself, so later readers see the changed property
            // set.
            updatedObject = extensibleObject;
        }


        public static void GetProperties(IExtensible extensibleObject, out bool isExtended, out List<string> propertyAlias, out List<object> propertyValue)
        {
            // Every step is null-conditional, so a null object gives false and null lists rather
            // than empty ones.
            isExtended = extensibleObject?.IsExtended ?? false;
            // Keys are mapped to their Name, and the two lists come from separate enumerations of
            // Keys and Values.
            propertyAlias = extensibleObject?.ExtensionProperties?.Keys?.Select(k => k.Name)?.ToList();
            propertyValue = extensibleObject?.ExtensionProperties?.Values?.ToList();
        }
    }
}
