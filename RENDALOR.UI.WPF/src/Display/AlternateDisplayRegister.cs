using System;
using System.Collections.Concurrent;
using RENDALOR.Helpers;
using RENDALOR.UI.Display;

namespace RENDALOR.UI.WPF.Display
{
    /// <summary>
    /// Maps displayed types to the types of their alternate displays; a type without its own display takes the one
    /// registered for its closest base type or interface.
    /// </summary>
    public class AlternateDisplayRegister : IAlternateDisplayRegister
    {
        private readonly ConcurrentDictionary<Type, Type> _displays = new ConcurrentDictionary<Type, Type>();

        public void Add(Type displayType, Type[] displayedTypes)
        {
            foreach (var displayedType in displayedTypes)
                _displays[displayedType] = displayType;
        }

        public bool TryGetDisplayType(Type type, out Type displayType)
        {
            displayType = type == null ? null : _displays.LookForType(type, true, true);
            return displayType != null;
        }
    }
}
