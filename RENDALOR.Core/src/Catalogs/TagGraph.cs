/*
 * Keeps a graph of tags linked parent to child, with a title-keyed dictionary so a title resolves
 * to one stored Tag. The constructor seeds it from TagLibrary, and AddTags links each tag under
 * its parents or under the default root. UpdateTags fills an item's tags from its titles, and
 * GetSubGraph builds a graph from the ancestor chains of chosen tags.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Graphs;

namespace RENDALOR.Catalogs
{
    [DataContract]
    public class TagGraph : Graph<Tag, TagRelation, TagGraph>, ITagGraph
    {
        private Dictionary<string, Tag> _tagStore = new Dictionary<string, Tag>();

        public TagGraph()
        {
            IsThreadSafe = true;
            AddTags(TagLibrary.Initialize());
        }

        public IEnumerable<Tag> Tags
        {
            get { return Vertices; }
        }

        protected override bool AllowsParallelDefaultEdges
        {
            get { return false; }
        }

        [DataMember]
        private Dictionary<string, Tag> TagStore { get => _tagStore;
            set
            {
                // DataContract deserialization skips field initializers, so the store may be null
                // here.
                if (_tagStore == null) _tagStore = new Dictionary<string, Tag>();
                if (Equals(_tagStore, value)) return;
                foreach (var item in value)
                {
                    // Existing keys win, and an entry is stored only if AddVertex returns true,
                    // keeping the dictionary in step with the vertices.
                    if (_tagStore.TryGetValue(item.Key, out var existingItem)) continue;
                    if (!AddVertex(item.Value)) continue;
                    _tagStore[item.Key] = item.Value;
                }

                OnPropertyChanged(nameof(TagStore));
            }
        }

        /// <summary>
        /// If the specified item has no tags, it adds the tags named by its tag titles.
        /// </summary>
        public void UpdateTags(InfoItem item, bool force = false)
        {
            if (item.Tags != null)
            {
                // Only null or empty tag lists are replaced; empty TagTitles leaves Tags null,
                // since AddTags returns null.
                if (item.Tags.Any()) return;
            }
            item.Tags = AddTags(item.TagTitles);
        }

        public override bool AddVertex(Tag tag)
        {
            return base.AddVertex(tag);
        }

        public override bool RemoveVertex(Tag tag)
        {
            // Null is reported as removed; otherwise the title entry goes before the vertex.
            if (tag == null) return true;
            _tagStore.Remove(tag.Title);
            return base.RemoveVertex(tag);
        }        

        public void AddTags(IList<Tag> tags)
        {
            if (tags == null) return;
            if (!tags.Any()) return;

            foreach (var tag in tags)
            {
                // The first tag seen for a title keeps the slot, but later same-titled tags still
                // get edges.
                if (!_tagStore.ContainsKey(tag.Title)) _tagStore.Add(tag.Title, tag);
                if (tag.Parents != null && tag.Parents.Any())
                {
                    foreach (var parent in tag.Parents)
                    {
                        AddEdge(new TagRelation(parent, tag));
                    }
                }
                else
                {
                    // A parentless tag joins under the default root.
                    AddDefaultRootLinkedVertex(tag);
                }
            }
        }

        public List<Tag> AddTags(IList<string> tagTitles)
        {
            if (tagTitles == null) return null;
            if (!tagTitles.Any()) return null;
            var tags = tagTitles.Select(title =>
            {
                // Known titles reuse the stored Tag, so repeats map to one vertex; unknown titles
                // get a new Tag built from the title alone.
                if (_tagStore.TryGetValue(title, out var storedTag))
                {
                    return storedTag;
                }

                var newTag = new Tag(null, title, "", null, "");
                return newTag;
            }).ToList();


            AddTags(tags);
            return tags;
        }

        public override TagRelation CreateDefaultEdge(Tag source, Tag target) => new TagRelation(source, target);

        /// <inheritdoc />
        public TagGraph GetSubGraph(List<Tag> tags)
        {
            if (tags == null) return null;

            if (tags.Any() == false) return null;

            // The constructor seeds this graph from TagLibrary, so it holds library tags besides
            // the fetched edges.
            var res = new TagGraph();

            foreach (var tag in tags)
            {
                res.AddEdgeRange(RecursiveFetchParentEdges(tag));
            }

            return res;
        }

        private static List<TagRelation> RecursiveFetchParentEdges(Tag tag)
        {
            if (tag == null)
                return null;

            var res = new List<TagRelation>();

            // A parentless tag yields null, not an empty list. Example: C under B under A gives
            // B→C, then A→B.
            if (tag.Parents == null || tag.Parents.Any() == false) return null;
            foreach (var parentTag in tag.Parents)
            {
                res.Add(new TagRelation(parentTag, tag));
                var fetchedParents = RecursiveFetchParentEdges(parentTag);
                if (fetchedParents != null) res.AddRange(fetchedParents);
            }

            return res;
        }
    }
}
