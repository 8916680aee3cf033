/*
 * Holds the set of Binding objects owned by one host and manages adding, removing, cloning and
 * disposing them. The name-based and PropertyInfo overloads resolve property names to
 * PropertyDescriptors through TypeDescriptor, ignoring case, and throw MissingMemberException when
 * a name is not found. All of them end in the internal Add, which inserts into a HashSet. Removal
 * disposes a binding only if the set actually held it, and Clear and Dispose remove every binding
 * through that path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace RENDALOR.Bindings
{
    [DataContract]
    public sealed partial class BindingManager : ICloneable<BindingManager>, IDisposable
    {
        /// <summary>
        /// Makes a nested Dispose call during Clear return at once; the finally block resets it, so
        /// a later Dispose runs again.
        /// </summary>
        private bool _isBeingDisposed = false;

        [Browsable(false)]
        [DataMember]
        private HashSet<Binding> Bindings { get; set; } = new HashSet<Binding>();

        private BindingManager() { }

        public BindingManager(IBindable host) => Host = host;

        /// <summary>
        /// Copies the bindings of the clonee; those that ended at the clonee's host end at the
        /// given host instead.
        /// </summary>
        public BindingManager(BindingManager clonee, IBindable host) : this(host)
        {
            foreach (var binding in clonee.Bindings.ToList())
            {
                // ReferenceEquals swaps only the clonee's exact host instance; an object that
                // merely compares equal to it keeps its place in the copied binding.
                var source = ReferenceEquals(binding.Source, clonee.Host) ? host : binding.Source;
                var target = ReferenceEquals(binding.Target, clonee.Host) ? host : binding.Target;
                Add(new Binding(source, binding.SourceProperty, target, binding.TargetProperty, binding.Mode));
            }
        }

        [Browsable(false)]
        public IBindable Host { get; set; }

        public bool HasBindings => Bindings.Count > 0;

        public override string ToString()
        {
            return $"Binding Manager[{Bindings.Count}] binding to {Host}";
        }

        public BindingManager Clone()
        {
            return new BindingManager(this, Host);
        }

        internal bool Add(Binding binding)
        {
            return Bindings.Add(binding);
        }

        public void Add(INotifyPropertyChanged source, PropertyDescriptor sourceProperty, object target, PropertyDescriptor targetProperty, BindingMode mode = BindingMode.OneWay)
        {
            Add(new Binding(source, sourceProperty, target, targetProperty, mode));
        }

        public void Add(INotifyPropertyChanged source, PropertyInfo sourceProperty, object target, PropertyInfo targetProperty, BindingMode mode = BindingMode.OneWay)
        {
            Add(source, sourceProperty.Name, target, targetProperty.Name, mode);
        }

        public void Add(INotifyPropertyChanged source, string sourcePropertyName, object target, string targetPropertyName, BindingMode mode = BindingMode.OneWay)
        {
            var sourceType = source.GetType();
            // The lookup uses the source instance here, while Remove looks up on the type; the
            // true argument makes the name match ignore case.
            var sourceProperty = TypeDescriptor.GetProperties(source).Find(sourcePropertyName, true);
            if (sourceProperty == null)
                throw new MissingMemberException(sourceType.Name, sourcePropertyName);

            var targetType = target.GetType();
            var targetProperty = TypeDescriptor.GetProperties(target).Find(targetPropertyName, true);
            if (targetProperty == null)
                throw new MissingMemberException(targetType.Name, targetPropertyName);

            Add(source, sourceProperty, target, targetProperty, mode);
        }

        internal bool Remove(Binding binding)
        {
            var result = Bindings.Remove(binding);
            // Disposes only a binding this set actually held, so passing a foreign binding
            // disposes nothing and returns false.
            if(result)
            binding.Dispose();
            return result;
        }

        public void Remove(INotifyPropertyChanged source, string sourcePropertyName, object target, string targetPropertyName)
        {
            var sourceType = source.GetType();
            var sourceProperty = TypeDescriptor.GetProperties(sourceType).Find(sourcePropertyName, true);
            if (sourceProperty == null)
                throw new MissingMemberException(sourceType.Name, sourcePropertyName);

            var targetType = target.GetType();
            var targetProperty = TypeDescriptor.GetProperties(targetType).Find(targetPropertyName, true);
            if (targetProperty == null)
                throw new MissingMemberException(targetType.Name, targetPropertyName);

            // The match uses Equals on source, target and both descriptors but ignores Mode; only
            // the first match is removed.
            var binding = Bindings.FirstOrDefault(
                x => object.Equals(x.Source, source) &&
                object.Equals(x.Target, target) &&
                object.Equals(x.SourceProperty, sourceProperty) &&
                object.Equals(x.TargetProperty, targetProperty));

            if (binding != null)
                Remove(binding);
        }

        public void Clear()
        {
            // Iterates over a ToList snapshot because Remove changes the set, and changing a
            // HashSet while enumerating it throws InvalidOperationException.
            foreach (var binding in Bindings.ToList())
                Remove(binding);
        }

        public void Dispose()
        {
            // Returns at once for a call made while a Clear triggered by Dispose is still running.
            if (_isBeingDisposed) return;
            try
            {
                _isBeingDisposed = true;
                Clear();
            }
            finally
            {
                _isBeingDisposed = false;

            }
        }
    }
}
