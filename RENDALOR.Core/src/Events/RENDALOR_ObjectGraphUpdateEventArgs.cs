/*
 * Event arguments listing the parts changed by an object graph update; the list starts empty.
 */
using RENDALOR.Objects.Parts;
using System.Collections.Generic;

namespace RENDALOR.Events
{
    public class RENDALOR_ObjectGraphUpdateEventArgs : Arguments
    {
        public List<Part> ChangedObjects { get; set; } = new List<Part>();
    }
}
