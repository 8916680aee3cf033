using System.Collections.Generic;
using System.Linq;
using RENDALOR.UI.Interactivity.Selections;
using Xunit;

namespace RENDALOR.Tests.UI {
    public class SelectionTests {
        public class Item : SelectableBase {
            public override bool Equals(ISelectable other) => ReferenceEquals(this, other);
        }

        /// <summary>
        /// Picks every offered item that passes the selector's filter.
        /// </summary>
        public class FilteringSelector : HierarchicalSelectorBase {
            public FilteringSelector() : base(maximum: -1, restrictedToSubObjects: true) { }

            private FilteringSelector(FilteringSelector clonee) : base(clonee) { }

            public override ISelector Clone() => new FilteringSelector(this);

            public override IList<ISelectable> Select(IList<ISelectable> selection = null, IList<ISelectable> eligibles = null) =>
                CurrentSelection = selection.Where(item => Filter(item)).ToList();
        }

        [Fact]
        public void SelectionStoresWhatAClonedSelectorPicksAndClearsIt() {
            var selector = new FilteringSelector();
            var selection = new Selection(selector, null);
            var first = new Item { IsEligible = true };
            var second = new Item();

            var picked = selection.Select(new List<ISelectable> { first, null, second }, true);

            Assert.Equal(new ISelectable[] { first, second }, picked);
            Assert.Equal(picked, selection);
            Assert.NotSame(selector, selection.ActiveSelector);
            Assert.True(((IHierarchicalSelector)selection.ActiveSelector).RestrictedToSubObjects);
            Assert.True(first.IsSelected && second.IsSelected);
            Assert.False(first.IsEligible);

            selection.Clear();

            Assert.Empty(selection);
            Assert.False(first.IsSelected || second.IsSelected);
        }
    }
}
