/*
 * Provides a base for extensible objects that own a lazily created binding manager and carry it
 * through cloning, data-contract deserialization and disposal. The manager's Host is kept pointing
 * at the owning object: the clone constructor builds a manager tied to the copy, and both the
 * setter and the OnDeserialized hook re-set Host. Dispose forwards to a virtual overload that
 * disposes the manager if one was created.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using RENDALOR.Extensibility;

namespace RENDALOR.Bindings
{
    [DataContract]
    public abstract class Bindable : Extensible, IDisposable, IBindable
    {
        /// <summary>
        /// Set only while Dispose(true) runs, so a nested Dispose call from inside it returns at
        /// once; it is cleared afterward, so a later call disposes again.
        /// </summary>
        protected bool IsBeingDisposed;

        [DataMember(Order = 1)]
        private BindingManager _bindings;

        protected Bindable() { }

        protected Bindable(string alias)
            : base(alias)
        { }

        protected Bindable(Identifier identifier)
            : base(identifier)
        { }

        protected Bindable(Bindable clonee, bool retainGuid = false)
            : base(clonee, retainGuid)
        {
            // If the source never created bindings, the clone's field stays null and is created
            // lazily on first access.
            if (clonee?._bindings != null)
            {
                _bindings = new BindingManager(clonee._bindings, this);
            }
        }

        #region IBindable Implementation

        [Browsable(false)]
        public BindingManager Bindings
        {
            // Reading never yields null: after a null is assigned, the next read creates a fresh
            // manager.
            get { return _bindings ?? (_bindings = new BindingManager(this)); }
            set
            {
                if (!Equals(_bindings, value))
                {
                    // Assign New Value
                    _bindings = value;

                    // Raise Event
                    OnPropertyChanged();

                    // If New Value is Assigned
                    if (_bindings != null)
                    {
                        // Set Host
                        _bindings.Host = this;
                    }
                }
            }
        }

        #endregion

        #region MISCELLANEOUS MEMBERS

        /// <summary>
        /// The data-contract serializer restores _bindings without running constructors, so Host is
        /// re-pointed here.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // If Bindings Exist
            if(_bindings != null)
            {
                // Rehydrate Host
                _bindings.Host = this;
            }
        }

        #endregion

        public void Dispose()
        {
            // If Currently Being Disposed
            if (IsBeingDisposed)
            {
                // Return
                return;
            }

            // Do the Following...
            try
            {
                // Set Flag
                IsBeingDisposed = true;

                // Dispose
                Dispose(true);
            }
            // Finally...
            finally
            {
                // Clear Flag
                IsBeingDisposed = false;
            }
        }

        /// <summary>
        /// Uses the field rather than the property so disposal never creates a manager only to
        /// dispose it.
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            // If Disposing Managed Resources
            if (disposeManagedResources)
            {
                // If the Binding Manager has Been Created
                _bindings?.Dispose();
            }
        }
    }
}
