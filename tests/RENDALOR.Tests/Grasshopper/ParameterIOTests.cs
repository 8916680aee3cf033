using System;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class ParameterIOTests
    {
        private const string Wait = "{DED04210-9A8C-46A9-AD79-3CA9DB873E2B}";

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

        [Fact]
        public void ComponentReopensWithItsTemplateAndTypedInValue()
        {
            AddIn.Load();
            var wait = AddIn.Run(() =>
            {
                var written = (IGH_Component)Instances.ComponentServer.EmitObject(new Guid(Wait));
                ((IGH_InitCodeAware)written).SetInitCode("time");
                ((TimeParameter)AddIn.Input(written, "Duration")).SetPersistentData(1.5);
                var archive = new GH_Archive();
                Assert.True(archive.AppendObject(written, "Wait"));

                var doc = Instances.DocumentServer.AddNewDocument();
                var reopened = AddIn.Place(doc, Wait);
                Assert.True(archive.ExtractObject(reopened, "Wait"));
                doc.NewSolution(false);
                return reopened;
            });
            AddIn.Until(() => !wait.Params.Output[0].VolatileData.IsEmpty);

            var duration = AddIn.Input(wait, "Duration").VolatileData.AllData(true).Cast<TimeWrapper>().Single();
            Assert.Equal(1.5, duration.Value.ToDouble(), 9);
            Assert.Equal("Wait (Procedure)", wait.Params.Output[0].VolatileData.AllData(true).Single().ToString());
        }

        [Fact]
        public void SessionSettingsReopenWithTheirIdentityAndMetadata()
        {
            AddIn.Load();
            var (written, reopened) = AddIn.Run(() =>
            {
                var saved = new SessionSettingsSurrogate();
                saved.Data["cell"] = "welding";
                var archive = new GH_Archive();
                Assert.True(archive.AppendObject(saved, "Settings"));

                var read = new SessionSettingsSurrogate();
                Assert.True(archive.ExtractObject(read, "Settings"));
                return (saved, read);
            });

            Assert.Equal(written.InstanceGuid, reopened.InstanceGuid);
            Assert.Equal("welding", reopened.Data["cell"]);
        }
    }
}
