/*
 * Reads XML documentation summaries, parameter text and return text for reflected members from the
 * documentation file beside their assembly. The extension calls first load and cache that file,
 * preferring a name ending in .API.xml over plain .xml. They then build the member's documentation
 * ID, such as M:Ns.Type.Method(System.Int32), and query its member element with XPath. Overloads
 * taking an XDocument skip the loading step.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;

namespace RENDALOR.Helpers;

public static class DocumentationHelpers {
    private const string DocumentStructure = @"/doc/members/member";
    /// <summary>
    /// Cache of loaded documents keyed by assembly full name, ignoring case. Only successful loads
    /// are stored, so a missing file is searched for again on every call.
    /// </summary>
    private static readonly ConcurrentDictionary<string, XDocument?> Documents = new ConcurrentDictionary<string, XDocument?>(StringComparer.OrdinalIgnoreCase);

    private static void Reset() {
        Documents.Clear();
    }

    private static XDocument? LoadDocumentation(Assembly assembly) {
        var path = assembly.FullName;
        if (!Documents.TryGetValue(path, out var document)) {
            if (!string.IsNullOrEmpty(assembly.Location)) {
                // Path.ChangeExtension replaces only the final extension, so Foo.dll becomes
                // Foo.API.xml here and Foo.xml below.
                var location = Path.ChangeExtension(assembly.Location, ".API.xml");

                if (File.Exists(location))
                    document = XDocument.Load(location);

                if (document == null) {
                    location = Path.ChangeExtension(assembly.Location, ".xml");
                    if (File.Exists(location))
                        document = XDocument.Load(location);
                }
            }

            if (document == null)
                return null;

            Documents[path] = document;
        }
        return document;
    }

    public static string? GetXmlDocumentation(this MemberInfo member) {
        var document = LoadDocumentation(member!.Module.Assembly);
        if (document != null) {
            return member.GetXmlDocumentation(document);
        }
        return null;
    }

    public static string? GetXmlDocumentation(this MemberInfo member, XDocument document) {
        // XPath string() returns an empty string when no element matches, so an undocumented
        // member yields "" rather than null.
        return document.XPathEvaluate($"string({DocumentStructure}[@name='{GetMemberElementName(member)}']/summary)").ToString().Trim();
    }

    private static string? GetMemberElementName(MemberInfo member) {
        if (member == null)
            return null;

        char memberPrefix = '\0';
        var memberName = "";
        Type? memberType = member as Type;

        // Types use their own full name. Other members append their name to the declaring type's
        // name, with nested '+' separators turned into dots.
        if (memberType != null)
            memberName = memberType.FullName;
        else
            memberName = member.DeclaringType?.FullName?.Replace('+', '.') + "." + member.Name;

        switch (member.MemberType) {
            case MemberTypes.NestedType:
            case MemberTypes.TypeInfo:
                if (member.MemberType == MemberTypes.NestedType)
                    memberName = memberName.Replace('+', '.');
                memberPrefix = 'T';
                break;
            case MemberTypes.Constructor:
            case MemberTypes.Method:
                if (member.MemberType == MemberTypes.Constructor)
                    memberName = memberName.Replace(".ctor", "#ctor");
                memberPrefix = 'M';
                string? parameters = string.Join(",",
                    ((MethodBase) member)
                    .GetParameters()
                    .Select((p) => {
                        return GetTypeName(p.ParameterType, p.ParameterType.ToString());
                    }));

                // Parameterless methods get no parentheses, e.g. M:Ns.Type.Run rather than
                // M:Ns.Type.Run().
                if (!string.IsNullOrEmpty(parameters))
                    memberName = memberName + "(" + parameters + ")";
                break;
            case MemberTypes.Property:
                memberPrefix = 'P';
                break;
            case MemberTypes.Field:
                memberPrefix = 'F';
                break;
            case MemberTypes.Event:
                memberPrefix = 'E';
                break;
        }

        if (string.IsNullOrEmpty(memberName))
            return null;

        return string.Format("{0}:{1}", memberPrefix, memberName);

    }

    /// <summary>
    /// Converts a runtime type name to documentation ID form. For example, List`1[System.Int32]
    /// loses its arity marker and becomes List{System.Int32}, and a by-reference System.Int32&amp;
    /// becomes System.Int32@.
    /// </summary>
    private static string GetTypeName(Type? type, string rawName) {
        var memberName = rawName;
        if (type != null && (type.IsGenericType || rawName.Contains("`"))) {
            if (type.IsGenericType)
                memberName = memberName.Replace(string.Format("`{0}", type.GenericTypeArguments.Length), "");
            else
                memberName = memberName.Remove(memberName.IndexOf("`", StringComparison.Ordinal), 2);

            memberName = memberName.Replace("[", "{");
            memberName = memberName.Replace("]", "}");
            // Restores array brackets that the previous swap turned into braces.
            memberName = memberName.Replace("{}", "[]");
        }

        memberName = memberName.Replace("&", "@");
        return memberName;
    }

    public static string? GetXmlDocumentation(this ParameterInfo parameter) {
        var document = LoadDocumentation(parameter.Member.Module.Assembly);
        if (document == null)
            return null;
        return parameter.GetXmlDocumentation(document);
    }

    public static string? GetXmlDocumentation(this ParameterInfo parameter, XDocument document) {
        // A return parameter, or one without a name, is answered from the <returns> element
        // instead of a <param> element.
        if (parameter.IsRetval || string.IsNullOrEmpty(parameter.Name))
            return document.XPathEvaluate($"string({DocumentStructure}[@name='{GetMemberElementName(parameter.Member)}']/returns)").ToString().Trim();

        return document.XPathEvaluate($"string({DocumentStructure}[@name='{GetMemberElementName(parameter.Member)}']/param[@name='{parameter.Name}'])").ToString().Trim();
    }
}
