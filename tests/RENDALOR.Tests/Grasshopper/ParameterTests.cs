using Grasshopper;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class ParameterTests
    {
        [Fact]
        public void FloatingLengthParameterTakesTheNameGiven()
        {
            AddIn.Load();
            var name = AddIn.Run(() =>
            {
                var length = new LengthParameter();
                Instances.DocumentServer.AddNewDocument().AddObject(length, false);
                length.NickName = "Offset";
                return length.NickName;
            });

            Assert.Equal("Offset", name);
        }
    }
}
