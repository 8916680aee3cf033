/*
 * Defines an abstract Grasshopper component base on top of GHC_Keeper that adds a two-value worker
 * mode, background-run flags and a job reinitialization hook that subclasses must implement.
 */
using Grasshopper.Kernel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace RENDALOR.TelteRa.Grasshopper1.Components {
  public abstract class GHC_BackgroundWorker : GHC_Keeper {
    public enum WorkerMode {
      RunParallelFunctions,
      RunParallelTasks
    }

    /// <summary>
    /// Only subclasses can set these flags, and because they are virtual an override may compute
    /// them instead of storing them.
    /// </summary>
    protected internal virtual bool CanRunInBackground { get; protected set; }
    protected internal virtual bool RunInBackground { get; protected set; }

    protected GHC_BackgroundWorker(GH_InstanceDescription signature, GH_Exposure exposure, Bitmap icon, bool isObsolete = false) : base(signature, exposure, icon, isObsolete) {
    }

    public abstract void ReinitializeJobs(bool notify, bool expire);
  }
}
