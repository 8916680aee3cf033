// Stand-in for WPF's dependency property system: values stored per object, defaults from metadata, change callbacks.
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate object CoerceValueCallback(DependencyObject d, object baseValue);
    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata() { }
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) : this(defaultValue) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback) : this(defaultValue, propertyChangedCallback) { CoerceValueCallback = coerceValueCallback; }
        public object DefaultValue { get; set; }
        public PropertyChangedCallback PropertyChangedCallback { get; set; }
        public CoerceValueCallback CoerceValueCallback { get; set; }
    }

    public sealed class DependencyProperty
    {
        private readonly Dictionary<Type, PropertyMetadata> _overrides = new Dictionary<Type, PropertyMetadata>();

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool readOnly)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            DefaultMetadata = metadata ?? new PropertyMetadata(propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null);
            if (DefaultMetadata.DefaultValue == null && propertyType.IsValueType) DefaultMetadata.DefaultValue = Activator.CreateInstance(propertyType);
            ReadOnly = readOnly;
        }

        public static readonly object UnsetValue = new object();
        public string Name { get; }
        public Type PropertyType { get; }
        public Type OwnerType { get; }
        public PropertyMetadata DefaultMetadata { get; }
        public bool ReadOnly { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType) => Register(name, propertyType, ownerType, null);
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) => new DependencyProperty(name, propertyType, ownerType, typeMetadata, false);
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata, ValidateValueCallback validateValueCallback) => Register(name, propertyType, ownerType, typeMetadata);
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType) => Register(name, propertyType, ownerType, null);
        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) => Register(name, propertyType, ownerType, defaultMetadata);
        public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) => new DependencyPropertyKey(new DependencyProperty(name, propertyType, ownerType, typeMetadata, true));
        public static DependencyPropertyKey RegisterAttachedReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) => RegisterReadOnly(name, propertyType, ownerType, defaultMetadata);

        public DependencyProperty AddOwner(Type ownerType) => this;
        public DependencyProperty AddOwner(Type ownerType, PropertyMetadata typeMetadata) { OverrideMetadata(ownerType, typeMetadata); return this; }
        public void OverrideMetadata(Type forType, PropertyMetadata typeMetadata) { if (typeMetadata != null) _overrides[forType] = typeMetadata; }

        public PropertyMetadata GetMetadata(Type forType)
        {
            for (var t = forType; t != null; t = t.BaseType)
                if (_overrides.TryGetValue(t, out var metadata)) return metadata;
            return DefaultMetadata;
        }

        public override string ToString() => Name;
    }

    public delegate bool ValidateValueCallback(object value);

    public sealed class DependencyPropertyKey
    {
        internal DependencyPropertyKey(DependencyProperty property) { DependencyProperty = property; }
        public DependencyProperty DependencyProperty { get; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class DependencyObject : DispatcherObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            lock (_values)
                if (_values.TryGetValue(dp, out var value)) return value;
            return dp.GetMetadata(GetType()).DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var metadata = dp.GetMetadata(GetType());
            if (metadata.CoerceValueCallback != null) value = metadata.CoerceValueCallback(this, value);
            var old = GetValue(dp);
            lock (_values) _values[dp] = value;
            if (!Equals(old, value)) Changed(dp, metadata, old, value);
        }

        public void SetValue(DependencyPropertyKey key, object value) => SetValue(key.DependencyProperty, value);

        public void ClearValue(DependencyProperty dp)
        {
            var old = GetValue(dp);
            lock (_values) _values.Remove(dp);
            var value = GetValue(dp);
            if (!Equals(old, value)) Changed(dp, dp.GetMetadata(GetType()), old, value);
        }

        public void ClearValue(DependencyPropertyKey key) => ClearValue(key.DependencyProperty);

        public void SetCurrentValue(DependencyProperty dp, object value) => SetValue(dp, value);

        public void CoerceValue(DependencyProperty dp) { }

        public void InvalidateProperty(DependencyProperty dp) { }

        public object ReadLocalValue(DependencyProperty dp)
        {
            lock (_values)
                return _values.TryGetValue(dp, out var value) ? value : DependencyProperty.UnsetValue;
        }

        private void Changed(DependencyProperty dp, PropertyMetadata metadata, object old, object value)
        {
            var args = new DependencyPropertyChangedEventArgs(dp, old, value);
            OnPropertyChanged(args);
            metadata.PropertyChangedCallback?.Invoke(this, args);
        }

        protected virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e) { }
    }

    public abstract class Freezable : DependencyObject
    {
        public bool IsFrozen { get; private set; }
        public bool CanFreeze => true;
        public void Freeze() { IsFrozen = true; }
        public Freezable Clone() => CreateInstanceCore();
        protected virtual Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }
}
