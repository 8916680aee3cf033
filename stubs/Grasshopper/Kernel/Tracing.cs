// Stand-in for Grasshopper (the host program), not the real one: the kernel's assertion log and the
// marker interface of proxy parameters.
using System;
using System.Diagnostics;

namespace Grasshopper.Kernel
{
    /// <summary>Records a failed assertion under its id; the host shows these in its debug log.</summary>
    public static class Tracing
    {
        public static void Assert(Guid id, string message)
        {
            Trace.TraceWarning("Assertion {0}: {1}", id.ToString("B"), message);
        }
    }

    /// <summary>A parameter that stands in for another one and carries no name of its own.</summary>
    public interface IGH_ProxyParameter : IGH_Param
    {
    }
}
