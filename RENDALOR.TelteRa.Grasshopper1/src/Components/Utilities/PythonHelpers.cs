using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Utilities
{
    /// <summary>
    /// Provides helper methods for Python operations.
    /// </summary>
    public static class PythonHelpers
    {
        private const string PythonHelpersSuite = "{8CA9DEB5-2760-4214-8B23-560F07AD8BCF}";

        /// <summary>
        /// Retrieves the installed Python versions and their corresponding paths.
        /// </summary>
        /// <param name="version">The list of Python versions.</param>
        /// <param name="path">The list of paths to the Python installations.</param>
        public static void GetInstalledPythonVersions(out List<Version> version, out List<string> path)
        {
            var versions = GetInstalledPythonVersions();

            // Both lists come from the same SortedList, so index i of version matches index i of
            // path, in ascending version order.
            version = versions.Select(v => v.Key).ToList();
            path = versions.Select(v => v.Value).ToList();
        }

        /// <summary>
        /// Runs the specified command using the provided executable and arguments.
        /// </summary>
        /// <param name="executable">The path to the executable.</param>
        /// <param name="command">The command to run.</param>
        /// <param name="arguments">The arguments to pass to the command.</param>
        /// <param name="run">Indicates whether to actually run the command or just print it, for debugging</param>
        /// <param name="output">The output of the command.</param>
        /// <param name="errors">Any errors that occurred during the command execution.</param>
        public static void RunCommand(
            [RENDALOR.Reflection.Attributes.Default] string executable,
            string command,
            [RENDALOR.Reflection.Attributes.Default] List<string> arguments,
            [RENDALOR.Reflection.Attributes.Default(false)]
            bool run,
            out string output,
            out string errors)
        {
            output = null;
            errors = null;
            // With run false, both outputs stay null and nothing is started. This lets the command
            // be wired up without executing it.
            if (!run)
            {
                return;
            }

            // A null argument list becomes an empty array, because the overload it reaches reads
            // arguments.Length.
            RunPythonCommand(out output, out errors, command, executable, arguments?.ToArray() ?? new string[0]);
        }

        /// <summary>
        /// Gets the installed Python versions.
        /// </summary>
        /// <returns>A sorted list of Python versions and their corresponding paths.</returns>
        public static SortedList<Version, string> GetInstalledPythonVersions(bool windowed = false)
        {
            var result = new SortedList<Version, string>();

            // Define registry paths
            var beginWith = "SOFTWARE\\Python\\PythonCore\\";
            RegistryKey machineHive = null, userHive = null;

            machineHive = Registry.LocalMachine.OpenSubKey(beginWith);
            userHive = Registry.CurrentUser.OpenSubKey(beginWith);

            // An empty list rather than null is returned when neither hive has a Python key.
            // Callers rely on Count being zero here.
            if (machineHive == null && userHive == null)
            {
                return result;
            }

            // Get registry subkeys
            var pythonVersions = machineHive?.GetSubKeyNames();
            var userPythonVersions = userHive?.GetSubKeyNames();
            var key = "ExecutablePath";
            // With windowed set, the lookup reads "WindowedExecutablePath" instead of
            // "ExecutablePath".
            if (windowed)
            {
                //default windowed executable
                key = "Windowed" + key;
            }


            // Iterate through the first registry hive
            for (var i = 0; i < pythonVersions?.Length; i++)
            {
                var install = pythonVersions[i];
                try
                {
                    // Read InstallPath registry key
                    using (var installPath = machineHive.OpenSubKey(install + "\\InstallPath\\"))
                    {
                        if (installPath == null)
                        {
                            continue;
                        }

                        // A missing value makes ToString throw a NullReferenceException, which is
                        // caught below, so that installation is silently skipped.
                        var path = installPath.GetValue(key).ToString();
                        // Version.Parse accepts only dotted numbers such as "3.11". A subkey named
                        // "3.11-32" throws and is skipped. A duplicate version makes Add throw, so
                        // the first entry found is kept.
                        result.Add(Version.Parse(install), path);
                    }
                }
                catch (Exception)
                {
                    // Ignored
                }
            }

            // Iterate through the second registry hive
            if (userHive == null)
            {
                // If CurrentUser has no Python key, only the LocalMachine entries are returned.
                return result;
            }

            pythonVersions = userPythonVersions?.ToArray();
            for (var i = 0; i < pythonVersions?.Length; i++)
            {
                var install = pythonVersions[i];
                try
                {
                    // Read InstallPath registry key
                    using (var installPath = userHive.OpenSubKey(install + "\\InstallPath\\"))
                    {
                        // Unlike the first loop, there is no null check here. A version without an
                        // InstallPath subkey throws and is skipped by the catch.
                        var path = installPath.GetValue(key).ToString();
                        // This runs after the LocalMachine loop, so a version present in both
                        // hives keeps the LocalMachine path. The Add for the CurrentUser duplicate
                        // throws and is ignored.
                        result.Add(Version.Parse(install), path);
                    }
                }
                catch (Exception)
                {
                    // Ignored
                }
            }

            return result;
        }


        /// <summary>
        /// Executes a Python command and captures the output and errors.
        /// </summary>
        /// <param name="output">The output of the command.</param>
        /// <param name="errors">Any errors that occurred during command execution.</param>
        /// <param name="command">The Python command to execute.</param>
        /// <param name="executable">The path to the Python executable. If not specified, the latest installed Python version will be used.</param>
        /// <param name="arguments">Additional arguments to pass to the Python command.</param>
        public static void RunPythonCommand(out string output, out string errors, string command, string executable = null, params string[] arguments)
        {
            if (string.IsNullOrEmpty(executable))
            {
                var versions = GetInstalledPythonVersions();

                // Prioritize LocalMachine registry over CurrentUser registry...
                if (versions.Count <= 0)
                {
                    // Without an explicit executable, having no registry entries at all is an
                    // error rather than a silent no-op.
                    throw new FileNotFoundException("Python is not installed on this computer.");
                }

                // Get the latest Python version installed on the computer
                var latest = versions.Last();
                executable = latest.Value;
            }
            else
            {
                // An explicit executable must be an existing file path. A bare command name found
                // only through PATH is rejected here.
                if (!File.Exists(executable))
                {
                    throw new FileNotFoundException("Python executable not found at the specified location: " + executable);
                }
            }

            RunCommand(out output, out errors, executable, command, arguments);
        }

        /// <summary>
        /// Runs a command with the specified arguments.
        /// </summary>
        /// <param name="output">The output of the command.</param>
        /// <param name="errors">The errors generated by the command.</param>
        /// <param name="executable">The path to the executable file.</param>
        /// <param name="command">The command to be executed.</param>
        /// <param name="arguments">The arguments for the command.</param>
        public static void RunCommand(out string output, out string errors, string executable, string command, params string[] arguments)
        {
            // Arguments are trimmed and joined with single spaces, with no quoting. An argument
            // that contains spaces is split into several by the target process.
            var argsJoined = arguments.Length > 0 ? string.Join(" ", arguments.Select(a => a.Trim())) : "";

            command = command + " " + argsJoined;

            var pr = new Process
            {
                StartInfo =
                {
                    FileName = executable,
                    Arguments = command.Trim(),
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };

            // sb interleaves stdout and stderr in arrival order, and is used only for the console
            // echo.
            var sb = new StringBuilder();
            var outputB = new StringBuilder();
            var errorsB = new StringBuilder();

            void Wd(object sender, DataReceivedEventArgs args)
            {
                // Data is null on the final end-of-stream event, so AppendLine adds one empty line
                // at the end.
                outputB.AppendLine(args.Data);
                lock (sb) sb.AppendLine(args.Data);
            }

            void We(object sender, DataReceivedEventArgs args)
            {
                errorsB.AppendLine(args.Data);
                lock (sb) sb.AppendLine(args.Data);
            }

            pr.OutputDataReceived += Wd;
            pr.ErrorDataReceived += We;
            pr.Start();
            pr.BeginOutputReadLine();
            pr.BeginErrorReadLine();
            // WaitForExit must come after BeginOutputReadLine and BeginErrorReadLine. Both streams
            // are then drained asynchronously, so a full pipe cannot block the child process. This
            // call also waits for the redirected streams to reach end of stream.
            pr.WaitForExit();
            pr.Dispose();

            if (sb.Length > 0)
            {
                Console.WriteLine(sb);
            }

            output = outputB.ToString();
            errors = errorsB.ToString();
        }
    }
}
