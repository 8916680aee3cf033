/*
 * Base for property-grid editors whose value is shown in a selectable unit. The unit selector is
 * initialized from GetMeasurementPrototype whenever a property is set, so the prototype must be
 * available by then. A unit change raises Value changed so bindings re-read the value in the new
 * unit.
 */
using System;
using RENDALOR.UI.WPF.ViewModels.Units;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Units
{
    public abstract class VM_VariableUnitPropertyEditorBase: VM_PropertyEditorBase, IVM_VariableUnit
    {
        #region  Fields
        
        private readonly EventHandler _unitChangedHandler;
        
        #endregion

        public abstract RENDALOR.Units.IMeasurement GetMeasurementPrototype();

        #region Properties

        public VM_UnitSelector UnitSelector { get; } = new VM_UnitSelector();

        #endregion
        
        #region Methods

        protected VM_VariableUnitPropertyEditorBase()
        {
            // Kept in a field so Dispose can detach the same delegate instance that was attached.
            _unitChangedHandler = (s, e) => OnSelectedUnitChanged();
            UnitSelector.UnitChanged -= _unitChangedHandler;
            UnitSelector.UnitChanged += _unitChangedHandler;
        }

        #endregion

        public override void OnPropertySet()
        {
            base.OnPropertySet();
            UnitSelector.Initialize(GetMeasurementPrototype());
        }

        protected virtual void OnSelectedUnitChanged()
        {
            OnPropertyChanged(nameof(Value));
        }


        public override void Dispose()
        {
            UnitSelector.UnitChanged -= _unitChangedHandler;
            base.Dispose();
        }
    }
}
