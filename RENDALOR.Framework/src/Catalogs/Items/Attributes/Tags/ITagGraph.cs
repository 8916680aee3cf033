/*
 * A graph of Tags that takes Tag objects, or titles for which it returns Tags, and updates tags
 * from an InfoItem.
 */
using RENDALOR.Graphs;
using System.Collections.Generic;

namespace RENDALOR.Catalogs.Items.Attributes.Tags
{
    public interface ITagGraph : IGraph
    {
        IEnumerable<Tag> Tags { get; }
        void AddTags(IList<Tag> tags);
        List<Tag> AddTags(IList<string> tagTitles);
        void UpdateTags(InfoItem item, bool force = default);
    }
}
