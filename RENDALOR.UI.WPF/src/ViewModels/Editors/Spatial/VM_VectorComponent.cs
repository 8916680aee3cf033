using System.Linq;
using RENDALOR.Units.Absolute;
using RENDALOR.UI.ViewModels;
using System.Windows.Input;
using Prism.Commands;
using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    /// <summary>
    /// One editable component of a vector; Value is in system units and ConvertedValue is in the
    /// owning vector's selected unit.
    /// </summary>
    public class VM_VectorComponent : VM_Base
    {
        #region Fields

        private IVM_VectorBase _vector;
        private string _alias;
        private double _value;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the owning vector.
        /// </summary>
        protected IVM_VectorBase Vector
        {
            get { return _vector; }
            set
            {
                if (!Equals(_vector, value))
                {
                    _vector = value;
                    OnPropertyChanged(nameof(ConversionRatio));
                    OnPropertyChanged(nameof(ConvertedValue));
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the property alias.
        /// </summary>
        public string Alias
        {
            get { return _alias; }
            set
            {
                if (!string.Equals(_alias, value))
                {
                    _alias = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// True when attempting to represent an absolute (non-convertible) value.
        /// </summary>
        public bool IsAbsolute { get; }

        /// <summary>
        /// Gets the conversion ratio
        /// </summary>
        public double ConversionRatio
        {
            // Absolute components never convert, so their ratio stays 1 whatever unit is selected.
            get { return IsAbsolute ? 1.0 : Vector.UnitSelector.ConversionRatio; }
        }

        /// <summary>
        /// Gets or sets the converted value using the owning vector's UnitSelector value.
        /// </summary>
        public double ConvertedValue
        {
            get { return _value/ConversionRatio; }
            set
            {
                // The displayed value is compared in the displayed unit.
                if (ConvertedValue != value)
                {
                    // With ratio 0.001, entering 2500 stores 2.5.
                    _value = value*ConversionRatio;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the raw value.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(ConvertedValue));
                }
            }
        }

        public ICommand ParseCommand { get; }
        
        #endregion

        #region Construction

        public VM_VectorComponent(IVM_VectorBase vector, string alias, 
            double value, bool isAbsolute)
        {
            _vector = vector;
            _alias = alias;
            // Set before IsAbsolute is assigned, but Value does not read the ratio, so the order
            // has no effect on the stored number.
            Value = value;
            IsAbsolute = isAbsolute;
            ParseCommand = new DelegateCommand<string>(s => ParseAndSet(s, true));
        }

        #endregion

        #region Parsing

        /// <summary>
        /// Attempts to parse unitized input string.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public virtual double Parse(string input)
        {
            double retValue = Value;
            // A failed parse, or a unit the vector does not list, yields the current value, so
            // ParseAndSet leaves the component unchanged.
            if (RENDALOR.Units.Helpers.TryParseUnitizedValue(input, true, out bool isUnitless, out RENDALOR.Units.IUnitizedValue parsed)
                && (parsed is abs || isUnitless || Vector.UnitSelector.Units.Any(u => u.Key.Equals(parsed.Suffix))))
            {
                // A suffixed value switches the whole vector's unit, so every component is
                // displayed in the unit just typed.
                if (!(parsed is abs) && !isUnitless)
                {
                    // Change units in owning vector to match the parsed value.
                    Vector.UnitSelector.SelectedUnit = 
                        Vector.UnitSelector.Units.First(u => u.Key.Equals(parsed.Suffix));
                }

                // Unitless input is read in the currently selected unit, while suffixed input is
                // converted from its own unit.
                retValue = isUnitless ? parsed.Value*ConversionRatio : parsed.InSystemUnits();
            }

            return retValue;
        }

        /// <summary>
        /// Parses a string to a value and sets the new value.
        /// </summary>
        /// <param name="input"></param>
        public virtual void ParseAndSet(string input, bool rebuildVector)
        {
            Value = Parse(input);
            if (rebuildVector)
            {
                // Update vector.
                Vector.RebuildFromComponents();
            }

            // Focus is cleared after every parse so the text box gives up its pending edit.
            System.Windows.Input.Keyboard.ClearFocus();
        }

       #endregion
    }
}
