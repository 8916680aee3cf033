/*
 * Edits a three-component length position, converting between the edited Vector3D and a flat value
 * array in both directions.
 */
using RENDALOR.Units;
using RENDALOR.Spatial;
using System.Linq;

namespace RENDALOR.UI.WPF.ViewModels.Editors.Spatial
{
    public class VM_PositionEditor : VM_VectorEditorBase
    {
        public override string[] Aliases { get; } = new string[] { "X", "Y", "Z" };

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
            // Any object that is not a Vector3D, including null, gives null instead of values.
            if (EditedObject is Vector3D v)
            {
                return v.Values.ToArray();
            }
            return null;
        }
    }
}
