/*
 * Forces a full garbage collection, running pending finalizers between two collections so objects
 * they release are also reclaimed.
 */
using System;
using System.Runtime.CompilerServices;

namespace RENDALOR.Helpers;

public static class DebugHelpers {
    public static void ForceGarbageCollection() {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
    }
    public static void WriteLine(Type callingType, string? message = null, [CallerMemberName] string? caller = null) {

    }
}
