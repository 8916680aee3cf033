/*
 * Extends a vector component with a selectable rotation axis for one Euler angle. Axes is built
 * lazily from the Axis enum, and SelectedAxis maps between that dictionary and the Axis property.
 * Each axis change raises notifications for both properties and then calls the OnAxisChanged hook.
 */
using System.Windows.Input;
using System.Linq;

using RENDALOR.Helpers;
using RENDALOR.Spatial;
using System.Collections.Generic;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_EulerRotationComponent : VM_VectorComponent
    {
        public VM_EulerRotationComponent( IVM_VectorBase vector, string alias, double value, Axis axis ):base(vector, alias, value, false)
        {            
            Axis = axis;
        }

        private Dictionary<int, string> _axes;
        public Dictionary<int, string> Axes
        {
            get
            {
                if (_axes is null)
                    InitializeAxes();
                return _axes;
            }
        }

        public KeyValuePair<int,string> SelectedAxis
        {
            // Matches by turning each stored display name back to Pascal case and comparing it
            // with the enum name. If nothing matches, the default pair with key 0 and a null name
            // is returned.
            get => Axes.FirstOrDefault(kv => kv.Value.ApplyStringConvention(StringConvention.Pascal).Equals(Axis.ToString()));
            set
            {
                if (!Equals(SelectedAxis, value))
                {
                    // Going through Axis already raises the SelectedAxis notification, so on this
                    // path it is raised twice.
                    Axis = (Axis)value.Key;
                    Keyboard.ClearFocus();
                    OnPropertyChanged(nameof(SelectedAxis));
                }
            }
        }

        public Axis Axis 
        {
            get => _axis;
            set
            {
                if (!_axis.Equals(value))
                {
                    _axis = value;
                    OnPropertyChanged(nameof(SelectedAxis));
                    OnPropertyChanged(nameof(Axis));
                    OnAxisChanged();
                }
            }
        }
        private Axis _axis;
        private void InitializeAxes()
        {
            var axisValues = System.Enum.GetValues(typeof(Axis));
            var axisNames = System.Enum.GetNames(typeof(Axis));
            _axes = new Dictionary<int, string>(axisValues.Length);
            for (int i = 0; i < axisValues.Length; i++)
            {
                // Keys are the enum's integer values, so enum members that share a value keep only
                // the last name.
                _axes[(int)axisValues.GetValue(i)] = axisNames[i].ApplyStringConvention(StringConvention.Unset);
            }
        }

        protected virtual void OnAxisChanged()
        {
        }
    }
}
