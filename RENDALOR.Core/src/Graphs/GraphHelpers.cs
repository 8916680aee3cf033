/*
 * Graph rendering entry point; Render always throws NotImplementedException, so result is never
 * assigned.
 */
using RENDALOR.Reflection.Attributes;
using System;

namespace RENDALOR.Graphs
{
    public static class GraphHelpers
    {
        public static void Render(IGraph graph, [Default("")] string path, out string result)
        {
            throw new NotImplementedException("Can't export graphs in .NETStandard.");
        }
    }
}
