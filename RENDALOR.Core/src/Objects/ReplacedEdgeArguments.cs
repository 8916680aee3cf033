/*
 * Event arguments that carry a graph edge that was replaced and the edge that took its place, both
 * fixed at construction.
 */
using RENDALOR.Events;

namespace RENDALOR.Objects
{
    public class ReplacedEdgeArguments : Arguments
    {
        public ReplacedEdgeArguments(IObjectGraphEdge replaced, IObjectGraphEdge replacement)
        {
            Replaced = replaced;
            Replacement = replacement;
        }

        public IObjectGraphEdge Replaced { get; }

        public IObjectGraphEdge Replacement { get; }
    }
}
