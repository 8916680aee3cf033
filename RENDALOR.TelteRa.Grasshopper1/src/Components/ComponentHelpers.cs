using Grasshopper.Kernel;
using RENDALOR.Alerts;
using RENDALOR.TelteRa.Grasshopper1.Resources;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// Names the parameters of components: a list or tree parameter's nickname is wrapped in the
    /// list or tree marks of <see cref="ParameterFormatting"/>, and undecorating strips them again.
    /// </summary>
    internal static class ComponentHelpers
    {
        public static void Decorate(IGH_Param param, bool isInput, string name, string nickname, bool useFullNames)
        {
            GetMarks(param.Access, out var prefix, out var suffix);
            param.Name = name;
            param.NickName = prefix + nickname + suffix;
        }

        public static void Undecorate(IGH_Param param, out string name, out string nickname)
        {
            GetMarks(param.Access, out var prefix, out var suffix);
            name = param.Name;
            nickname = param.NickName ?? string.Empty;
            if (prefix.Length > 0 && nickname.StartsWith(prefix)) nickname = nickname.Substring(prefix.Length);
            if (suffix.Length > 0 && nickname.EndsWith(suffix)) nickname = nickname.Substring(0, nickname.Length - suffix.Length);
        }

        public static GH_RuntimeMessageLevel ToGrasshopperLevel(AlertLevel level)
        {
            switch (level)
            {
                case AlertLevel.Error:
                    return GH_RuntimeMessageLevel.Error;
                case AlertLevel.Warning:
                    return GH_RuntimeMessageLevel.Warning;
                default:
                    return GH_RuntimeMessageLevel.Remark;
            }
        }

        /// <summary>
        /// Copies the data settings of a parameter onto the one that replaces it.
        /// </summary>
        public static void ClonePropertiesFrom(IGH_Param source, IGH_Param target)
        {
            target.Optional = source.Optional;
            target.DataMapping = source.DataMapping;
            target.Reverse = source.Reverse;
            target.Simplify = source.Simplify;
            target.WireDisplay = source.WireDisplay;
        }

        private static void GetMarks(GH_ParamAccess access, out string prefix, out string suffix)
        {
            prefix = suffix = string.Empty;
            if (access == GH_ParamAccess.list)
            {
                prefix = ParameterFormatting.ListPrefix ?? string.Empty;
                suffix = ParameterFormatting.ListSuffix ?? string.Empty;
            }
            else if (access == GH_ParamAccess.tree)
            {
                prefix = ParameterFormatting.TreePrefix ?? string.Empty;
                suffix = ParameterFormatting.TreeSuffix ?? string.Empty;
            }
        }
    }
}
