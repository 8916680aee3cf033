/*
 * Combines flag values into one enum value by joining their names with commas and parsing the
 * text, so [Read, Write] becomes Read | Write. Empty or null lists use @default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Helpers;

public static class EnumHelpers {
    public static T ConcatenateFlags<T>(this IList<T>? flags, out string concatenatedString, T @default = default) where T : struct, Enum {
        if (flags == null || flags.Count < 1) {
            flags = new List<T>() { @default };
        }

        concatenatedString = string.Join(",", flags.Select((g) => g.ToString()));

        Enum.TryParse(concatenatedString, out T result);

        return result;
    }
}
