using Grasshopper.Kernel.Types;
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

        [Fact]
        public void AWrapperWithoutAUnitHelperCastsToANumberAndAnInterval()
        {
            AddIn.Load();
            var length = new LengthWrapper();
            length.CastFrom(5.0);
            GH_Number number = null;
            GH_Interval interval = null;

            Assert.True(length.CastTo(ref number));
            Assert.True(length.CastTo(ref interval));
            Assert.Equal(5.0, number.Value, 12);
            Assert.Equal(5.0, interval.Value.T1, 12);
        }
    }
}
