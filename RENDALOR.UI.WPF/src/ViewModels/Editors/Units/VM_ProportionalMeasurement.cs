/*
    VM_ProportionalMeasurement.cs is a ViewModel for editing 'IProportionalMeasurment' properties
    in a Xceed PropertyGrid.
*/

using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using RENDALOR.Units;
using Prism.Commands;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Units
{
    /// <summary>
    /// Edits a proportional measurement, made of a Factor shown as a percentage and an inner
    /// Measurement shown in the unit picked by UnitSelector. Edits replace PropertyItem.Value with
    /// a modified clone and then recompute IsDefault against DefaultValue.
    /// </summary>
    public class VM_ProportionalMeasurement : VM_Measurement
    {
        public VM_ProportionalMeasurement()
        {
            ParseProportionalValueCommand =
                new DelegateCommand<string>(s => ParseProportionalValue(s));
        }

        public override bool IsExtensible => false;

        public override double Min
        {
            get
            {
                var minValue = ((IProportionalMeasurement) PropertyItem.Value)?.Measurement?.Range.Min.Value;
                var conversionRatio = UnitSelector.ConversionRatio;
                // The stored minimum is divided by the selected unit's conversion ratio, e.g. 0.5
                // with ratio 0.001 gives 500; with no measurement the bound falls back to -1e9.
                return minValue.HasValue ? minValue.Value / conversionRatio : -1e9;
            }
        }

        public override double Max
        {
            get
            {
                var maxValue = ((IProportionalMeasurement) PropertyItem.Value)?.Measurement?.Range.Max.Value;
                double? max = null;
                var conversionRatio = UnitSelector.ConversionRatio;
                if (maxValue.HasValue)
                    max = maxValue.Value / conversionRatio;
                // Same conversion as Min, with 1e9 as the fallback bound.
                return max ?? 1e9;
            }
        }

        public string ProportionalValue
        {
            get
            {
                // Factor is stored as a fraction and shown as a percent, so 0.25 displays as "25";
                // a null or NaN factor displays as null.
                var factor = ((IProportionalMeasurement) PropertyItem.Value)?.Factor;
                if (factor.HasValue)
                {
                    if (!Double.IsNaN(factor.Value))
                    {
                        double? result = factor * 100;
                        return result.ToString();
                    }
                }

                return null;
            }
            set
            {
                // Text equal to the current display is ignored, so re-binding the same string does
                // not replace the value.
                if (!String.Equals(ProportionalValue, value, StringComparison.Ordinal))
                {
                    // A parsed absolute number sets Factor to number/100, empty text clears
                    // Factor, and any other text is rejected without touching the value.
                    var parsedValue = ParseProportionalValue(value);
                    if (parsedValue != null)
                    {
                        if (parsedValue is double p)
                        {
                            var clone = ((IProportionalMeasurement) PropertyItem.Value).Clone();
                            clone.Factor = (double?) p / 100;
                            PropertyItem.Value = clone;
                        }
                    }
                    else if (string.IsNullOrEmpty(value))
                    {
                        var clone = ((IProportionalMeasurement) PropertyItem.Value).Clone();
                        clone.Factor = null;
                        PropertyItem.Value = clone;
                        // Clearing the factor makes the direct value field editable again.
                        OnPropertyChanged(nameof(IsValueEditable));
                    }
                    else
                    {
                        // Raising ProportionalValue changed makes the view read back the previous
                        // text in place of the rejected input.
                        Keyboard.ClearFocus();
                        OnPropertyChanged(nameof(IsValueEditable));
                        OnPropertyChanged(nameof(ProportionalValue));
                        return;
                    }

                    // Only reached after Factor was changed by one of the first two branches.
                    IsDefault = ((IProportionalMeasurement) PropertyItem.Value).Equals((IProportionalMeasurement) DefaultValue);
                    Keyboard.ClearFocus();
                }
            }
        }

        public bool IsValueEditable
        {
            // The direct value field is editable only while no percentage is set.
            get { return IsEditable && String.IsNullOrEmpty(ProportionalValue); }
        }

        public bool IsProportionalValueEditable
        {
            get { return IsEditable; }
        }

        public DelegateCommand<string> ParseProportionalValueCommand { get; }

        public override IMeasurement GetMeasurementPrototype()
        {
            return ((IProportionalMeasurement) PropertyItem.Value).Measurement;
        }

        public override void SetDefault()
        {
            // Stored as a clone, while edits replace PropertyItem.Value with new clones, so the
            // default stays a fixed snapshot.
            DefaultValue = ((IProportionalMeasurement) PropertyItem.Value).Clone();
            IsDefault = true;
        }

        public override string GetValue()
        {
            var proportionalMeasurement = PropertyItem?.Value as IProportionalMeasurement;
            if (proportionalMeasurement == null) return String.Empty;
            if (proportionalMeasurement.Measurement == null || !proportionalMeasurement.Measurement.IsValid) return String.Empty;
            // Converts the stored base value into the selected unit, e.g. 2 with ratio 0.01 shows
            // "200", with at most five decimals and invariant culture.
            var valueInUnit = proportionalMeasurement.Measurement.ToDouble() / UnitSelector.ConversionRatio;
            return valueInUnit.ToString("0.#####", CultureInfo.InvariantCulture);
        }

        public override void SetValue(object value)
        {
            try
            {
                // The finally block clears this flag even on the early return or an exception, and
                // always clears focus and notifies Value.
                _isValueBeingSet = true;

                // Accepts a whole proportional measurement, an invariant-culture numeric string or
                // a double; the last two go through ReassignClone on a clone's inner measurement,
                // and any other input leaves the value unchanged.
                if (value is IProportionalMeasurement v)
                {
                    PropertyItem.Value = v;
                }
                else if (value is string s && double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture,
                    out var stringConvertedValue))
                {
                    var clone = ((IProportionalMeasurement) PropertyItem.Value).Clone();
                    clone.Measurement.Value =
                        clone.Measurement.ReassignClone(stringConvertedValue).Value;
                    PropertyItem.Value = clone;
                }
                else if (value is double doubleValue)
                {
                    var clone = ((IProportionalMeasurement) PropertyItem.Value).Clone();
                    clone.Measurement.Value =
                        clone.Measurement.ReassignClone(doubleValue).Value;
                    PropertyItem.Value = clone;
                }
                else
                {
                    return;
                }

                IsDefault = Equals(PropertyItem.Value, DefaultValue);
            }
            finally
            {
                _isValueBeingSet = false;
                Keyboard.ClearFocus();
                OnPropertyChanged(nameof(Value));
            }
        }

        public object ParseProportionalValue(string input)
        {
            // Only text that parses as a value in the absolute unit yields its Value; unparseable
            // text or another unit returns null, which the ProportionalValue setter treats as
            // rejection unless the text is empty.
            if (RENDALOR.Units.Helpers.TryParseUnitizedValue(input, true, out var _, out var result))
            {
                if (!(result is RENDALOR.Units.Absolute.abs)) return null;
                return result.Value;
            }

            return null;
        }

        public override void Reset()
        {
            // Without a proportional measurement there is nothing to restore, so only IsDefault is
            // set; otherwise a clone of the default replaces the value.
            if (!(PropertyItem?.Value is IProportionalMeasurement))
                IsDefault = true;
            else
                PropertyItem.Value = ((IProportionalMeasurement) DefaultValue).Clone();
            // The factor, value and both editability flags may all change together, so every
            // dependent binding is notified.
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(ProportionalValue));
            OnPropertyChanged(nameof(IsValueEditable));
            OnPropertyChanged(nameof(IsProportionalValueEditable));
            OnPropertyChanged(nameof(Property));
        }
    }
}
