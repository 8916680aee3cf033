/*
 * Exposes two Wait functions, marked by attributes as members of one function suite, that each
 * rebuild a Procedure holding a single wait action. Both replace the cached instance with a new
 * Procedure that keeps the previous identity, link the action as its default root, update the
 * simulation graph and return the same object through the out parameter.
 */
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Time;

namespace RENDALOR.Procedures.Actions
{
    public class WaitAction
    {
        private WaitAction() { }

        [FunctionSuite("{DED04210-9A8C-46A9-AD79-3CA9DB873E2B}", "Wait", "Wait", "Pauses the execution of a procedure.", 2, "Wait")]
        [FunctionSet("{0D0B5C22-0D3C-479C-93F8-BD081F5C087E}", "Wait Time", "Wait Time", "Waits a given a mount of time.", -1)]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSubcategory("29a37701-d91a-4ca0-94b3-fc6d6c1da35e")]
        [Function("{780BD965-C360-4FB5-8C5B-6E858014F649}", "Wait Time", "Wait", "")]
        public static void Wait([Hidden, Cached(true)] ref Procedure instance,
            [Default("Wait")]string alias,
            Time duration,
            out Procedure action)
        {
            // The old instance's identity is reused, or null when there is no instance, and its
            // alias is overwritten by the given one.
            instance = new Procedure(null, instance?.Identity) { Identity = { Alias = alias } };
            instance.AddDefaultRootLinkedVertex(new WaitTimeAction(duration, instance.Identity.Alias));
            instance.UpdateSimulationGraph(false);
            action = instance;
        }

        [FunctionSuite("{DED04210-9A8C-46A9-AD79-3CA9DB873E2B}")]
        [FunctionSet("{4FA1D148-ED55-4FC8-B88D-CEAE11DF9E73}", "Wait Sync", "Wait Sync", "Pauses a procedure until two or more procedures are synchronized.", 1)]
        [Function("{97E0FB0D-205C-4BA0-9AE9-02D1373E59AA}", "Wait Sync", "Wait", "")]
        public static void Wait([Hidden, Cached(true)] ref Procedure instance,
            [Default("Wait")]string alias,
            SyncSettings sync, out Procedure action)
        {
            // Only the default alias is extended: for example, a sync alias "A" gives "Wait for
            // A". A null alias throws here.
            if (alias.Equals("Wait"))
                alias += " for " + sync.Identity.Alias;

            instance = new Procedure(null, instance?.Identity) { Identity = { Alias = alias } };
            instance.AddDefaultRootLinkedVertex(new WaitSyncAction(sync, instance.Identity.Alias));
            instance.UpdateSimulationGraph(false);

            action = instance;
        }
    }
}
