using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RENDALOR.Helpers
{
    /// <summary>
    /// Text helpers: display names of identified objects, case conventions and wildcard matching.
    /// </summary>
    public static class StringHelpers
    {
        /// <summary>
        /// The alias of an identified object, else the fallback, else the type name; with state the
        /// type name is added after an alias or fallback.
        /// </summary>
        public static string ToStringFromAlias(this object obj, string fallback = null, bool withState = false)
        {
            var typeName = obj?.GetType().Name ?? "null";
            var alias = (obj as IIdentifiable)?.Identity?.Alias;
            if (string.IsNullOrEmpty(alias)) alias = fallback;
            if (string.IsNullOrEmpty(alias)) return typeName;
            return withState ? $"{alias} ({typeName})" : alias;
        }

        /// <summary>
        /// Splits text into words at spaces, underscores, hyphens, dots and lower-to-upper case
        /// changes, so "someName_here" gives "some", "Name", "here".
        /// </summary>
        private static List<string> SplitWords(string text)
        {
            var words = new List<string>();
            var current = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == ' ' || c == '_' || c == '-' || c == '.')
                {
                    if (current.Length > 0) { words.Add(current.ToString()); current.Clear(); }
                    continue;
                }
                if (char.IsUpper(c) && current.Length > 0 && (char.IsLower(text[i - 1]) || (i + 1 < text.Length && char.IsLower(text[i + 1]) && char.IsUpper(text[i - 1]))))
                {
                    words.Add(current.ToString());
                    current.Clear();
                }
                current.Append(c);
            }
            if (current.Length > 0) words.Add(current.ToString());
            return words;
        }

        private static string Capitalize(string word) => word.Length == 0 ? word : char.ToUpperInvariant(word[0]) + word.Substring(1);

        public static string ApplyStringConvention(this string text, StringConvention convention)
        {
            if (text == null) return null;
            if (convention.HasFlag(StringConvention.Unconcatenate)) text = string.Join(" ", SplitWords(text));
            if (convention.HasFlag(StringConvention.Pascal)) return string.Concat(SplitWords(text).Select(Capitalize));
            if (convention.HasFlag(StringConvention.Camel))
            {
                var pascal = string.Concat(SplitWords(text).Select(Capitalize));
                return pascal.Length == 0 ? pascal : char.ToLowerInvariant(pascal[0]) + pascal.Substring(1);
            }
            if (convention.HasFlag(StringConvention.Snake)) return string.Join("_", SplitWords(text).Select(w => w.ToLowerInvariant()));
            if (convention.HasFlag(StringConvention.Kebab)) return string.Join("-", SplitWords(text).Select(w => w.ToLowerInvariant()));
            if (convention.HasFlag(StringConvention.Concatenation)) return string.Concat(SplitWords(text));
            if (convention.HasFlag(StringConvention.Start)) return string.Join(" ", text.Split(' ').Select(Capitalize));
            if (convention.HasFlag(StringConvention.Sentence)) return text.Length == 0 ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
            if (convention.HasFlag(StringConvention.Upper)) return text.ToUpperInvariant();
            if (convention.HasFlag(StringConvention.Lower)) return text.ToLowerInvariant();
            return text;
        }

        public static string ToSentenceCase(this string text) => text.ApplyStringConvention(StringConvention.Sentence);

        public static string ToStartCase(this string text) => text.ApplyStringConvention(StringConvention.Start);

        public static string ToPascalCase(this string text) => text.ApplyStringConvention(StringConvention.Pascal);

        public static string ToConcatenated(this string text) => text.ApplyStringConvention(StringConvention.Concatenation);

        public static bool ContainsChar(this string text, char value) => text.IndexOf(value) >= 0;

        /// <summary>
        /// Whether the text matches the pattern, without regard to case; '*' stands for any run of
        /// characters and '?' for one. With allowPartial the pattern may match any part of the text.
        /// </summary>
        public static bool Matches(this string text, string pattern, bool allowPartial)
        {
            if (text == null || pattern == null) return false;
            var expression = Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".");
            if (!allowPartial) expression = "^" + expression + "$";
            return Regex.IsMatch(text, expression, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        public static bool Contains(string text, string value, StringComparison comparison)
            => text != null && value != null && text.IndexOf(value, comparison) >= 0;

        /// <summary>
        /// EndsWith without regard to case or culture.
        /// </summary>
        public static bool InvEndsWith(this string text, string value)
            => text != null && value != null && text.EndsWith(value, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// The EnumDescription text of an enumeration value, else its name.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttributes(typeof(Reflection.Attributes.EnumDescriptionAttribute), false).FirstOrDefault() as Reflection.Attributes.EnumDescriptionAttribute;
            return attribute?.Description ?? value.ToString();
        }

        public static string ToLowerCase(string text) => text.ApplyStringConvention(StringConvention.Lower);

        public static string ToCamelCase(this string text) => text.ApplyStringConvention(StringConvention.Camel);

        /// <summary>
        /// A type's display name, followed by the object's alias in quotes when asked for and set.
        /// </summary>
        public static string TypeToString(bool withAlias, string typeName, string alias)
            => withAlias && !string.IsNullOrEmpty(alias) ? $"{typeName} \"{alias}\"" : typeName;

        /// <summary>
        /// Unescapes quotes, so \" becomes ".
        /// </summary>
        public static string RemoveEscapedQuotes(string text) => text?.Replace("\\\"", "\"");

        /// <summary>
        /// The longest start the texts share, cut back to a whole word and trimmed.
        /// </summary>
        public static string FindCommonRoot(IEnumerable<string> texts)
        {
            var list = texts?.Where(t => t != null).ToList();
            if (list == null || list.Count == 0) return string.Empty;
            var length = list.Min(t => t.Length);
            var common = 0;
            while (common < length && list.All(t => char.ToUpperInvariant(t[common]) == char.ToUpperInvariant(list[0][common]))) common++;
            var root = list[0].Substring(0, common);
            if (common < list[0].Length && common > 0 && !char.IsWhiteSpace(list[0][common]))
            {
                var lastSpace = root.LastIndexOf(' ');
                root = lastSpace < 0 ? root : root.Substring(0, lastSpace);
            }
            return root.Trim();
        }

        /// <summary>
        /// The number of single-character insertions, deletions and substitutions that turn one
        /// text into the other.
        /// </summary>
        public static int LevenshteinDistance(this string first, string second)
        {
            first = first ?? string.Empty;
            second = second ?? string.Empty;
            var previous = Enumerable.Range(0, second.Length + 1).ToArray();
            for (var i = 1; i <= first.Length; i++)
            {
                var current = new int[second.Length + 1];
                current[0] = i;
                for (var j = 1; j <= second.Length; j++)
                {
                    var cost = first[i - 1] == second[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                previous = current;
            }
            return previous[second.Length];
        }

        /// <summary>
        /// A name made of the text's allowed characters only (any where allowedChars is null), each
        /// other character dropped or put as the replacement, cut to maxLength; the fallback where
        /// nothing is left; a number appended, counting from firstIndex, while the name is among the
        /// existing ones (compared with or without regard to case).
        /// </summary>
        public static string EnsureIsSafeAndUnique(string text, string fallback, string allowedChars, int maxLength, IEnumerable<string> existing, string replacement = null, int firstIndex = 0, bool caseSensitive = true)
        {
            var safe = new StringBuilder();
            foreach (var c in text ?? string.Empty)
            {
                if (allowedChars == null || allowedChars.IndexOf(c) >= 0) safe.Append(c);
                else if (replacement != null) safe.Append(replacement);
            }
            var name = safe.ToString();
            if (name.Length == 0) name = fallback ?? string.Empty;
            if (name.Length > maxLength) name = name.Substring(0, maxLength);

            var comparer = caseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;
            var taken = new HashSet<string>(existing ?? Enumerable.Empty<string>(), comparer);
            var unique = name;
            for (var index = firstIndex; taken.Contains(unique); index++)
            {
                var suffix = index.ToString(CultureInfo.InvariantCulture);
                unique = (name.Length + suffix.Length > maxLength ? name.Substring(0, Math.Max(0, maxLength - suffix.Length)) : name) + suffix;
            }
            return unique;
        }

        public static void OpenInBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
