/*
 * Specializes the generic graph for GenericVertex and GenericEdge, declaring parallel default
 * edges allowed and building default edges as plain GenericEdge instances, whose constructor
 * derives their alias.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace RENDALOR.Graphs
{
    [DataContract]
    public class GenericGraph : Graph<GenericVertex, GenericEdge, GenericGraph>
    {
        protected override bool AllowsParallelDefaultEdges => true;

        [JsonConstructor]
        public GenericGraph() { }

        public GenericGraph(GenericVertex root)
            : base(root) { }
        
        public override GenericEdge CreateDefaultEdge(GenericVertex source, GenericVertex target) => new GenericEdge(source, target);
    }
}
