using System.Linq;
using RENDALOR.UI.WPF.ViewModels.Catalogs;
using Xunit;

namespace RENDALOR.Tests.UIWPF
{
    public class CatalogItemOptionEnumeratorTests
    {
        [Fact]
        public void Merging_copies_the_selection_of_the_same_value_from_the_other_enumerator()
        {
            var previous = new VM_CatalogItemOptionEnumerator("Brand", "A");
            previous.AddOption("B");
            previous.Options.Single(o => Equals(o.Value, "B")).IsSelected = false;
            var rebuilt = new VM_CatalogItemOptionEnumerator("Brand", "A");
            rebuilt.AddOption("B");

            rebuilt.Merge(previous);

            Assert.True(rebuilt.Options.Single(o => Equals(o.Value, "A")).IsSelected);
            Assert.False(rebuilt.Options.Single(o => Equals(o.Value, "B")).IsSelected);
        }
    }
}
