/*
 * A contract for objects that raise their own property changes, where CallerMemberName fills in
 * the name, and keep extension properties in a PropertyManager.
 */
using RENDALOR.Reflection.Attributes;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RENDALOR.Extensibility
{
    public interface IExtensible : IIdentifiable, INotifyPropertyChanged
    {
        void OnPropertyChanged([CallerMemberName] string propertyName = null);

        bool IsExtended { get; }

        PropertyManager ExtensionProperties { get; }
    }
}
