/*
 * Maps display types to the types they show, and looks up the display type for a given type.
 */
using System;

namespace RENDALOR.UI.Display
{
    public interface IAlternateDisplayRegister
    {
        void Add(Type displayType, Type[] displayedTypes);
        bool TryGetDisplayType(Type type, out Type displayType);
    }
}
