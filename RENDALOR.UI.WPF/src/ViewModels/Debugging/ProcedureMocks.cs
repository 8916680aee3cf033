using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units.Time;

namespace RENDALOR.UI.WPF.ViewModels.Debugging
{
    /// <summary>
    /// Sample procedures for the debugging screens.
    /// </summary>
    public static class ProcedureMocks
    {
        /// <summary>
        /// A small procedure of two waits, enough to fill the procedure editor in the property grid.
        /// </summary>
        public static Procedure Create()
        {
            return new Procedure("Mock procedure",
                                 new WaitTimeAction(new Time((s)1.0), "First wait"),
                                 new WaitTimeAction(new Time((s)2.0), "Second wait"));
        }
    }
}
