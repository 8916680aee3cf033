using RENDALOR.Reflection;
using System;
using System.ComponentModel;
using System.Linq;

namespace RENDALOR.Extensibility
{
    /// <summary>
    /// A property added to an extensible object at run time. Its value lives in the object's
    /// <see cref="PropertyManager"/>; as a property descriptor it shows in property grids beside
    /// the compiled properties.
    /// </summary>
    public class ExtensionProperty : PropertyDescriptor, ICloneable<ExtensionProperty>, IEquatable<ExtensionProperty>
    {
        /// <summary>
        /// The characters a property name may hold.
        /// </summary>
        public const string SupportedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_";

        public ExtensionProperty(ParameterSignature signature, PropertyManager manager = null)
            : this(signature, manager, signature.GetCustomAttributes(true).OfType<Attribute>().ToArray())
        {
        }

        public ExtensionProperty(Type type, string alias, string description, int order, string category, int? categoryOrder)
            : this(Describe(ParameterSignature.CreateFromAlias(alias, type, order), description), null, category)
        {
        }

        private ExtensionProperty(ParameterSignature signature, PropertyManager manager, string category)
            : this(signature, manager, ParameterSignature.InjectCategoryAttribute(signature.Attributes, category).ToArray())
        {
        }

        private ExtensionProperty(ParameterSignature signature, PropertyManager manager, Attribute[] attributes)
            : base(signature.CondensedName, attributes)
        {
            Signature = signature;
            Manager = manager;
        }

        private static ParameterSignature Describe(ParameterSignature signature, string description)
        {
            signature.Merge(new Reflection.Attributes.SignatureAttribute(description: description), false);
            return signature;
        }

        public event EventHandler ValueChanged;

        public ParameterSignature Signature { get; }

        public PropertyManager Manager { get; set; }

        public override Type ComponentType => Manager?.Extended?.GetType() ?? typeof(IExtensible);

        public override bool IsReadOnly => Signature.IsReadOnly;

        public override Type PropertyType => Signature.Type;

        public override string Description => Signature.Description;

        public override string DisplayName => Signature.Name;

        /// <summary>
        /// The manager of the given extensible object, else the one holding this property.
        /// </summary>
        private PropertyManager ManagerOf(object component) => (component as IExtensible)?.ExtensionProperties ?? Manager;

        public override object GetValue(object component)
        {
            var manager = ManagerOf(component);
            return manager != null && manager.TryGetValue(this, out var value) ? value : null;
        }

        public override void SetValue(object component, object value)
        {
            var manager = ManagerOf(component);
            if (manager == null) return;
            manager[this] = value;
            OnValueChanged(component, EventArgs.Empty);
        }

        protected override void OnValueChanged(object component, EventArgs e)
        {
            base.OnValueChanged(component, e);
            ValueChanged?.Invoke(this, e);
        }

        public override bool CanResetValue(object component) => false;

        public override void ResetValue(object component) { }

        public override bool ShouldSerializeValue(object component) => false;

        public ExtensionProperty Clone() => new ExtensionProperty(Signature, Manager, AttributeArray);

        /// <summary>
        /// Properties are the same when their names are, without regard to case.
        /// </summary>
        public bool Equals(ExtensionProperty other) => other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => Equals(obj as ExtensionProperty);

        public override int GetHashCode() => Name?.ToLowerInvariant().GetHashCode() ?? 0;

        public override string ToString() => Name;
    }
}
