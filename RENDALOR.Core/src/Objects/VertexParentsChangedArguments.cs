/*
 * Event arguments that carry a vertex's parent references before and after a change, as two lists
 * that are stored by reference and not copied.
 */
using System.Collections.Generic;
using RENDALOR.Events;

namespace RENDALOR.Objects
{
    public class VertexParentsChangedArguments : Arguments
    {
        public VertexParentsChangedArguments(List<Reference> oldParents, List<Reference> newParents)
        {
            OldParents = oldParents;
            NewParents = newParents;
        }

        public List<Reference> OldParents { get; }

        public List<Reference> NewParents { get; }
    }
}
