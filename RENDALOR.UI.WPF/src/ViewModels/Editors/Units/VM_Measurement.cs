/*
 * Property-grid editor view model that shows a measurement property as a number in the currently
 * selected display unit and writes edits back as measurement values. GetValue, Min and Max divide
 * the stored value by UnitSelector.ConversionRatio, while Parse returns system units. SetValue
 * stores a clone of the property item's measurement carrying the new number. Changing the selected
 * unit re-raises Min and Max, and Reset restores the DefaultValue captured by SetDefault.
 */
using RENDALOR.Units;
using RENDALOR.Units.Absolute;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Units
{
    public class VM_Measurement
        :VM_VariableUnitPropertyEditorBase
    {
        public override bool IsExtensible
            => false;

        /// <summary>
        /// Falls back to -1e9 when the property item holds no measurement; for example, a range
        /// minimum of 1000 with a ratio of 1000 gives 1.
        /// </summary>
        public virtual double Min
            => ((IMeasurement)((CustomPropertyItem)PropertyItem).Value)?.Range.Min.Value / UnitSelector.ConversionRatio
            ?? -1e9;

        /// <summary>
        /// Falls back to 1e9 when no measurement is present, mirroring Min.
        /// </summary>
        public virtual double Max
            => ((IMeasurement)((CustomPropertyItem)PropertyItem).Value)?.Range.Max.Value / UnitSelector.ConversionRatio
            ?? 1e9;

        public override IMeasurement GetMeasurementPrototype()
            => (IMeasurement)((CustomPropertyItem)PropertyItem).Value;

        public override void SetDefault()
        {
            DefaultValue = ((IMeasurement)PropertyItem.PropertyDescriptor.GetValue(EditedParent))?.ToDouble();
            IsDefault = true;
        }

        protected override void OnSelectedUnitChanged()
        {
            base.OnSelectedUnitChanged();
            OnPropertyChanged(nameof(Min));
            OnPropertyChanged(nameof(Max));
        }

        public override string GetValue()
        {
            IMeasurement measurementValue = PropertyItem.PropertyDescriptor.GetValue(EditedParent) as IMeasurement;

            // Null or invalid measurements show as an empty string; otherwise at most three
            // decimals are shown, so 2500 with a ratio of 1000 shows "2.5".
            return measurementValue is null 
                ? string.Empty
                : measurementValue.IsValid 
                    ? (measurementValue.ToDouble() / UnitSelector.ConversionRatio).ToString("0.###")
                    : string.Empty;
        }

        public override void SetValue(object value)
        {
            try
            {
                // The finally block clears this flag, drops keyboard focus and raises Value even
                // if the write throws.
                _isValueBeingSet = true;

                switch (value)
                {
                    case IMeasurement unitizedValue:
                    {
                        PropertyItem.PropertyDescriptor.SetValue(EditedParent, value);
                        break;
                    }
                    // Invariant culture means "1.5" reads as one and a half whatever the user's
                    // locale, and the number goes into a clone of the prototype measurement.
                    case string s
                    when double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out double result):
                    {
                        PropertyItem.PropertyDescriptor.SetValue(EditedParent, ((IMeasurement)((CustomPropertyItem)PropertyItem).Value).ReassignClone(result));
                        break;
                    }
                    case double d:
                    {
                        double v = d;
                        PropertyItem.PropertyDescriptor.SetValue(EditedParent, ((IMeasurement)((CustomPropertyItem)PropertyItem).Value).ReassignClone(v));
                        break;
                    }
                    default:
                    {
                        // Any other input, including a string that fails to parse, writes nothing
                        // and only updates IsDefault by comparing with DefaultValue.
                        IsDefault = value.Equals(DefaultValue);
                        break;
                    }
                }
            }
            finally
            {
                _isValueBeingSet = false;
                Keyboard.ClearFocus();
                OnPropertyChanged(nameof(Value));
            }
        }

        public override object Parse(string input)
        {
            bool hasSuffix;
            IUnitizedValue parsed;

            if (!RENDALOR.Units.Helpers.TryParseUnitizedValue(input, true, out hasSuffix, out parsed))
            {
                // Unparsable input yields NaN instead of throwing.
                return double.NaN;
            }

            switch(hasSuffix)
            {
                case false:
                {
                    // Without a suffix, the parsed value is converted straight to system units.
                    return parsed.InSystemUnits();
                }
                default:
                {
                    // An abs value with a suffix is scaled by the current ratio. Any other suffix
                    // switches the selector to the unit whose key equals it, and First throws if
                    // no unit matches.
                    if(parsed is abs)
                    {
                        return parsed.Value * UnitSelector.ConversionRatio;
                    }
                    
                    else
                    {
                        UnitSelector.SelectedUnit = UnitSelector.Units.First(u => u.Key.Equals(parsed.Suffix));
                        return parsed.InSystemUnits();
                    }
                }
            }
        }

        public override void Reset()
        {
            IMeasurement measurementValue = ((CustomPropertyItem)PropertyItem)?.Value as IMeasurement;

            if (measurementValue != null)
            {
                // The cast needs DefaultValue to hold a double. The default is written into the
                // prototype and then pushed through SetValue.
                measurementValue.Value = measurementValue.Value.ReassignClone((double)DefaultValue);
                SetValue(measurementValue);
                OnPropertyChanged(nameof(Value));
            }
            else
            {
                // With no measurement on the property item, only the default flag is set.
                IsDefault = true;
            }

            OnPropertyChanged(nameof(Property));
        }
    }
}
