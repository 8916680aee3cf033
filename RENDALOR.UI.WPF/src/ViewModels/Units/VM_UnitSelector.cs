/*
 * Lets the user choose the display unit of a measurement and exposes that unit's factor to system
 * units. Initialize records the measurement type and calls TryGetDefaultUnit. That method has
 * GetAvailableUnits rebuild the unit list and the suffix-keyed prototypes, then picks the default
 * entry. Setting SelectedUnit looks up the prototype for its key, and OnSelectedUnitChanged sets
 * ConversionRatio and raises UnitChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENDALOR.Helpers;
using RENDALOR.Units;
using RENDALOR.UI.ViewModels;

namespace RENDALOR.UI.WPF.ViewModels.Units
{
	public class VM_UnitSelector : VM_Base
	{
		#region Delegates and Events

		public event EventHandler UnitChanged;

		#endregion

		#region Fields

		private Type _measurementType;
		private IMeasurement _prototype;
		private bool _isUnitless;

		/// <summary>
		/// Pairs of unit suffix and display text; the suffix becomes "" when it is null.
		/// </summary>
		protected List<KeyValuePair<string, string>> _units = new List<KeyValuePair<string, string>>();

		private double _conversionRatio;
		
		private KeyValuePair<string, string> _selectedUnit;

		#endregion

		#region Properties

		public Type MeasurementType
		{
			get => _measurementType;
			private set
			{
				if (_measurementType == value)
					return;

				_measurementType = value;
				OnPropertyChanged();
			}
		}

		private IMeasurement _proto
		{
			get => _prototype;
			set
			{
				if (Equals(_prototype, value))
					return;

				_prototype = value;
				OnPropertyChanged();
			}
		}

		public virtual bool IsUnitless
		{
			get => _isUnitless;
			protected set
			{
				if (_isUnitless == value)
					return;

				_isUnitless = value;
				OnPropertyChanged();
			}
		}

		public IReadOnlyList<KeyValuePair<string, string>> Units => _units;

		public double ConversionRatio
		{
			get => _conversionRatio;
			set
			{
				if (_conversionRatio == value)
					return;

				_conversionRatio = value;
				OnPropertyChanged();
			}
		}

		protected Dictionary<string, IUnitizedValue> UnitPrototypes { get; } = new Dictionary<string, IUnitizedValue>();

		public KeyValuePair<string, string> SelectedUnit
		{
			get => _selectedUnit;
			set
			{
				if (_selectedUnit.Equals(value))
					return;

				_selectedUnit = value;
				OnPropertyChanged();

				// A null-suffix entry has key "" and has no prototype unless some unit's suffix is
				// "". Choosing it leaves ConversionRatio unchanged.
				if (_selectedUnit.Key != null && UnitPrototypes.TryGetValue(_selectedUnit.Key, out var proto))
					OnSelectedUnitChanged(proto);
			}
		}

		#endregion

		#region Methods

		public virtual void Initialize(IMeasurement measurement)
		{
			if (measurement == null)
				throw new ArgumentNullException(nameof(measurement));

			_proto = measurement;

			MeasurementType = _proto.GetType();

			// SelectedUnit is assigned only when a default unit was found; for a unitless
			// measurement it keeps its earlier value.
			IsUnitless = !TryGetDefaultUnit(measurement, out var selectedUnit);
			if (!IsUnitless)
				SelectedUnit = selectedUnit;
		}

		public bool TryGetUnitPrototype(out IUnitizedValue unit)
		{
			unit = null;

			if (IsUnitless)
				return false;

			// False when unitless, when nothing is selected, or when the key has no prototype.
			return _selectedUnit.Key != null && UnitPrototypes.TryGetValue(_selectedUnit.Key, out unit);
		}

		public virtual void OnSelectedUnitChanged(IUnitizedValue proto)
		{
			// Prototypes hold 1.0 of their unit, so a unit worth 1000 system units gives a ratio
			// of 1000.
			ConversionRatio = proto.InSystemUnits();
			OnPropertyChanged("SelectedUnit");
			NotifyUnitChanged();
		}

		protected virtual void NotifyUnitChanged()
		{
			UnitChanged?.Invoke(this, null);
		}

		protected virtual bool GetAvailableUnits(Type measurementType, string editedItemAlias = null)
		{
			// Both collections are cleared first, so a false return leaves them empty.
			_units.Clear();
			UnitPrototypes.Clear();

			var units = RENDALOR.Units.Helpers.GetMeasurementUnits(measurementType);
			if (units == null)
				return false;

			for (var i = 0; i < units.Length; i++)
			{
				var proto = (IUnitizedValue)Activator.CreateInstance(units[i], 1.0);

				// When two units share a suffix, the last prototype wins here, but both still go
				// into the list.
				if (proto.Suffix != null)
					UnitPrototypes[proto.Suffix] = proto;

				var prefix = string.IsNullOrEmpty(editedItemAlias) ? "Value" : editedItemAlias.ApplyStringConvention(StringConvention.Sentence);

				_units.Add(new KeyValuePair<string, string>(proto.Suffix ?? "", $"{prefix} expressed in {proto.Suffix}"));
			}

			return true;
		}

		protected virtual bool TryGetDefaultUnit(IMeasurement measurement, out KeyValuePair<string, string> selectedUnit)
		{
			selectedUnit = default;

			var type = measurement?.GetType();

			if (measurement == null || !GetAvailableUnits(type))
				return false;

			var defaultUnitSuffix = measurement.Value.Suffix;

			// A configured default unit type overrides the measurement's own suffix and is
			// instantiated only to read its Suffix.
			if (RENDALOR.Runtime.DefaultSettings.Current.Measurements.TryGetDefaultUnitType(type, out var defaultUnitType))
			{
				var defaultUnit = (IUnitizedValue)New.Instance(defaultUnitType);
				defaultUnitSuffix = defaultUnit.Suffix;
			}

			// First throws when no listed unit has that suffix; a null suffix matches the "" key.
			selectedUnit = Units.First(u => u.Key.Equals(defaultUnitSuffix ?? ""));
			return true;
		}

		#endregion
	}
}
