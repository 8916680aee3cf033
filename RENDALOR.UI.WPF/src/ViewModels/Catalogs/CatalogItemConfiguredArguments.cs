using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Events;
using System;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    /// <summary>
    /// Represents arguments passed, relation to a configured CatalogItem.
    /// </summary>
    /// <seealso cref="Events.Arguments" />
    public class CatalogItemConfiguredArguments : Arguments
    {
        public CatalogItemConfiguredArguments(ICataloguable item)
        {
            Item = item;
        }

        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        /// <seealso cref="CatalogItem" />
        public ICataloguable Item { get; set; }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>
        /// The exception.
        /// </value>
        public Exception Exception { get; }
    }
}
