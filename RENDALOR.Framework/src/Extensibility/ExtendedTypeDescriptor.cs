using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace RENDALOR.Extensibility
{
    /// <summary>
    /// Describes an extensible object to property grids: its compiled properties followed by its
    /// extension properties, and its class attributes with those the extensions add.
    /// </summary>
    public class ExtendedTypeDescriptor : CustomTypeDescriptor, INotifyPropertyChanged
    {
        private readonly List<Attribute> _addedAttributes = new List<Attribute>();

        public ExtendedTypeDescriptor(IExtensible extended) => Extended = extended;

        public IExtensible Extended { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void AddAttribute(Attribute attribute)
        {
            if (!_addedAttributes.Contains(attribute)) _addedAttributes.Add(attribute);
        }

        public void RemoveAttribute(Attribute attribute) => _addedAttributes.Remove(attribute);

        public override AttributeCollection GetAttributes()
        {
            var attributes = Extended?.GetType().GetCustomAttributes(true).OfType<Attribute>() ?? Enumerable.Empty<Attribute>();
            return new AttributeCollection(attributes.Concat(_addedAttributes).ToArray());
        }

        public override string GetClassName() => Extended?.GetType().FullName;

        public override object GetPropertyOwner(PropertyDescriptor pd) => Extended;

        public override PropertyDescriptorCollection GetProperties() => GetProperties(null);

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            var properties = new List<PropertyDescriptor>();
            if (Extended != null)
            {
                foreach (var info in Extended.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    if (info.GetIndexParameters().Length == 0) properties.Add(new PropertyInfoDescriptor(info));
                if (Extended.IsExtended)
                    properties.AddRange(Extended.ExtensionProperties.Keys);
            }
            return new PropertyDescriptorCollection(properties.ToArray());
        }
    }

    /// <summary>
    /// Hands out the <see cref="ExtendedTypeDescriptor"/> of an extensible object registered with it.
    /// </summary>
    public class ExtendedTypeDescriptionProvider : TypeDescriptionProvider
    {
        public static ExtendedTypeDescriptionProvider Instance { get; } = new ExtendedTypeDescriptionProvider();

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            return (instance as IExtensible)?.ExtensionProperties?.Descriptor ?? base.GetTypeDescriptor(objectType, instance);
        }
    }
}
