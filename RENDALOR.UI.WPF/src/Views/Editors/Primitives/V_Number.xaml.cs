/*
 * Declares a WPF numeric property editor. Its attribute names the static GetNumericTypes method
 * instead of a single type, so one view is tied to several numeric types.
 */
using System;
using System.Windows;
using Primitives = System.ComponentModel;
using RENDALOR.UI.Attributes;

using RENDALOR.UI.WPF.Controls.PropertyGrid;

namespace RENDALOR.UI.WPF.Views.Editors.Primitives
{
    [PropertyEditor( "GetNumericTypes" )]
    public partial class V_Number: PropertyEditor
    {
        public V_Number()
        {
            this.InitializeComponent();
        }

        //--------------------------------------------------
        public static Type[] GetNumericTypes()
        {
            // Builds a new array on each call listing eleven types: the eight integer types,
            // float, double and decimal. Char, bool and native-size integers are not included.
            return (new Type[]
            {
                typeof(byte),
                typeof(sbyte),
                typeof(ushort),
                typeof(short),
                typeof(uint),
                typeof(int),
                typeof(ulong),
                typeof(long),
                typeof(float),
                typeof(double),
                typeof(decimal),
            });
        }
    }
}
