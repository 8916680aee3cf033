using Grasshopper;
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Linq;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs
{
    /// <summary>
    /// Base class for a grasshopper-based object builder input component
    /// </summary>
    public abstract class ObjectBuilderInputBase : ChangeNotifyingObjectBase, IObjectBuilderElement
    {
        #region Fields

        /// <summary>
        /// Base for object builder inputs: each setter raises a change notification only when the
        /// stored value actually differs, so listeners never see no-op updates.
        /// </summary>
        private IGH_ObjectBuilder _builder;
        private Type _type;
        private string _alias;
        private string _description;
        private int _order;
        private string _category;
        private int? _categoryOrder;
        private RENDALOR.Extensibility.ExtensionProperty _extensionProperty;
        private RectangleF _boundary;

        #endregion

        /// <summary>
        /// Gets the data of this component.
        /// </summary>
        public abstract object GetValue();

        /// <summary>
        /// Sets the data of this component.
        /// </summary>
        public abstract void SetValue(object value);

        /// <summary>
        /// Called when live-editing of the input is enabled
        /// </summary>
        public abstract void OnLiveEditEnabled();

        /// <summary>
        /// Called when live-editing of the input is disabled
        /// </summary>
        public abstract void OnLiveEditDisabled();

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectBuilderInputBase"/> class.
        /// </summary>
        protected ObjectBuilderInputBase(IGH_ObjectBuilder builder, Type type, string alias, string description = null, int order = -1, string category = null, int? categoryOrder = null)
        {
            // Fields are assigned directly here, so constructing an input raises no change
            // notifications.
            _builder = builder;
            _type = type;
            _alias = alias;
            _description = description;
            // An order of -1 is the default when the caller gives none.
            _order = order;
            _category = category;
            _categoryOrder = categoryOrder;
        }

        /// <summary>
        /// Gets or sets the object builder this input comes from.
        /// </summary>
        /// <value>The object builder.</value>
        public IGH_ObjectBuilder Builder
        {
            get { return _builder; }
            set
            {
                // Equals here is object.Equals, which handles a null builder on either side before
                // comparing.
                if (!Equals(_builder, value))
                {
                    _builder = value;
                    OnPropertyChanged("Builder");
                }
            }
        }

        /// <summary>
        /// Gets the type of input.
        /// </summary>
        /// <value>The type.</value>
        public Type Type
        {
            get { return _type; }
            set
            {
                // Type equality on System.Type is reference-based per runtime type, so reassigning
                // the same type raises nothing.
                if (_type != value)
                {
                    _type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Gets or sets the alias. This should be short (no more than 20 characters) and should describe the input
        /// </summary>
        /// <value>The alias.</value>
        public string Alias
        {
            get { return _alias; }
            set
            {
                // Ordinal comparison means a change in letter case alone counts as a change and is
                // announced.
                if (!string.Equals(_alias, value, StringComparison.Ordinal))
                {
                    _alias = value;
                    OnPropertyChanged("Alias");
                }
            }
        }

        /// <summary>
        /// Gets or sets the description. This should use humanistic language and describe the input's functionality
        /// and/or requirements.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (!string.Equals(_description, value, StringComparison.Ordinal))
                {
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets the order, which is an arbitrary value that allows ordering of aliases when the aliases are placed in
        /// a clean, static editor. Most editors do not mak this type of arrangement, so it is not required.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set
            {
                if (_order != value)
                {
                    _order = value;
                    OnPropertyChanged("Order");
                }
            }
        }

        /// <summary>
        /// Gets the category of the input. Categories can be used to organize sets of input aliases. For example,
        /// "Outer core geometry" or "Optional Metadata". Most editors don't make this type of arrangement, so it is
        /// not required.
        /// </summary>
        public string Category
        {
            get { return _category; }
            set
            {
                if (!string.Equals(_category, value, StringComparison.Ordinal))
                {
                    _category = value;
                    OnPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Nullable so that an unset category order stays distinct from zero; object.Equals treats
        /// two nulls as equal and raises nothing.
        /// </summary>
        public int? CategoryOrder
        {
            get { return _categoryOrder; }
            set
            {
                if (!Equals(_categoryOrder, value))
                {
                    _categoryOrder = value;
                    OnPropertyChanged("CategoryOrder");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value
        {
            get { return GetValue(); }
            set
            {
                // The comparison reads the current value through GetValue, so a subclass whose
                // SetValue ignores the value still raises "Value" whenever the incoming value
                // differs from what GetValue returns.
                if (!Equals(Value, value))
                {
                    SetValue(value);
                    // The notification is raised after SetValue, so listeners reading Value see
                    // whatever SetValue left in place.
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// This is the extension property created by this input.
        /// </summary>
        public RENDALOR.Extensibility.ExtensionProperty ExtensionProperty
        {
            get { return _extensionProperty; }
            protected set
            {
                if (!Equals(_extensionProperty, value))
                {
                    _extensionProperty = value;
                    OnPropertyChanged("ExtensionProperty");
                }
            }
        }

        /// <summary>
        /// On-screen area of the input; RectangleF compares by value, so only a moved or resized
        /// area raises "Boundary".
        /// </summary>
        public RectangleF Boundary
        {
            get { return _boundary; }
            protected set
            {
                if (_boundary != value)
                {
                    _boundary = value;
                    OnPropertyChanged("Boundary");
                }
            }
        }

        /// <summary>
        /// Building the property also stores it in ExtensionProperty, so the last property created
        /// stays reachable and listeners hear of it; each call makes a new instance.
        /// </summary>
        public virtual RENDALOR.Extensibility.ExtensionProperty AsExtensionProperty()
        {
            // Argument order must match the ExtensionProperty constructor: type, alias,
            // description, order, category, category order.
            return ExtensionProperty = new RENDALOR.Extensibility.ExtensionProperty(
                Type,
                Alias,
                Description,
                Order,
                Category,
                CategoryOrder);
        }



        /// <summary>
        /// Does nothing by default; subclasses that reference Rhino objects override it to add them
        /// to the table.
        /// </summary>
        public virtual void RegisterReferencedRhinoObjects(GH_GuidTable table, IGH_ObjectBuilder builder)
        { }


        /// <summary>
        /// Expires any component that this builder references.
        /// </summary>
        /// <param name="recompute"><c>true</c> if the solution should be recalculated.</param>
        public virtual void Expire(bool recompute)
        {
        }
    }
}
