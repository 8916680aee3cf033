// Stand-in for Prism's Prism.IActiveAware.
using System;

namespace Prism
{
    /// <summary>
    /// An object told whether it is the active one of its region.
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
