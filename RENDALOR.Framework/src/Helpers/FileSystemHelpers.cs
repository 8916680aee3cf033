using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace RENDALOR.Helpers
{
    /// <summary>
    /// File system tasks of the installer: shortcuts and the processes that hold files open.
    /// </summary>
    public static class FileSystemHelpers
    {
        /// <summary>
        /// Writes a Windows shortcut (.lnk) that starts target with the arguments.
        /// </summary>
        public static void CreateShortcut(string directory, string name, string description, string target, string iconPath, string arguments)
        {
            Directory.CreateDirectory(directory);
            dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
            dynamic shortcut = shell.CreateShortcut(Path.Combine(directory, name + ".lnk"));
            shortcut.Description = description;
            shortcut.TargetPath = target;
            shortcut.Arguments = arguments;
            if (!string.IsNullOrEmpty(iconPath)) shortcut.IconLocation = iconPath;
            shortcut.Save();
        }

        #region Restart Manager

        [StructLayout(LayoutKind.Sequential)]
        private struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)] public bool bRestartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        /// <summary>
        /// The processes that hold the file open, asked of the Windows restart manager; none where
        /// it cannot tell.
        /// </summary>
        public static Process[] GetProcessesLockingFile(string path)
        {
            var processes = new List<Process>();
            try
            {
                if (RmStartSession(out var handle, 0, Guid.NewGuid().ToString()) != 0) return processes.ToArray();
                try
                {
                    if (RmRegisterResources(handle, 1, new[] { path }, 0, null, 0, null) != 0) return processes.ToArray();
                    uint needed, count = 0, reasons = 0;
                    var result = RmGetList(handle, out needed, ref count, null, ref reasons);
                    if (result == 234 /* ERROR_MORE_DATA */ && needed > 0)
                    {
                        var infos = new RM_PROCESS_INFO[needed];
                        count = needed;
                        if (RmGetList(handle, out needed, ref count, infos, ref reasons) == 0)
                            for (var i = 0; i < count; i++)
                            {
                                try { processes.Add(Process.GetProcessById(infos[i].Process.dwProcessId)); }
                                catch (ArgumentException) { }
                            }
                    }
                }
                finally { RmEndSession(handle); }
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
            return processes.ToArray();
        }

        #endregion
    }
}
