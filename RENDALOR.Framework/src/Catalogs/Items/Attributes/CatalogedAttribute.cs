using RENDALOR.Catalogs.Items.Attributes.Tags;
using System;
using System.Collections.Generic;

namespace RENDALOR.Catalogs.Items.Attributes
{
    /// <summary>
    /// Marks a compiled type as a catalog item; the kind of catalog is given by the derived attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public abstract class CatalogedAttribute : Attribute
    {
        protected CatalogedAttribute(string id, string description, string url = "", string illustration = "")
        {
            Id = id;
            Description = description;
            URL = url;
            Illustration = illustration;
        }

        public string Id { get; }

        public string Description { get; }

        public string URL { get; }

        public string Illustration { get; }

        /// <summary>
        /// The tags the catalog item gets; those not in the catalog's tag graph are dropped.
        /// </summary>
        public List<Tag> Tags { get; } = new List<Tag>();
    }
}
