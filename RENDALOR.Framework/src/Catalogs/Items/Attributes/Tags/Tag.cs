using Newtonsoft.Json;
using RENDALOR.Graphs;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RENDALOR.Catalogs.Items.Attributes.Tags
{
    /// <summary>
    /// A keyword that sorts catalog items; a tag may hang under parent tags and be known by synonyms.
    /// </summary>
    [DataContract]
    public class Tag : InfoItem, IGraphItem<Tag>
    {
        [JsonConstructor]
        protected Tag() { }

        public Tag(Tag[] parents, string title, string description = "", string[] synonyms = null, string illustration = "") : base(title, description, illustration)
        {
            if (parents != null) Parents = new List<Tag>(parents);
            if (synonyms != null) Synonyms = new List<string>(synonyms);
        }

        protected Tag(Tag clonee) : base(clonee)
        {
            if (clonee.Parents != null) Parents = new List<Tag>(clonee.Parents);
            Synonyms = new List<string>(clonee.Synonyms);
        }

        [DataMember]
        public List<Tag> Parents { get; private set; }

        [DataMember]
        public List<string> Synonyms { get; private set; } = new List<string>();

        public override InfoItem Clone() => new Tag(this);

        Tag ICloneable<Tag>.Clone() => new Tag(this);
    }
}
