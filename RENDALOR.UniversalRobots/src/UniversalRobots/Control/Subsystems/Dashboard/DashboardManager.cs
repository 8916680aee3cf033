/*
 * Backs up, restores and loads programs on a robot controller over SCP, using the address and
 * credentials held by the instance. A backup downloads a fixed set of remote folders and files
 * into a local folder that mirrors their remote paths, and a restore uploads such a folder back to
 * the controller's root. Loading takes each export result and finds its single script file. It
 * wraps the script in a zipped project description, stops the controller, uploads both files,
 * loads the project and, if asked, plays it. Each operation opens its own SCP client, so
 * NetworkIdentity and Credentials must be set before any of them is called.
 */
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Control.Subsystems.Storage;
using RENDALOR.Helpers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Tasks;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Dashboard
{
    /// <summary>
    /// Represents a subsystem that provides control over the dashboard of a <see cref="IController"/>.
    /// </summary>
    [DataContract]
    [ControllerCapabilityImplementation("Dashboard", "Controller administration via Dashboard.", typeof(URController), "3.1", true)]
    public partial class DashboardManager : IRemoteControllerSubsystem<IPAddress, NetworkCredential>, IBackupCapableSubsystem, ILoadingCapableSubsystem
    {
        /// <summary>
        /// Shared by the backup paths below and exposed as RemoteBackupDirectory; joined paths such
        /// as "{RemoteRootDirectory}/.urcaps" keep both slashes.
        /// </summary>
        private const string RemoteRootDirectory = "/root/";

        /// <summary>
        /// Gets the default local directory where backups are to be placed.
        /// </summary>
        public string LocalBackupDirectory { get; set; }


        // *** Backup ***

        /// <inheritdoc />
        /// <param name="destination">Defines path where backup will be placed.
        /// If not specified, <see cref="LocalBackupDirectory"/> is used to prepend the search pattern.</param>
        /// <param name="alias">Defines the name of backup folder. Defaults to the controller alias and current time.</param>
        public async Task<bool> TryBackupAsync(string destination, string alias = null, CancellationToken? cancel = null, BackgroundProgress progress = null)
        {
            // ScpClient calls are synchronous, so the whole backup runs on a thread-pool thread.
            return await Task.Run(() =>
            {
                bool success = true;

                // A null or empty destination falls back to LocalBackupDirectory.
                destination = DefaultIfNullOrEmpty(destination, LocalBackupDirectory);
                // The default folder name is the controller alias plus the UTC time, with literal
                // h, m and s after the hours, minutes and seconds, for example "...14h05m09s".
                alias = DefaultIfNullOrEmpty(alias, $"{Controller.Identity.Alias} {DateTime.UtcNow:yyyy MM dd HH\\hmm\\mss\\s}");

                // DirectoryInfo does not create anything here; the folders come into being as
                // BackupDirectory creates each mirrored path with its parents.
                var localRoot = new DirectoryInfo(Path.Combine(destination, alias));

                using (ScpClient scpClient = new ScpClient(NetworkIdentity.ToString(), Credentials.UserName, Credentials.Password))
                {
                    scpClient.Connect();

                    // With &=, success stays false once any step returns false; the helpers return
                    // true or throw, and a throw faults the task.
                    success &= BackupDirectory(scpClient, localRoot, $"{RemoteRootDirectory}/.urcaps", progress);
                    success &= BackupDirectory(scpClient, localRoot, $"{RemoteRootDirectory}/flightreports", progress);
                    // The local parent folder for this file, localRoot/root, already exists
                    // because the .urcaps call created it along with its parents, so the order of
                    // these calls matters.
                    success &= BackupFile(scpClient, localRoot, $"{RemoteRootDirectory}/log_history.txt", progress);

                    success &= BackupFile(scpClient, localRoot, $"{RemoteRootDirectory}/metadata.n3", progress);
                    success &= BackupFile(scpClient, localRoot, $"{RemoteRootDirectory}/histogram.properties", progress);

                    success &= BackupDirectory(scpClient, localRoot, $"{RemoteRootDirectory}/.urcontrol", progress);
                    // The loading settings' RootPath is mirrored under the backup folder in the
                    // same way as the paths under /root.
                    success &= BackupDirectory(scpClient, localRoot, DefaultSettings.RootPath, progress);
                }

                return success;
            });
        }

        /// <inheritdoc />
        public string RemoteBackupDirectory => RemoteRootDirectory;

        /// <inheritdoc />
        /// <param name="path">A backup folder, laid out as the controller's file system from its
        /// root, as <see cref="TryBackupAsync"/> writes it.</param>
        public async Task<bool> TryRestoreAsync(string path, CancellationToken? cancel = null, BackgroundProgress progress = null)
        {
            // Runs on a thread-pool thread because the SCP upload is synchronous; the result is
            // true unless the connection or upload throws.
            return await Task.Run(() =>
            {
                using (ScpClient scpClient = new ScpClient(NetworkIdentity.ToString(), Credentials.UserName, Credentials.Password))
                {
                    scpClient.Connect();
                    // The folder is uploaded onto "/", so its root/.urcaps subfolder lands back on
                    // /root/.urcaps, matching the layout that TryBackupAsync writes.
                    scpClient.Upload(new DirectoryInfo(path), "/");
                }

                return true;
            });
        }

        /// <summary>
        /// Mirrors remotePath under localRoot, creates that folder and its parents, then downloads
        /// the remote folder into it; returns true or throws.
        /// </summary>
        private static bool BackupDirectory(ScpClient scpClient, DirectoryInfo localRoot,
            string remotePath, BackgroundProgress progress)
        {
            if (progress != null) scpClient.Downloading += (sender, args) => OnDownloadProgress(args, progress);

            var localPath = GetLocalPath(localRoot, remotePath);
            DirectoryInfo localDir = Directory.CreateDirectory(localPath);
            scpClient.Download(remotePath, localDir);

            return true;
        }

        /// <summary>
        /// Downloads one remote file to its mirrored local path; the parent folder must already
        /// exist.
        /// </summary>
        private static bool BackupFile(ScpClient scpClient, DirectoryInfo localRoot,
            string remotePath, BackgroundProgress progress)
        {
            if (progress != null) scpClient.Downloading += (sender, args) => OnDownloadProgress(args, progress);

            var localPath = GetLocalPath(localRoot, remotePath);

            scpClient.Download(remotePath, new FileInfo(localPath));

            return true;
        }

        /// <summary>
        /// Each event resets the progress window to the current file's size and reports its bytes
        /// so far, so the bar follows one file at a time rather than the whole backup.
        /// </summary>
        private static void OnDownloadProgress(ScpDownloadEventArgs args, BackgroundProgress progress)
        {
            progress.ResizeWindow(Convert.ToDouble(args.Size));
            progress.ReportProgress(Convert.ToDouble(args.Downloaded));
        }

        private static string DefaultIfNullOrEmpty(string value, string @default)
        {
            return !string.IsNullOrEmpty(value) ? value : @default;
        }

        /// <summary>
        /// Leading slashes are trimmed because Path.Combine drops localRoot when the second part is
        /// rooted; "/programs/" becomes "programs/" under localRoot.
        /// </summary>
        private static string GetLocalPath(DirectoryInfo localRoot, string remotePath)
        {
            return Path.Combine(localRoot.FullName, remotePath.TrimStart('/'));
        }


        // *** IControllerSubsystem ***

        public DashboardManager() : this(null, null)
        {
        }

        /// <summary>
        /// Without credentials the controller's <see cref="DefaultUser"/> logs in.
        /// </summary>
        public DashboardManager(IPAddress networkIdentity, NetworkCredential credentials)
        {
            NetworkIdentity = networkIdentity;
            // Without credentials the instance logs in as DefaultUser.
            Credentials = credentials ?? DefaultUser;
        }

        /// <inheritdoc />
        [DataMember]
        public IController Controller { get; set; }

        /// <summary>
        /// Gets the IP address of the controller.
        /// </summary>
        [DataMember]
        public IPAddress NetworkIdentity { get; private set; }

        /// <summary>
        /// Gets the login credentials.
        /// </summary>
        public static readonly NetworkCredential DefaultUser = new NetworkCredential("root", "<password>");

        /// <summary>
        /// Gets the login credentials.
        /// </summary>
        [DataMember]
        public NetworkCredential Credentials { get; private set; }

        /// <inheritdoc />
        public IControllerSubsystem Clone()
        {
            return new DashboardManager(NetworkIdentity, Credentials);
        }

        /// <inheritdoc cref="IRemoteControllerSubsystem.TrySetNetworkIdentity(string)" />
        /// <remarks>Only addresses are considered; ports are ignored.</remarks>
        public bool TrySetNetworkIdentity(string hint)
        {
            // Any port in the hint is parsed and then discarded.
            if (RemoteControllerSubsystemHelpers.TryParseIPAndPort(this, hint, out IPAddress ip, out _))
                return TrySetNetworkIdentity(ip);

            return false;
        }

        /// <inheritdoc cref="IRemoteControllerSubsystem{IPAddress, NetworkCredential}.TrySetNetworkIdentity(IPAddress)" />
        public bool TrySetNetworkIdentity(IPAddress identity)
        {
            NetworkIdentity = identity;
            // A null address is still stored, but it is reported as a failure.
            return NetworkIdentity != null;
        }

        /// <inheritdoc />
        public bool TrySetCredentials(NetworkCredential credentials)
        {
            Credentials = credentials;
            // As with the address, null is stored but reported as a failure.
            return Credentials != null;
        }


        /// <summary>
        /// A single static instance is shared by all managers, and TryLoadProcedureAsync swaps its
        /// BasePath while loading each item.
        /// </summary>
        private static readonly ProcedureLoadingSettings _defaultSettings = new ProcedureLoadingSettings("/programs/");

        /// <inheritdoc />
        public ProcedureLoadingSettings DefaultSettings => _defaultSettings;

        /// <summary>
        /// Provides embedded program version.
        /// </summary>
        protected virtual string ProgramVersion { get; }

        /// <inheritdoc />
        public async Task<bool> TryLoadProcedureAsync(List<ProcedureExportResult> sources, ProcedureLoadingSettings settings = null, bool autoRun = false, CancellationToken? cancel = null, BackgroundProgress progress = null)
        {
            // Without settings the shared defaults are used, so the BasePath swap below mutates
            // that shared instance.
            if (settings == null) settings = DefaultSettings;

            foreach (ProcedureExportResult item in sources)
            {
                // The BasePath is saved and then replaced by the item's export root so that
                // GetUploadPath maps the local script relative to that root; it is restored after
                // the upload.
                string basePath = settings.BasePath;
                settings.BasePath = item.RootPath;

                FileInfo scriptFile = GetScriptFile(item.Paths);
                string remoteScriptPath = settings.GetUploadPath(scriptFile.FullName);
                // The project sits next to the script under the same name, so a.script gives
                // a.urp.
                string remoteProjectPath = Path.ChangeExtension(remoteScriptPath, ".urp");
                // The project XML names the program after the file without extension and points it
                // at the remote script path, then passes it to SerializationHelpers.Zip.
                byte[] projectData = SerializationHelpers.Zip(SerializeToXml(new URScriptProgram(
                    Path.GetFileNameWithoutExtension(remoteProjectPath),
                    remoteScriptPath,
                    ProgramVersion)), null);

                using (var dashboardClient = new RENDALOR_DashboardClient(NetworkIdentity))
                using (var scpClient = new ScpClient(NetworkIdentity.ToString(), Credentials.UserName, Credentials.Password))
                using (var projectStream = new MemoryStream(projectData))
                {
                    // Relative weights of the three phases: for each item the progress window
                    // grows by 10 + 1 + 1 = 12.
                    double
                        projectProgressEstimate = 10,
                        scriptProgressEstimate = 1,
                        sshSessionProgressEstimate = 1;

                    if (progress != null) progress.ResizeWindow(progress.Window + projectProgressEstimate + scriptProgressEstimate + sshSessionProgressEstimate);

                    progress?.ReportProgress(0);
                    // The running program is stopped before its files are overwritten; loading
                    // happens only after both uploads finish, and play happens only after loading.
                    await dashboardClient.Stop();
                    scpClient.Connect();

                    progress?.ReportProgress(projectProgressEstimate);
                    await Task.Run(() =>
                    {
                        scpClient.Upload(projectStream, remoteProjectPath);
                        scpClient.Upload(scriptFile, remoteScriptPath);
                    });
                    progress?.ReportProgress(scriptProgressEstimate);

                    await dashboardClient.Load(remoteProjectPath);
                    progress?.ReportProgress(sshSessionProgressEstimate);

                    if (autoRun)
                        await dashboardClient.Play();
                }

                settings.BasePath = basePath;
            }

            return true;
        }

        /// <inheritdoc />
        Task<bool> ILoadingCapableSubsystem.TryLoadProcedureAsync(List<ProcedureExportResult> sources, ProcedureLoadingSettings settings, CancellationToken? cancel, BackgroundProgress progress)
            => TryLoadProcedureAsync(sources, settings, false, cancel, progress);

        /// <summary>
        /// An unambiguous .script path among the sources wins, and two or more of them throw.
        /// Otherwise each source is checked in order: a directory counts only through its sole
        /// file, and SingleOrDefault throws when it holds several. The first .script file found is
        /// returned, and the method throws if there is none.
        /// </summary>
        private static FileInfo GetScriptFile(IEnumerable<string> sources)
        {
            var paths = sources
                .Where(s => s.EndsWith(".script", StringComparison.InvariantCultureIgnoreCase))
                .ToList();

            if (paths.Count == 1) return new FileInfo(paths[0]);
            if (paths.Count > 1) throw new ProgramLoadingAlert(AlertLevel.Error, "Program loading failed", "Multiple programs were found at the specified location.");

            foreach (var path in sources)
            {
                var file = IsDirectory(path)
                    ? new DirectoryInfo(path).GetFiles().SingleOrDefault()
                    : new FileInfo(path);

                if (file != null && file.Extension.Equals(".script", StringComparison.InvariantCultureIgnoreCase))
                    return file;
            }
            throw new ProgramLoadingAlert(AlertLevel.Error, "Program loading failed", "No eligible file was found at the specified location.");
        }

        private static bool IsDirectory(string source)
        {
            // File.GetAttributes throws when the path does not exist, so every source scanned must
            // be present on disk.
            return File.GetAttributes(source).HasFlag(FileAttributes.Directory);
        }

        /// <summary>
        /// Writes the program without an XML declaration or namespace prefixes, using an empty
        /// qualified name to suppress the default xsi/xsd declarations.
        /// </summary>
        private static string SerializeToXml(URScriptProgram program)
        {
            var serializer = new XmlSerializer(typeof(URScriptProgram));
            var ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
            var settings = new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true };

            using (var sw = new System.IO.StringWriter())
            {
                using (var writer = System.Xml.XmlWriter.Create(sw, settings))
                {
                    serializer.Serialize(writer, program, ns);
                    return sw.ToString();
                }
            }
        }

        /// <summary>
        /// Only file names already in lastProgresses are reported, as the increment since their
        /// last event. For example, a last value of 4096 and a current value of 10240 report 6144,
        /// and that entry is then updated. Unknown file names are ignored and are not added.
        /// </summary>
        private static void OnUploadProgress(ScpUploadEventArgs args, BackgroundProgress progress,
            ref Dictionary<string, long> lastProgresses)
        {
            if (lastProgresses.TryGetValue(args.Filename, out long lastProgress))
            {
                long uploaded = args.Uploaded;
                lastProgresses[args.Filename] = uploaded;
                progress.ReportProgress(Convert.ToDouble(uploaded - lastProgress));
            }
        }
    }
}
