using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Events;
using System;
using RENDALOR.UI.ViewModels.Catalogs;

namespace RENDALOR.UI.WPF.ViewModels.Catalogs
{
    /// <summary>
    /// Represents arguments passed, relation to a selected CatalogItem.
    /// </summary>
    /// <seealso cref="Events.Arguments" />
    public class CatalogItemSelectionArguments : Arguments
    {
        public CatalogItemSelectionArguments(VM_CatalogItem item, string[] tags, Exception exception)
        {
            Item = item?.CatalogItem;
            Tags = tags;
            Exception = exception;
        }

        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        /// <value>
        /// The item.
        /// </value>
        /// <seealso cref="CatalogItem" />
        public CatalogItem Item { get; set; }

        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        /// <value>
        /// The tags.
        /// </value>
        public string[] Tags { get; set; }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>
        /// The exception.
        /// </value>
        public Exception Exception { get; }
    }
}
