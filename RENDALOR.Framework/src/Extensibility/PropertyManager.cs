/*
 * Maps ExtensionProperty keys to values for one IExtensible host. It keeps each key's Manager
 * back-reference and the host's injected class attributes in step with the entries. Setting
 * Extended registers a shared type-description provider for the host and builds a fresh
 * ExtendedTypeDescriptor. Properties can be addressed by alias, which is PascalCased and matched
 * case-insensitively against each signature's CondensedName. Inserts raise change notifications on
 * both the manager and the descriptor, and Dispose removes the provider, clears the entries and
 * detaches the host.
 */
using RENDALOR.Events;
using RENDALOR.Reflection;
using RENDALOR.Collections;
using RENDALOR.Helpers;
using JetBrains.Annotations;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Extensibility
{
	[DataContract]
	public sealed class PropertyManager : ObservableDictionary<ExtensionProperty, Object>, ICloneable<PropertyManager>, IDisposable
	{
		private IExtensible _extended;
		/// <summary>
		/// True only while Dispose is running; it is reset afterwards, so a later Dispose call runs
		/// again.
		/// </summary>
		private Boolean _isBeingDisposed;

		private PropertyManager() {}

		public PropertyManager(IExtensible extended) => Extended = extended;
		/// <summary>
		/// Each key is cloned and re-pointed at this manager, while values are added as they are,
		/// not cloned. A null clonee leaves an empty manager with no host and no Descriptor, even
		/// when host is given.
		/// </summary>
		public PropertyManager([NotNull]PropertyManager clonee, IExtensible host = null)
		{
			if (clonee == null)
				return;

			// Extended is set before any key is added so each Add injects class attributes into
			// the final host.
			this.Extended = host ?? clonee.Extended;

			// Clone more than just the key! (yes, this will confuse the key)
			foreach (KeyValuePair<ExtensionProperty, Object> kp in clonee)
			{
				// Manager is set explicitly because Add only fills it in when it is null.
				var key = kp.Key.Clone();
				key.Manager = this;
				this.Add(new KeyValuePair<ExtensionProperty, Object>(key, kp.Value));
			}
		}

		public IExtensible Extended
		{
			get { return this._extended; }
			set
			{
				// A null host skips provider registration but still builds a new descriptor from
				// null and re-points every existing key at this manager.
				this._extended = value;
				if (this._extended != null)
					TypeDescriptor.AddProvider(ExtendedTypeDescriptionProvider.Instance, this._extended);
				this.Descriptor = new ExtendedTypeDescriptor(this._extended);
				if (this.Dictionary.Count > 0)
					foreach (ExtensionProperty ep in this.Dictionary.Keys)
						ep.Manager = this;
			}
		}
		public ExtendedTypeDescriptor Descriptor { get; private set; }
		public Object this[String alias]
		{
			get
			{
				ExtensionProperty ep;
				TryGetKeyFromAlias(alias, out ep);
				// When no key matches the alias, ep is null and is passed to the lookup as is.
				return this.Dictionary[ep];
			}
			set
			{
				ExtensionProperty matchedKey;
				// An unknown alias creates a new property typed from value. A known one is
				// overwritten through Insert with throwIfPresent false, which also raises change
				// notifications.
				if (!this.TryGetKeyFromAlias(alias, out matchedKey))
				{
					this.Add(alias, value);
					return;
				}
				this.Insert(matchedKey, value, false);
			}
		}

		public override String ToString() => $"Property Manager[{this.Dictionary.Count}] extending {this.Extended}";

		public PropertyManager Clone() => new PropertyManager(this, this.Extended);
		public ExtensionProperty Add(String alias, Object value, Type type = null)
		{
			// The type defaults to the runtime type of value, so a null value with no type throws
			// NullReferenceException. The current entry count is passed on; with three entries
			// that is 3.
			return this.Add(ParameterSignature.CreateFromAlias(alias, type ?? value.GetType(), this.Dictionary.Count), value);
		}
		public ExtensionProperty Add(ParameterSignature signature, Object value)
		{
			var key = new ExtensionProperty(signature, this);
            this.Add(key, value);
            return key;
		}
		public override void Add(ExtensionProperty extensionProperty, Object value)
		{
            // Runs first, so if base.Add throws, no attributes are injected and Manager is
            // untouched.
            base.Add(extensionProperty, value);
			extensionProperty.Signature.InjectClassAttributes(this.Extended);
            if (extensionProperty.Manager == null)
			{
				extensionProperty.Manager = this;
            }
		}
		protected override void Insert(ExtensionProperty extensionProperty, Object value, Boolean throwIfPresent)
		{
			// Same bookkeeping as Add, followed by change notifications keyed by the property's
			// Name to the manager's listeners and to the descriptor when one exists.
			base.Insert(extensionProperty, value, throwIfPresent);
			extensionProperty.Signature.InjectClassAttributes(this.Extended);
			if (extensionProperty.Manager == null)
			{
				extensionProperty.Manager = this;
            }
			this.OnPropertyChanged(extensionProperty.Name);
            this.Descriptor?.OnPropertyChanged(extensionProperty.Name);
		}
		public ExtensionProperty Remove(ParameterSignature signature)
		{
			// Exact signature equality is tried first; only when nothing matches does it fall back
			// to the first key that IsSimilarTo accepts.
			var match = this.Keys.FirstOrDefault(k => Object.Equals(k.Signature, signature)) ??
						this.Keys.FirstOrDefault(k => signature.IsSimilarTo(k.Signature));
			if (match != null)
			{
				// The comparison between Keys will catch situations where the types in
				// signature have changed updated since inserting. For example, the
				// order of the concatentation-built list can flip Lists/Enumerables/etc.
				this.Remove(match);
            }
            return match;
		}
        public ExtensionProperty Remove(String alias)
		{
			// Returns the removed key, or null when no key matched the alias.
			String matchAlias = alias.ToPascalCase();
			if (this.TryGetKeyFromAlias(matchAlias, out var match))
			{
				this.Remove(match);
            }
            return match;
		}
		public override Boolean Remove(ExtensionProperty extensionProperty)
		{
			// These steps run even when the key isn't present, and the base result reports whether
			// anything was removed. Manager is cleared only when it points at this manager, so a
			// key linked to another manager keeps that link.
			extensionProperty.Signature.RemoveInjectedClassAttributes(this.Extended);
			if (extensionProperty.Manager == this)
			{
				extensionProperty.Manager = null;
            }
            return base.Remove(extensionProperty);
		}
		public Boolean TryGetKeyFromAlias(String alias, out ExtensionProperty match)
		{
			String safeAlias = alias.ToPascalCase();
			// When several condensed names differ only by case, the first matching key wins.
			match = this.Keys.FirstOrDefault(k => String.Equals(k.Signature.CondensedName, safeAlias, StringComparison.OrdinalIgnoreCase));
            return match != null;
		}
		public Boolean TryGetValue(String alias, out Object value)
		{
			if (this.TryGetKeyFromAlias(alias, out var key))
	            return this.TryGetValue(key, out value);
			value = null;
			return false;
		}
		/// <summary>
		/// Returns false with default(T) when the alias is unknown, the key has no value, or the
		/// stored value isn't a T. A stored null fails the is T test even for reference types.
		/// </summary>
		public Boolean TryGetValue<T>(String alias, out T value)
		{
			if (this.TryGetKeyFromAlias(alias, out ExtensionProperty key))
			{
				if (this.TryGetValue(key, out var tmp))
				{
					if (tmp is T)
					{
						value = (T)tmp;
						return true;
					}
				}
            }
			value = default(T);
			return false;
		}

        public void Dispose()
        {
            if (this._isBeingDisposed)
                return;  // Already disposing; protect against recursive disposal
            try
            {
                this._isBeingDisposed = true;
                TypeDescriptor.RemoveProvider(ExtendedTypeDescriptionProvider.Instance, this._extended);
                // Clear runs while Extended still refers to the host. Nulling Extended afterwards
                // builds a descriptor from null and, with no entries left, re-points no keys.
                this.Clear();
                this.Extended = null;
            }
			finally // Ensure that we always reset to false when we're done iff we began as false
			{
                this._isBeingDisposed = false;
            }
        }
	}
}
