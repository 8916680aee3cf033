/*
 * Converts an object to a Type known only at run time. TryTypeCast returns an exact type match
 * unchanged. Otherwise it closes the generic Cast<T> over the target, caches that method per type,
 * and invokes it. Cast uses a dynamic conversion, so a boxed int 5 cast to typeof(long) yields 5L.
 * Any failure reports false with a null result.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace RENDALOR.Helpers;

public static class DynamicHelpers {
    public static object? TypeCast(object? @object, Type target) {
        object? result = null;

        TryTypeCast((dynamic?)@object, target, out result);

        return result;
    }

    public static bool TryTypeCast(object? @object, Type target, out object? result) {
        var success = false;
        result = null;

        if (@object == null)
            return false;

        if (((dynamic)@object).GetType() == target) {
            result = @object;
            return true;
        }

        try {
            if (!CastMethodCache.TryGetValue(target, out var castMethodGeneric)) {
                CastMethodCache[target] = castMethodGeneric = CastMethod.MakeGenericMethod(target);
            }

            // Exceptions thrown by Cast arrive wrapped by Invoke and are caught below.
            result = castMethodGeneric.Invoke(null, new[] { @object });
            success = true;
        } catch {
            success = false;
        }
        return success;
    }

    public static T Cast<T>(object? @object) {
        return (T)(dynamic?)@object;
    }

    private static MethodInfo CastMethod { get; } = typeof(DynamicHelpers).GetTypeInfo().GetDeclaredMethod("Cast")!;

    private static readonly ConcurrentDictionary<Type, MethodInfo> CastMethodCache =
        new ConcurrentDictionary<Type, MethodInfo>();
}
