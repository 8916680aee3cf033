using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders;
using RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders.Inputs;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class ObjectBuilderTests
    {
        [Fact]
        public void CategoryNestedInAGroupKeepsItsInputInTheBuilder()
        {
            AddIn.Load();
            var builder = AddIn.Run(() =>
            {
                var doc = new GH_Document();
                var number = new Param_Number();
                doc.AddObject(number, false);
                // Outer group > category > input group holding the number.
                Group(doc, Group(doc, Group(doc, number)));
                // As the procedure builder proxy makes one from a document.
                return new GHC_ProcedureBuilder(doc);
            });

            var category = (ObjectBuilderGroup)((ObjectBuilderGroup)builder.Elements.Single()).Elements.Single();
            Assert.True(category.IsCategory);
            Assert.True(((ObjectBuilderGroup)category.Elements.Single()).IsInput);
        }

        private static GH_Group Group(GH_Document doc, IGH_DocumentObject content)
        {
            var group = new GH_Group();
            doc.AddObject(group, false);
            group.AddObject(content.InstanceGuid);
            return group;
        }
    }
}
