using System.Globalization;
using System.Linq;
using RENDALOR.Units;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.ViewModels.Editors.Units;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    using RENDALOR.Units;

    /// <summary>
    /// Base for a property editor that splits a vector value into one VM_VectorComponent per alias,
    /// each kept in system units and shown in the selected unit.
    /// </summary>
    public abstract class VM_VectorBase : VM_VariableUnitPropertyEditorBase, IVM_VectorBase
    {
        #region Fields

        #endregion
              
        #region Properties

        /// <summary>
        /// Gets the vector dimension.
        /// </summary>
        public int Dimension
        {
            // Length follows Aliases, so Aliases and IsAbsolute must have one entry per component;
            // SetComponents indexes both by the position in GetValues.
            get { return Aliases.Length; }
        }

        /// <summary>
        /// Gets the component aliases.
        /// </summary>
        public abstract string[] Aliases { get; protected set; }

        /// <summary>
        /// Gets whether a component is an absolute value (not converted).
        /// </summary>
        public abstract bool[] IsAbsolute { get; }

        /// <summary>
        /// Gets the separator used in multi-component string editors.
        /// </summary>
        public char Separator { get; } = ',';

        private ObservableCollection<VM_VectorComponent> _components = new ObservableCollection<VM_VectorComponent>();

        /// <summary>
        /// Gets the vector components.
        /// </summary>
        public ObservableCollection<VM_VectorComponent> Components
        {
            get { return _components; }
            set
            {
                if (!Equals(_components, value))
                {
                    _components = value;
                    OnPropertyChanged();
                }
            }
        }

        #endregion

        #region Methods

        protected VM_VectorBase() { }

        public override void OnPropertySet()
        {
            base.OnPropertySet();
            InitializeValue();
        }

        protected override void Refresh()
        {
            SetComponents();
            base.Refresh();
        }

        /// <summary>
        /// Initializes the value state.
        /// </summary>
        public void InitializeValue()
        {
            SetComponents();
            SetDefault();
        }

        /// <summary>
        /// Initializes with the current values.
        /// </summary>
        public override void SetDefault()
        {
            // The default is stored as the formatted string from GetValue, which Reset later feeds
            // back through Parse.
            DefaultValue = GetValue();
            IsDefault = true;
        }

        #region Get

        /// <summary>
        /// Gets the formatted component values.
        /// </summary>
        /// <returns></returns>
        public override string GetValue()
        {
            // Before SetComponents has filled every component this yields an empty string rather
            // than a partial list. Numbers are written invariantly, as Parse reads them, so a
            // decimal comma never adds a separator.
            if (Components.Count >= Dimension)
                return string.Join(Separator.ToString(), 
                       Components.Select(c => (c.Value / UnitSelector.ConversionRatio).ToString(CultureInfo.InvariantCulture) + UnitSelector.SelectedUnit.Key));
            return string.Empty;
        }

        #endregion

        #region Set

        /// <summary>
        /// Sets the property value.
        /// </summary>
        /// <param name="value"></param>
        public override void SetValue(object value)
        {
            // A double array means the caller is rebuilding from components, so it is turned into
            // the represented object first; any other value is taken as the object itself.
            var v = value as double[];
            if (v == null)
            {
                base.SetValue(value);
                // Components are rebuilt only when the object comes from outside, because a
                // component array already matches the current components.
                SetComponents();
            }
            else
            {
                base.SetValue(CreateFromValues(v));
            }
        }

        /// <summary>
        /// Rebuilds the represented object from the components.
        /// </summary>
        public void RebuildFromComponents()
        {
            // Values are passed in system units, so CreateFromValues never sees the displayed
            // unit.
            SetValue(Components.Select(c => c.Value).ToArray());
        }

        public void SetComponents()
        {
            Components.Clear();
            var values = GetValues();
            // A null from GetValues leaves the collection empty, which makes GetValue return an
            // empty string.
            if (values == null) return;
            for (int i = 0; i < values.Length; i++)
            {
                Components.Add(new VM_VectorComponent(this, 
                    Aliases[i], values[i], IsAbsolute[i]));
            }
        }

        public override object Parse(string input)
        {
            if (string.IsNullOrEmpty(input)) return null;
            var values = input.Split(Separator);
            // Input with the wrong number of separated parts is rejected without changing
            // anything.
            if (values.Length != Dimension) return null;
            double [] pv = new double[Dimension];
            for (int i = 0; i < Dimension; i++)
            {
                var c = Components[i];
                // Each part is parsed without a rebuild; the vector is rebuilt once after all
                // parts are set, so no intermediate mixed state is pushed.
                c.ParseAndSet(values[i], false);
                pv[i] = c.Value;
            }
            RebuildFromComponents();
            return pv;
        }

        public override void Reset()
        {
            // Parsing the default string switches the selected unit to its suffix, so the user's
            // unit is saved here and restored afterwards.
            var unit = UnitSelector.SelectedUnit;
            Parse((string)DefaultValue);
            // The rebuild during Parse may clear IsDefault, so it is set again after parsing.
            IsDefault = true;
            UnitSelector.SelectedUnit = unit;
        }

        #endregion

        #region Event Handlers

        protected override void OnSelectedUnitChanged()
        {
            base.OnSelectedUnitChanged();

            // Trigger changed notification on all components to update converted values.
            foreach (var component in Components)
                component.OnPropertyChanged(nameof(component.ConvertedValue));
        }

        #endregion

        #region Abstract

        /// <summary>
        /// Gets the values of the component properties as an array.
        /// </summary>
        /// <returns></returns>
        public abstract double[] GetValues();

        /// <summary>
        /// Creates an instance of the represented object from a number of values (e.g. a transform component).
        /// </summary>
        /// <param name="values">The component values.</param>
        /// <returns></returns>
        public abstract object CreateFromValues(double[] values);

        #endregion

        #endregion
    }
}
