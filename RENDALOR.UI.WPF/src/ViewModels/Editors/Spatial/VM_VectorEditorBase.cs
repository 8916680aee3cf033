using System.Collections.ObjectModel;
using RENDALOR.UI.WPF.ViewModels.Editors.Units;
using System.Linq;
using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    /// <summary>
    /// Editor counterpart of VM_VectorBase that writes a rebuilt object straight to EditedObject
    /// and has no default or reset handling.
    /// </summary>
    public abstract class VM_VectorEditorBase : VM_VariableUnitEditorBase, IVM_VectorBase
    {
        public override bool AutoSize { get; } = true;

        #region Fields

        private ObservableCollection<VM_VectorComponent> _components = new ObservableCollection<VM_VectorComponent>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the vector dimension.
        /// </summary>
        public int Dimension => Aliases?.Length ?? 0;

        /// <summary>
        /// Gets the component aliases.
        /// </summary>
        public abstract string[] Aliases { get; }

        /// <summary>
        /// Gets whether a component is an absolute value (not converted).
        /// </summary>
        public abstract bool[] IsAbsolute { get; }

        /// <summary>
        /// Gets the separator used in multi-component string editors.
        /// </summary>
        public char Separator { get; } = ',';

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

        protected VM_VectorEditorBase() { }

        protected override void OnEditedObjectSet()
        {
            // When EditedObject is null, the base handler and component setup are skipped, so the
            // components from the last object remain.
            if (EditedObject == null) return;
            base.OnEditedObjectSet();
            InitializeValue();
        }

        /// <summary>
        /// Initializes the value state.
        /// </summary>
        public void InitializeValue()
        {
            SetComponents();
        }

        #region Event Handlers

        protected override void OnSelectedUnitChanged()
        {
            base.OnSelectedUnitChanged();

            // Trigger changed notification on all components to update converted values.
            foreach (var component in Components)
                component.OnPropertyChanged(nameof(component.ConvertedValue));
        }

        #endregion
        #region Set

        /// <summary>
        /// Sets the edited value.
        /// </summary>
        public virtual void RebuildFromComponents()
        {
            // Assigning EditedObject presumably triggers OnEditedObjectSet, which rebuilds the
            // components from the new object.
            EditedObject = CreateFromValues(Components.Select(c => c.Value).ToArray());
        }

        public virtual void SetComponents()
        {
            Components.Clear();
            var values = GetValues();
            // Unlike VM_VectorBase, a null from GetValues is not handled here.
            for (int i = 0; i < values.Length; i++)
            {
                Components.Add(new VM_VectorComponent(this, 
                    Aliases[i], values[i], IsAbsolute[i]));
            }
        }

        #endregion

        #region Abstract

        /// <summary>
        /// Gets the values of the component properties as an array.
        /// </summary>
        /// <returns></returns>
        public abstract double[] GetValues();

        /// <summary>
        /// Creates an instance of the represented object from a number of values.
        /// </summary>
        /// <param name="values">The component values.</param>
        /// <returns></returns>
        public abstract object CreateFromValues(double[] values);

        #endregion

        #endregion
    }
}
