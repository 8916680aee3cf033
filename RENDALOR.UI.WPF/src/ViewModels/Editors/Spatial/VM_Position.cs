/*
 * Describes a position vector of lengths shown in a property grid, labelled X, Y, Z by default,
 * with replaceable aliases and no absolute components. Values are read from the bound
 * CustomPropertyItem, and new values are built as a Vector3D.
 */
using RENDALOR.Units;
using RENDALOR.Spatial;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_Position : VM_VectorBase
    {
        public override string[] Aliases
        {
            get => _aliases; 
            protected set
            {
                if (!Equals(_aliases, value))
                {
                    _aliases = value; 
                    OnPropertyChanged(nameof(Aliases));
                }
            }
        }
        private string[] _aliases = new[] { "X", "Y", "Z" };
        public override bool IsExtensible => true;

        public override bool[] IsAbsolute { get; } = new bool[3];

        private static readonly IMeasurement _measurementPrototype = new RENDALOR.Units.Length.Length(0d);
        public override IMeasurement GetMeasurementPrototype()
        {
            return _measurementPrototype;
        }

        public override object CreateFromValues(double[] values)
        {
            return new Vector3D(values);
        }
        public override double[] GetValues()
        {
            // Yields null when there is no property item or its value is not a Vector3D. A
            // property item of another type fails the cast.
            if (((CustomPropertyItem)PropertyItem)?.Value is Vector3D v)
            {
                return v.Values.ToArray();
            }
            return null;
        }
    }
}
