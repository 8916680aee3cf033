/*
 * View model over a catalog item that adds provider, group and free-form properties. The
 * constructor strips the provider tag's title from Title, then ParseProperties reads the group id
 * and alias from tags. ParseProperties also turns "key: value" lines of Description into
 * ExtensionProperties entries under PascalCase keys, storing a parsed unitized value when possible
 * and trimmed text otherwise. The IllustrationPath getter ensures the illustration through the
 * item's repository, but only while _isIllustrationPathChanging is false.
 */
using System;
using System.Linq;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Extensibility;
using System.Collections.Generic;
using RENDALOR.UI.ViewModels.Catalogs;
using System.Threading.Tasks;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    using ViewModels;
    using CatalogItem = RENDALOR.Catalogs.Items.CatalogItem;

    public class VM_ExtendedCatalogItem : VM_CatalogItem
    {
        #region Private fields
        private Guid? groupId;
        private String groupAlias;
        private VM_CatalogItemGroup group;
        #endregion

        #region Public properties

        public PropertyBag Properties { get; } = new PropertyBag();

        private Boolean _isIllustrationPathChanging = true;

        #endregion

        #region Constructor
        public VM_ExtendedCatalogItem(CatalogItem item) : base(item)
        {
            // A tag whose Parents is null counts as no match, so an item without a provider tag
            // keeps Provider null and Title unchanged.
            var provider = Tags.FirstOrDefault(t => t.Tag.Parents?.Contains(TopicTag.Provider) ?? false);
            if (provider != null)
            {
                Provider = provider.Title;
                // Replace removes every occurrence, e.g. Title "Foo Chair" with provider "Foo"
                // becomes "Chair".
                Title = Title.Replace(provider.Title, "").Trim();
            }

            // Virtual call from the constructor, so a derived override runs before the derived
            // constructor body has set its own fields.
            ParseProperties();
        }
        #endregion

        #region Public properties
        public String Provider { get; }

        public Guid? GroupId
        {
            get => groupId;
            protected set
            {
                if(Nullable.Equals(groupId, value)) return;
                groupId = value;
                OnPropertyChanged();
            }
        }

        public String GroupAlias
        {
            get => groupAlias;
            protected set
            {
                if (string.Equals(groupAlias,value,StringComparison.Ordinal)) return;
                groupAlias = value;
                OnPropertyChanged();
            }
        }

        public VM_CatalogItemGroup Group
        {
            get => group;
            set
            {
                if (Equals(group, value)) return;
                group = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When the flag is false, each read first asks the item to ensure its illustration before
        /// returning the base path.
        /// </summary>
        public override String IllustrationPath
        {
            get
            {
                if (!_isIllustrationPathChanging)
                {
                    var catalogItem = Item as CatalogItem;
                    catalogItem?.EnsureIllustration(catalogItem.Repository);
                }

                return base.IllustrationPath;
            }
        }
        #endregion

        protected virtual void ParseProperties()
        {
            var properties = Properties;
            if (properties.IsExtended)
                properties.ExtensionProperties.Clear();

            var group = Tags.FirstOrDefault(t => t.IsGroup);
            GroupId = group?.GroupId;

            var alias = Tags.FirstOrDefault(t => t.IsGroupAlias);
            GroupAlias = alias?.GroupAlias;

            if (string.IsNullOrEmpty(Description))
                return;

            // Only lines with a colon are kept; a trailing '\r' from CRLF text stays in the value
            // part.
            var lines = Description.Split('\n')
                .Where(l => l.Contains(':')).ToList();

            if (lines.Count < 1)
                return;

            var tmpProps = new KeyValuePair<String, Object>[lines.Count];
            // Each iteration writes only its own slot, so no locking is needed; skipped lines
            // leave a default pair whose key is null.
            Parallel.For(0, lines.Count, lineIndex =>
            {
                // Splits on every colon and uses only the first two pieces, so "Time: 10:30"
                // yields the value " 10".
                var colonSplit = lines[lineIndex].Split(':');
                if (colonSplit.Length > 1)
                {
                    if (string.IsNullOrWhiteSpace(colonSplit[0]))
                        return;

                    if (RENDALOR.Units.Helpers.TryParseUnitizedValue(colonSplit[1], false, out _, out var rawValue))
                    {
                        tmpProps[lineIndex] = new KeyValuePair<String, Object>(RENDALOR.Helpers.StringHelpers.ToPascalCase(colonSplit[0]), rawValue);
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(colonSplit[1]))
                        return;

                    tmpProps[lineIndex] = new KeyValuePair<String, Object>(RENDALOR.Helpers.StringHelpers.ToPascalCase(colonSplit[0]), colonSplit[1].Trim());
                }
            });

            for (var i = 0; i < tmpProps.Length; i++)
            {
                var prop = tmpProps[i];
                try
                {
                    // Copied in line order, so a key repeated on later lines keeps the last value.
                    // The catch swallows any other indexer exception as well.
                    properties.ExtensionProperties[prop.Key] = prop.Value;
                }
                catch { /*unset entries have no key*/}
            }
        }
    }
}
