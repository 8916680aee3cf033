/*
 * Holds the 39 ints of one curve record, stored as read.
 */
using System.Collections.Generic;

namespace RENDALOR.Geometry.Import.CSB
{
    internal class CurveData
    {
        public List<int> Metadata { get; } = new();
    }
}
