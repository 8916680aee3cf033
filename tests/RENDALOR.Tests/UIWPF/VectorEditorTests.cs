using System.Globalization;
using System.Linq;
using System.Threading;
using RENDALOR.Spatial;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.UI.WPF.ViewModels.Editors.Spatial;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    [Collection("Core session")]
    public class VectorEditorTests
    {
        public VectorEditorTests() => CoreSession.Start();

        public class Holder
        {
            public Vector3D Offset { get; set; }
        }

        private static VM_Position Edit(Holder holder, string unit)
        {
            var editor = new VM_Position { Property = new PropertyGrid { SelectedObject = holder }.Properties.Single(p => p.PropertyName == nameof(Holder.Offset)) };
            editor.UnitSelector.SelectedUnit = editor.UnitSelector.Units.First(u => u.Key == unit);
            editor.SetDefault();
            return editor;
        }

        [Fact]
        public void Reset_restores_a_decimal_default_under_a_comma_culture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                var holder = new Holder { Offset = new Vector3D(0.0015, 0, 0) };
                var editor = Edit(holder, "mm");

                editor.SetValue(new Vector3D(0.004, 0, 0));
                editor.Reset();

                Assert.Equal(0.0015, holder.Offset.X, 9);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void A_displayed_value_equal_to_the_stored_system_value_is_still_converted()
        {
            var editor = Edit(new Holder { Offset = new Vector3D(2, 0, 0) }, "mm");
            var component = editor.Components[0];

            component.ConvertedValue = 2;

            Assert.Equal(2, component.ConvertedValue, 9);
            Assert.Equal(2 * component.ConversionRatio, component.Value, 9);
        }

        [Fact]
        public void Text_that_cannot_be_parsed_leaves_the_component_unchanged()
        {
            var holder = new Holder { Offset = new Vector3D(0.002, 0, 0) };
            var editor = Edit(holder, "mm");

            editor.Components[0].ParseCommand.Execute("abc");

            Assert.Equal(0.002, editor.Components[0].Value, 9);
            Assert.Equal(0.002, holder.Offset.X, 9);
        }

        [Fact]
        public void Text_in_a_unit_the_vector_does_not_list_leaves_the_component_unchanged()
        {
            var editor = Edit(new Holder { Offset = new Vector3D(0.002, 0, 0) }, "mm");

            Assert.Equal(0.002, editor.Components[0].Parse("5 deg"), 9);
            Assert.Equal("mm", editor.UnitSelector.SelectedUnit.Key);
        }
    }
}
