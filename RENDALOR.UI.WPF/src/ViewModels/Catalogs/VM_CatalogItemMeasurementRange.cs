/*
 * Filters on a numeric range of measured values. Each added value goes into a sorted set whose
 * extremes are the absolute bounds. Minimum and Maximum are the chosen bounds, stored as null
 * while they sit at those extremes so that they keep following them. AddOption takes the unit and
 * precision from incoming values and re-raises the bound notifications when an extreme moves.
 * IsValueEligible checks a double or unitized value against the bounds, both ends included.
 */
using System;
using System.Collections.Generic;
using RENDALOR.Units;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    public class VM_CatalogItemMeasurementRange
        : VM_CatalogItemPropertyBase<IUnitizedValue>

    {
        private double? _minimum;
        private double? _maximum;
        private string _unit;
        private int _precision;
        private bool _isAddingOption;

        /// <summary>
        /// SortedSet ignores duplicate values, and its Min and Max return 0 while the set is empty.
        /// </summary>
        private SortedSet<double> SortedValues { get; } = new SortedSet<double>();

        public VM_CatalogItemMeasurementRange(string alias, IUnitizedValue value)
            : base(alias)
        {
            AddOption(value);
        }

        public double AbsoluteMinimum => SortedValues.Min;

        public double AbsoluteMaximum => SortedValues.Max;

        public double? Minimum
        {
            get => _minimum ?? AbsoluteMinimum;
            set
            {
                if (!Equals(_minimum, value))
                {
                    // Setting a bound equal to the current extreme stores null, so the bound keeps
                    // tracking the extreme. With Precision 0 the value is rounded, for example 2.6
                    // becomes 3.
                    _minimum = value != null && !Equals(value, AbsoluteMinimum)
                        ? Precision > 0
                            ? value
                            : Math.Round(value.Value)
                        : (double?) null;
                    OnPropertyChanged();
                    OnValueChanged();
                }
            }
        }

        public double? Maximum
        {
            get => _maximum ?? AbsoluteMaximum;
            set
            {
                if (!Equals(_maximum, value))
                {
                    _maximum = value != null && !Equals(value, AbsoluteMaximum)
                        ? Precision > 0
                            ? value
                            : Math.Round(value.Value)
                        : (double?) null;
                    OnPropertyChanged();
                    OnValueChanged();
                }
            }
        }

        public string Unit
        {
            get => _unit;
            protected set
            {
                if (!String.Equals(_unit, value, StringComparison.Ordinal))
                {
                    _unit = value;
                    OnPropertyChanged();
                }
            }
        }

        public int Precision
        {
            get => _precision;
            protected set
            {
                if (_precision != value)
                {
                    _precision = value;
                    OnPropertyChanged();
                }
            }
        }

        public override string ToString()
        {
            return $"{Alias} | {AbsoluteMinimum} [{Minimum}][{Maximum}] {AbsoluteMaximum} |";
        }

        public override void AddOption(IUnitizedValue value)
        {
            if (value == null)
                return;

            try
            {
                // The finally block clears this flag even when an add throws, so value-changed
                // notifications are not left muted.
                _isAddingOption = true;
                if (String.IsNullOrEmpty(Unit))
                {
                    // The unit is set only while it is still empty, and the abs suffix is recorded
                    // as an empty unit.
                    Unit = value.Suffix != RENDALOR.Units.Absolute.abs.Suffix ? value.Suffix : String.Empty;
                }

                // Precision becomes 2 as soon as a value is not a whole number: 2.5 switches it,
                // while 3.0 prints as "3" and leaves it at 0.
                if (Precision == 0 && !int.TryParse(value.Value.ToString(), out var _))
                    Precision = 2;

                // The extremes are captured before the insert. With {1, 5}, adding 0 moves the
                // minimum from 1 to 0 and raises notifications for Minimum, while the maximum
                // stays silent. A duplicate value changes neither extreme and raises nothing.
                var oldMin = AbsoluteMinimum;
                var oldMax = AbsoluteMaximum;
                SortedValues.Add(value.Value);

                var min = AbsoluteMinimum;
                if (min.CompareTo(oldMin) != 0)
                {
                    if (_minimum?.CompareTo(oldMin) == 0)
                        _minimum = null;
                    OnPropertyChanged(nameof(Minimum));
                    OnPropertyChanged(nameof(AbsoluteMinimum));
                }

                var max = AbsoluteMaximum;
                if (max.CompareTo(oldMax) != 0)
                {
                    if (_maximum?.CompareTo(oldMax) == 0)
                        _maximum = null;
                    OnPropertyChanged(nameof(Maximum));
                    OnPropertyChanged(nameof(AbsoluteMaximum));
                }
            }
            finally
            {
                _isAddingOption = false;
            }
        }


        /// <summary>
        /// Drops any value-changed notification raised while AddOption is running.
        /// </summary>
        protected override void OnValueChanged()
        {
            if (_isAddingOption)
                return;

            base.OnValueChanged();
        }

        /// <summary>
        /// Copies the bounds chosen in the other range; other filter types are ignored.
        /// </summary>
        public override void Merge(VM_CatalogItemPropertyBase other)
        {
            if (!(other is VM_CatalogItemMeasurementRange range))
                return;

            // The other range's effective bounds go through this range's setters, so they are
            // rounded and collapsed to null against this range's own extremes and precision.
            Minimum = range.Minimum;
            Maximum = range.Maximum;
        }

        public override void Clear()
        {
            // The backing fields are reset directly, so the derived bound properties are announced
            // explicitly afterwards.
            SortedValues.Clear();
            _minimum = null;
            _maximum = null;
            Unit = null;
            Precision = 0;
            OnPropertyChanged(nameof(Minimum));
            OnPropertyChanged(nameof(Maximum));
            OnPropertyChanged(nameof(AbsoluteMinimum));
            OnPropertyChanged(nameof(AbsoluteMaximum));
            base.Clear();
        }

        protected override bool IsValueEligible(object value)
        {
            // Any type other than double or IUnitizedValue leaves q null and returns false. With
            // bounds 1 to 5, the value 5 passes.
            double? q = null;
            switch (value)
            {
                case double d:
                    q = d;
                    break;
                case IUnitizedValue u:
                    q = u.Value;
                    break;
            }

            return q != null && Maximum >= q && Minimum <= q;
        }
    }
}
