using System.Linq;
using GH_IO.Serialization;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class ParameterIOTests
    {
        [Fact]
        public void ParameterValueIsWrittenAndReadBackThroughGhIo()
        {
            AddIn.Load();
            var read = AddIn.Run(() =>
            {
                var written = new AngleParameter();
                written.SetPersistentData(1.25);
                var chunk = new GH_Chunk("Parameter");
                Assert.True(written.Write(chunk));

                var parameter = new AngleParameter();
                Assert.True(parameter.Read(chunk));
                return parameter.PersistentData.AllData(true).Cast<AngleWrapper>().Single();
            });

            Assert.Equal(1.25, read.Value.ToDouble(), 9);
        }
    }
}
