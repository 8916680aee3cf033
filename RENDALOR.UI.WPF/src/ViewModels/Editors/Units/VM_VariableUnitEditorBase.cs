/*
 * Base for editors whose edited object is shown in a selectable unit. The unit selector is
 * initialized from GetMeasurementPrototype whenever the edited object is set, so derived classes
 * must have a prototype ready by then. A unit change raises EditedObject changed so bindings
 * re-read values in the new unit.
 */
using System;
using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Units
{
    public abstract class VM_VariableUnitEditorBase: VM_EditorBase, IVM_VariableUnit
    {
        #region Fields
        
        private readonly EventHandler _unitChangedHandler;
        
        #endregion

        public abstract RENDALOR.Units.IMeasurement GetMeasurementPrototype();

        #region Properties

        public VM_UnitSelector UnitSelector { get; } = new VM_UnitSelector();

        #endregion

        #region CTOR

        protected VM_VariableUnitEditorBase()
        {
            // Kept in a field so Dispose can detach the same delegate instance that was attached.
            _unitChangedHandler = (s, e) => OnSelectedUnitChanged();
            UnitSelector.UnitChanged -= _unitChangedHandler;
            UnitSelector.UnitChanged += _unitChangedHandler;
        }

        #endregion

        #region Methods

        protected override void OnEditedObjectSet()
        {
            base.OnEditedObjectSet();
            UnitSelector.Initialize(GetMeasurementPrototype());
        }

        protected virtual void OnSelectedUnitChanged()
        {
            OnPropertyChanged(nameof(EditedObject));
        }

        public override void Dispose()
        {
            UnitSelector.UnitChanged -= _unitChangedHandler;
            base.Dispose();
        }

        #endregion
    }
}
