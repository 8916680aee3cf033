using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;

namespace RENDALOR.Extensibility {
    /// <summary>Provides methods and references to access property information from the inheriting class.</summary>
    public class PropertyInfoDescriptor : PropertyDescriptor {
        // The underlying property to reference.
        private readonly PropertyInfo propertyInfo;

        /// <summary>Initializes a new instance of the <see cref="PropertyInfoDescriptor"/> class.</summary>
        /// <param name="propertyInfo">The property to reference.</param>
        public PropertyInfoDescriptor(PropertyInfo propertyInfo) : base(propertyInfo.Name, Array.ConvertAll(propertyInfo.GetCustomAttributes(true), o => (Attribute)o)) =>
            this.propertyInfo = propertyInfo;

        public override Type ComponentType => propertyInfo.DeclaringType;
        /// <summary>
        /// Properties without a setter show as read-only in a property grid.
        /// </summary>
        public override bool IsReadOnly => !propertyInfo.CanWrite;
        public override Type PropertyType => propertyInfo.PropertyType;
        /// <summary>
        /// Returning false means the value never counts as changed from its default, so grids don't
        /// show it bold and designer serializers skip it.
        /// </summary>
        public override bool ShouldSerializeValue(object component) => false;

        /// <summary>
        /// The index arguments are null, so only non-indexed properties can be read or written.
        /// </summary>
        public override object GetValue(object component) => propertyInfo.GetValue(component, null);

        public override void SetValue(object component, object value) => propertyInfo.SetValue(component, value, null);

        /// <summary>
        /// Reset isn't offered, and ResetValue below does nothing to match.
        /// </summary>
        public override bool CanResetValue(object component) => false;

        public override void ResetValue(object component) { }
    }
}
