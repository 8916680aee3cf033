using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.Units.Length;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class MeasurementWrapperTests
    {
        [Fact]
        public void DuplicateKeepsTheValueOfAWrapperWithAUnitHelper()
        {
            AddIn.Load();
            var length = new LengthWrapper();
            length.CastFrom(5.0);
            length.IsUnitizedValueExplicit = true;
            length.UnitHelper = new mm(1);

            var duplicate = (LengthWrapper)length.Duplicate();

            Assert.Equal(0.005, length.Value.ToDouble(), 12);
            Assert.Equal(length.Value.ToDouble(), duplicate.Value.ToDouble(), 12);
        }

        [Fact]
        public void AUnitHelperAssignedAfterParsingAValueWithUnitsKeepsTheValue()
        {
            AddIn.Load();
            var length = new LengthWrapper();
            length.CastFrom("5 mm");
            length.UnitHelper = new mm(1);

            Assert.Equal(0.005, length.Value.ToDouble(), 12);
        }
    }
}
