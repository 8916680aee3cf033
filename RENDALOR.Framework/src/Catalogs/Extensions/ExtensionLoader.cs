/*
 * Classifies target-framework moniker strings by host operating system. Fixed arrays list known
 * short names, long names, deprecated names and incompatible patterns. The derived per-OS arrays
 * are built from them once: Windows ranks .NET Framework names ahead of .NET Standard, and Linux
 * and macOS keep only .NET Standard. The static constructor detects the host once, and the members
 * without an OS argument use that result.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using RENDALOR.Helpers;
using RENDALOR.Reflection.Attributes;
using static System.Runtime.InteropServices.RuntimeInformation;

// ReSharper disable ExplicitCallerInfoArgument
// ReSharper disable BadNamespaceBracesIndentation

namespace RENDALOR.Catalogs.Extensions
{
    public static class ExtensionLoader
    {
        #region EMBEDDED STATICS

        /// <summary>
        /// Order matters: each derived array below is built with Where and Concat, which keep this
        /// relative order.
        /// </summary>
        internal static string[] OrderedFrameworks { get; } = 
            {
                "net48",
                "net472", 
                "net471", 
                "net47",                
                "net462",
                "net461",
                "netstandard2.0",
                "netstandard1.6", 
                "netstandard1.5",
                "netstandard1.4",
                "net46", 
                "netstandard1.3",     
                "net452",
                "net451", 
                "netstandard1.2",                
                "net45", 
                "netstandard1.1", 
                "netstandard1.0", 
                "net40", 
                "net4",
                "net35"
            };
        
        /// <summary>
        /// Has one entry fewer than OrderedFrameworks (no separate entry for net4), so positions in
        /// the two arrays line up only through v4.0.
        /// </summary>
        internal static string[] OrderedFrameworksLongForm { get; } =
            {
                ".NETFramework,Version=v4.8", 
                ".NETFramework,Version=v4.7.2", 
                ".NETFramework,Version=v4.7.1", 
                ".NETFramework,Version=v4.7", 
                ".NETFramework,Version=v4.6.2", 
                ".NETFramework,Version=v4.6.1",
                ".NETStandard,Version=v2.0",
                ".NETStandard,Version=v1.6",
                ".NETStandard,Version=v1.5",
                ".NETStandard,Version=v1.4",
                ".NETFramework,Version=v4.6", 
                ".NETStandard,Version=v1.3",
                ".NETFramework,Version=v4.5.2",
                ".NETFramework,Version=v4.5.1", 
                ".NETStandard,Version=v1.2",
                ".NETFramework,Version=v4.5", 
                ".NETStandard,Version=v1.1",
                ".NETStandard,Version=v1.0",
                ".NETFramework,Version=v4.0",
                ".NETFramework,Version=v3.5"
            };

        internal static string[] DeprecatedFrameworks { get; } =
            {
                "aspnet50",
                "aspnetcore50",
                "dnxcore50", 
                "dnx", 
                "dnx45",
                "dnx451",
                "dnx452", 
                "dotnet", 
                "dotnet50", 
                "dotnet51",
                "dotnet52", 
                "dotnet53", 
                "dotnet54", 
                "dotnet55", 
                "dotnet56", 
                "winrt"
            };

        /// <summary>
        /// Entries ending in an asterisk are handed, like the plain names, to the Matches helper in
        /// IsFramework.
        /// </summary>
        internal static string[] IncompatibleFrameworkMonikers { get; } =
            {
                "net40-client",
                "netcore*",
                "win*",
                "wp*",
                "uap*",
                "netcoreapp",
                "netcoreapp*",
                "Profile*",
                "portable-*",
                "sl*",
                "mono*",
                "xamarin*",
                "tizen*"
            };

        /// <summary>
        /// All 13 non-standard entries (net48 … net35) come first in their original order, then the
        /// 8 netstandard entries (2.0 … 1.0). Contains is case-sensitive, which works because every
        /// short name here is lowercase.
        /// </summary>
        public static string[] WindowsCompatibleFrameworks { get; } = OrderedFrameworks.Where(x => !x.Contains("standard")).Concat(OrderedFrameworks.Where(x => x.Contains("standard"))).ToArray();
        /// <summary>
        /// Keeps only the 8 netstandard entries.
        /// </summary>
        public static string[] LinuxCompatibleFrameworks { get; } = OrderedFrameworks.Where(x => x.Contains("standard")).ToArray();
        /// <summary>
        /// Returns the same array instance as Linux on every access.
        /// </summary>
        public static string[] MacOSCompatibleFrameworks => LinuxCompatibleFrameworks;
        /// <summary>
        /// The 16 deprecated names followed by the 13 incompatible patterns, 29 entries in total.
        /// </summary>
        public static string[] WindowsIncompatibleFrameworks { get; } = DeprecatedFrameworks.Concat(IncompatibleFrameworkMonikers).ToArray();
        /// <summary>
        /// Adds the 13 .NET Framework names, so a name such as net48 counts as incompatible
        /// anywhere but Windows.
        /// </summary>
        public static string[] LinuxIncompatibleFrameworks { get; } = WindowsIncompatibleFrameworks.Concat(OrderedFrameworks.Where(x => !x.Contains("standard"))).ToArray();
        public static string[] MacOSIncompatibleFrameworks => LinuxIncompatibleFrameworks;
        /// <summary>
        /// Same reordering as the short list, but tested against "Standard" with a capital S to
        /// match the long-form spelling.
        /// </summary>
        public static string[] WindowsLongFormFrameworks { get; } = OrderedFrameworksLongForm.Where(x => !x.Contains("Standard")).Concat(OrderedFrameworksLongForm.Where(x => x.Contains("Standard"))).ToArray();
        
        /// <summary>
        /// The members take the implicit values 0, 1 and 2, so Windows is 0 and a combined value
        /// such as Linux | MacOS (3) has no name. The switches below send it to their default
        /// branch and throw.
        /// </summary>
        [DataContract]
        [Flags]
        public enum OS
        {
            [EnumDescription("windows")] Windows,
            [EnumDescription("linux")] Linux,
            [EnumDescription("macos")] MacOS
        }

        private static OS CurrentOs { get; }

        /// <summary>
        /// Runs once per process. Any platform that is neither Windows nor OSX is treated as Linux.
        /// </summary>
        static ExtensionLoader()
        {
            CurrentOs = IsOSPlatform(OSPlatform.Windows) 
                            ? OS.Windows 
                            : IsOSPlatform(OSPlatform.OSX) 
                              ? OS.MacOS 
                              : OS.Linux;
        }

        public static bool IsFramework(string moniker) => IsFramework(moniker, CurrentOs);

        public static bool IsFramework(string moniker, OS os)
        {
            // Any moniker starting with "net" in any case, such as "NETCOREAPP3.1" or
            // "netstandard2.0", returns true here without consulting the lists or the OS.
            if (moniker.StartsWith("net", StringComparison.OrdinalIgnoreCase)) 
                return true;
            
            // Otherwise the result is true only if the Matches helper accepts one of the OS's
            // incompatible entries. For example, "sl5" is tested against each entry in turn,
            // including "sl*".
            return IncompatibleFrameworks(os).Any(f => moniker.Matches(f, false));
        }
        
        /// <summary>
        /// Hands out the shared cached array itself, so a caller that writes into it changes it for
        /// every later caller.
        /// </summary>
        public static string[] CurrentCompatibleFrameworks => CompatibleFrameworks(CurrentOs);

        public static string[] CompatibleFrameworks(OS os)
        {
            switch (os)
            {
                case OS.Windows:
                    return WindowsCompatibleFrameworks;
                case OS.Linux:
                    return LinuxCompatibleFrameworks;
                case OS.MacOS:
                    return MacOSCompatibleFrameworks;
                default:
                    throw new ArgumentOutOfRangeException(nameof(os), os, null);
            }
        }

        public static string[] CurrentIncompatibleFrameworks() => IncompatibleFrameworks(CurrentOs);

        public static string[] IncompatibleFrameworks(OS os)
        {
            switch (os)
            {
                case OS.Windows:
                    return WindowsIncompatibleFrameworks;
                case OS.Linux:
                    return LinuxIncompatibleFrameworks;
                case OS.MacOS:
                    return MacOSIncompatibleFrameworks;
                default:
                    throw new ArgumentOutOfRangeException(nameof(os), os, null);
            }
        }

        #endregion
    }
}
