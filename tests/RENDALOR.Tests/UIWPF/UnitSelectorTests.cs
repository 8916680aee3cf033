using RENDALOR.Tests.Core.Objects;
using RENDALOR.UI.WPF.ViewModels.Units;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    [Collection("Core session")]
    public class UnitSelectorTests
    {
        public UnitSelectorTests() => CoreSession.Start();

        [Fact]
        public void A_cleared_selection_keeps_the_ratio_and_gives_no_prototype()
        {
            var selector = new VM_UnitSelector();
            selector.Initialize(new Length());
            var ratio = selector.ConversionRatio;

            selector.SelectedUnit = default;

            Assert.False(selector.TryGetUnitPrototype(out _));
            Assert.Equal(ratio, selector.ConversionRatio);
        }
    }
}
