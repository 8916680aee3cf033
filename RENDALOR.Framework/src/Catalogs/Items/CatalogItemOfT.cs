using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using NuGet.Protocol.Core.Types;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Catalogs.Items
{
    /// <summary>
    /// A catalog entry whose payload is of type T.
    /// </summary>
    [DataContract]
    public abstract class CatalogItem<T> : CatalogItem
    {
        protected CatalogItem() { }

        protected CatalogItem(string title, string description = "", string url = "", string illustration = "", Tag[] tags = null) : base(title, description, url, illustration, tags) { }

        protected CatalogItem(ItemIdentifier identity, string description = "", string url = "", string illustration = "", Tag[] tags = null) : base(identity, description, url, illustration, tags) { }

        protected CatalogItem(CatalogedAttribute attribute, Type type, Tag[] tags = null) : base(attribute, type, tags) { }

        protected CatalogItem(CatalogItem<T> clonee) : base(clonee) { }

        protected CatalogItem(IPackageSearchMetadata metadata) : base(metadata) { }
    }
}
