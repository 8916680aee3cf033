/*
 * Provides a controller board that reaches its execution, export, loading, messaging and backup
 * behaviour through a SubsystemManager, where each subsystem is looked up by interface. Static
 * functions act on the current session. Place roots a preset controller in the object graph, wires
 * its signals and reassigns its mechanisms and procedures. Create builds a RobotController when no
 * cached instance exists and then calls Place. Export and Upload check that the Solution is
 * complete and run the asynchronous subsystem calls synchronously. The instance side builds state
 * snapshots whose diagnosers can stop execution, forwards messages to the messaging subsystem,
 * rebinds subsystem ownership after deserialization, and disposes subsystems and controlled
 * objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR;
using RENDALOR.Alerts;
using RENDALOR.Catalogs;
using RENDALOR.Communication;
using RENDALOR.Communication.Messaging;
using RENDALOR.Communications;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Control.Subsystems.Storage;
using RENDALOR.Control.Subsystems.Messaging;
using RENDALOR.Spatial;
using RENDALOR.Linguistics;
using RENDALOR.Linguistics.Export;
using RENDALOR.Helpers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Resources;
using RENDALOR.Tasks;
using RENDALOR.Diagnosis;
using RENDALOR.Objects;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Simulation;
using Newtonsoft.Json;
using RENDALOR.Timing;

namespace RENDALOR.Control
{
	/// <summary>
    /// Provides the controlling layer for a system. 
    /// </summary>
    [DataContract]
	public class Controller : Board, IDisposable, ICloneable<ICataloguable>, ICloneable<ISocket>, ICloneable<Controller>, IController
	{
		private const string GenericCatalogFactorySet = "c92d8b77-ad84-46e4-80d0-96c14dd8044d";
	    /// <summary>
	    /// Backing field that is replaced only by the constructors and the SubsystemManager setter;
	    /// the setter also raises a change for Executor, which is derived from it.
	    /// </summary>
	    private SubsystemManager subsystemManager;
	    /// <summary>
	    /// Set on the first Dispose(true) call, so any later call returns before anything is
	    /// disposed twice.
	    /// </summary>
	    protected bool IsBeingDisposed;

        #region Static Behavior

		[FunctionCategory("21f4935c-521f-4deb-8f6b-f9580e897a03")]
		[Function("{C03DA26D-E997-4544-ABC0-C929472BC23E}", "Controller", "Controller", "", 0, "", false, null)]
		[FunctionSuite("{3DDCFE09-EF01-4987-8AA3-53D1AF55245B}", "Controller", "Controller",
             "Places a controller in the document.", 1, "Controller Preset")]
		[FunctionSubcategory("2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2")]
		public static void Place([Hidden, Cached(true), FromCatalog("controller")] ref Controller instance,
			[Default(null)] string alias, [Default(null)] MatrixFrame location,
			[Default(null)] List<IControllableObject> mechanism, [Default(null)]List<Procedure> procedure,
			[Default(null)] List<ElectricSignal> signal, [Rendered] out Controller controller)
		{
		    // A preset is required, so a null instance raises a warning alert before the object
		    // graph is touched.
		    controller = instance ?? throw new ArgumentMissingAlert(AlertTopics.Argument, AlertLevel.Warning,
					"Controller Instantiation Failed", "No preset is selected.");
            controller.Identity.Alias = alias;

            // Removing an existing vertex before adding it again lets a controller that is already
            // placed be re-rooted rather than added twice; here instance and controller are the
            // same object.
            if (RENDALOR.Runtime.Session.Current.ObjectGraph.ContainsVertex(controller))
            {
                RENDALOR.Runtime.Session.Current.ObjectGraph.RemoveVertex(instance);
            }

            // Links the graph root to the controller at the given location and marks the edge as
            // the default root connection.
            var controllerDefinition = new Connection(
                (Reference)RENDALOR.Runtime.Session.Current.ObjectGraph.Root,
                controller,
                location,
                null, null, false, false) { IsDefaultRootConnection = true };

            RENDALOR.Runtime.Session.Current.ObjectGraph.AddVertex(controller);
            RENDALOR.Runtime.Session.Current.ObjectGraph.AddEdge(controllerDefinition);

            // Cancels all control-group work and resets both executors so that a re-placed
            // controller starts from a reset execution state; any exception from these calls is
            // caught and dropped, so placement goes on.
            try
            {
                RENDALOR.Runtime.Session.Current.ControlGroup.CancelAll();
                controller.Executor.ResetExecution();
                RENDALOR.Runtime.Session.Current.ControlGroup.Executor.ResetExecution();
            }
            catch (Exception)
            {
            }

            // Each signal is connected over the electrical protocol, and its bus is named
            // "<controller alias> to <signal alias>".
            if (signal != null && signal.Count > 0)
            {
                foreach (var s in signal)
                {
                    RENDALOR.Runtime.Session.Current.CommunicationGraph.Connect(
                        controller, s, s.Direction, RENDALOR.Communications.Protocols.Electrical.Instance, out var bus, new Identifier($"{controller.Identity.Alias} to {s.Identity.Alias}"));
                }
            }

            // Clears each old controllable's Controller back-reference before emptying the list,
            // iterating over a snapshot so that the loop does not depend on the list staying
            // unchanged.
            if (instance?.Controlled?.Count > 0)
            {
                foreach (var controllable in instance.Controlled.ToList())
                {
                    controllable.Controller = null;
                }
                instance.Controlled.Clear();
            }

            // Null entries are dropped from both inputs before their counts are compared.
            var controlled = mechanism?.Where(r => r != null).ToList();
            var filteredProcedures = procedure?.Where(p => p != null).ToList();
            bool countMismatch = false;
            int? controlledCount = controlled?.Count;

            // Compares nullable counts, so null and 0 differ. With 3 mechanisms and no procedures,
            // the procedures become a list of 3 built from null by FillList. With 3 mechanisms and
            // 2 procedures, or with no mechanism list and an empty procedure list, the result is a
            // mismatch. With both lists null there is no mismatch.
            if (controlledCount != filteredProcedures?.Count)
            {
                if (controlled?.Count > 0 && (filteredProcedures == null || filteredProcedures.Count == 0))
                    filteredProcedures = CollectionHelpers.FillList<Procedure>(null, controlled.Count);
                else
                    countMismatch = true;
            }

            // Only a RobotController reconciles its procedures and receives an assignment; other
            // controllers skip this block.
            if (controller is RobotController robotController)
            {
                if (robotController.ProcedureManager.Procedures.Count > 0)
                {
                    // Takes the control group's write lock within its timeout; if the lock can't
                    // be had, nothing is removed and MemberAccessException is thrown.
                    if (!RENDALOR.Runtime.Session.Current.ControlGroup.ControlLock.Lock.TryEnterWriteLock(
                        RENDALOR.Runtime.Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
                        throw new MemberAccessException("Procedure removal failed.");
                    try
                    {
                        // With a matching, non-empty set, only the procedures whose Identity
                        // equals none of the new ones are removed, and a snapshot is taken before
                        // removing. Otherwise every existing procedure is removed.
                        if (filteredProcedures?.Count > 0 && !countMismatch)
                        {
                            foreach (var obsoleteProcedure in robotController.ProcedureManager.Procedures
                                .Where(p => filteredProcedures.All(newP => !Equals(p.Identity, newP?.Identity))).ToList())
                            {
                                robotController.ProcedureManager.Remove(obsoleteProcedure);
                            }
                        }
                        else
                        {
                            foreach (Procedure existingProcedure in robotController.ProcedureManager.Procedures)
                            {
                                robotController.ProcedureManager.Remove(existingProcedure);
                            }
                        }
                    }
                    finally
                    {
                        RENDALOR.Runtime.Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
                    }
                }

                // Assignment happens only when the counts line up; on a mismatch the procedures
                // have already been removed and the alert follows at the end.
                if (!countMismatch)
                    robotController.Assign(controlled, filteredProcedures);
            }

            if (controller.SubsystemManager.TryGetSubsystem<IProcedureExportingSubsystem>(out var exportingSubsystem)
                && exportingSubsystem.SelectedLanguage != null)
                RENDALOR.Linguistics.LanguageManager.Instance.Search(exportingSubsystem.SelectedLanguage, out var language);

            // Expiry and the write-back to the cached ref happen before the mismatch check, so a
            // controller whose counts don't match is still placed, expired and cached when the
            // alert is thrown.
            RENDALOR.Runtime.Session.Current.ObjectGraph.ExpireFrom(controller);
            instance = controller;

            // Thrown last, so every graph and signal change above stays in effect.
            if (countMismatch)
                throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Warning,
                    "Procedure assigning failed.", "The number of mechanisms and procedures do not match.");
		}

		/// <summary>
		/// Forwards a null Part, so the new controller has no body and its mass is left untouched.
		/// </summary>
		public static void Create([Hidden, Cached(true)] ref Controller instance,
			[Default(null)] string alias, [Default(null)] List<IControllableObject> mechanism,
			[Default(null)] List<Procedure> procedure, [Default(null)] List<ElectricSignal> signal,
			[Rendered] out Controller controller) =>
			Create(ref instance, alias, mechanism, procedure, signal, default(Part), out controller);

		public static void Create([Hidden, Cached(true)] ref Controller instance,
			[Default(null)] string alias, [Default(null)] List<IControllableObject> mechanism,
			[Default(null)] List<Procedure> procedure, [Default(null)] List<ElectricSignal> signal,
			Part body,
			[Rendered] out Controller controller)
		{
			// A new RobotController is built only when no cached instance exists; it is named by
			// the alias, speaks the electrical protocol and takes the part's Body if one is given.
			controller = instance ?? new RobotController(new Identifier(alias),
				new List<Protocol> {RENDALOR.Communications.Protocols.Electrical.Instance}, body?.Body);
            // The instance is stored before Place because Place throws on a null instance. It is
            // placed with no location.
            instance = controller;
            Place(ref instance, alias, null, mechanism, procedure, signal, out controller);
            controller.Identity.Alias = alias;
            // Mass and Body are copied from the part even when a cached instance was reused.
            if (body != null)
            {
                controller.Mass = body.Mass;
                controller.Body = body.Body;
            }
		    // The controller is also added to the communication graph, which Place does not do
		    // itself.
		    RENDALOR.Runtime.Session.Current.ObjectGraph.AddVertex(controller);
		    RENDALOR.Runtime.Session.Current.CommunicationGraph.AddVertex(controller);
        }

		/// <summary>
		/// Every output is null when controller is null. Procedures are null unless the executor is
		/// an IProcedureExecutingSubsystem, and state is null unless the snapshot is an
		/// IControllerState.
		/// </summary>
		public static void GetProperties(Controller controller,
			out List<IControllableObject> controlled, out IEnumerable<Procedure> procedures,
			out IControllerState state)
		{
			controlled = controller?.Controlled;
			procedures = (controller?.Executor as RENDALOR.Control.Subsystems.Execution.IProcedureExecutingSubsystem)?.Procedures;
			state = (controller?.GetCurrentState()) as IControllerState;
		}

        #region Export

        /// <summary>
        /// Exports procedures to the controller programming language.
        /// </summary>
        [Background("export", "cancel", "progress")]
        [Function("{1B72157D-119A-4863-B48F-2D2AC089C0DA}", "Export Procedure", "Export", "", 0, "", false, null)]
        [FunctionSuite("{0EB76AAF-045C-4C3C-87BC-CA7DDFE16B5F}",
         "Export Procedure", "Export",
         "Exports procedures to the controller programming language.", -1, "Export")]
        [FunctionSubcategory("54445536-1826-42ae-949f-9a0056a3bfbc")]
        [FunctionCategory("9c7ddd29-e86d-477d-a447-f1ddfe491a67")]
        [Licensed]
        public static void Export(Controller controller, Solution solution,
		    string destination, bool export, [Hidden] CancellationToken cancel,
		    [Hidden] BackgroundProgress progress, out List<string> file)
            =>  Export(controller, solution, default(List<Procedure>), DeclarationMode.Inline, 
                destination, export, cancel, progress, out file);

		/// <summary>
		/// Exports procedures to the controller programming language.
		/// </summary>
		/// <param name="procedure">A pool of (sub-)procedures to export. If omitted, all procedures are considered.</param>
		/// <param name="mode">How to include sub-procedures in the export.</param>
		[Licensed]
		[Background("export", "cancel", "progress")]
		[Function("{6F673405-453F-4527-8A1A-5E2496143404}", "Export Procedure", "Export", "", 1, "", false, null)]
		[FunctionSuite("{0EB76AAF-045C-4C3C-87BC-CA7DDFE16B5F}")]
		public static void Export(Controller controller, Solution solution,
		    [Default(null)]List<Procedure> procedure, [Default(DeclarationMode.Inline)]DeclarationMode mode,
            string destination, bool export, [Hidden] CancellationToken cancel,
		    [Hidden] BackgroundProgress progress, out List<string> file)
        {
            // The solution and capability checks run even when export is false, so the errors show
            // before any file is written. With export false, file stays null.
            if (!solution.IsComplete)
                throw new ArgumentInvalidAlert(AlertTopics.Linguistics, AlertLevel.Error,
                    "Unsolved Procedure", "This controller has unsolved procedures. Please solve before exporting.");

            if (!controller.SubsystemManager.TryGetSubsystem<IProcedureExportingSubsystem>(out var exportingSubsystem))
		        throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Error,
                    "Incompatible Controller", "This controller cannot export procedures.");

            file = null;
            if (!export) return;

            // The destination directory is created up front. A null procedure list passes a null
            // array, which per the parameter doc means all procedures are considered.
            Directory.CreateDirectory(destination);
            var pathsList = new List<string>();
            // RunSync blocks the caller until the export finishes. Failed results are skipped, and
            // paths from the successful ones are concatenated, so that with no paths file ends up
            // null rather than empty.
            foreach (var result in AsyncHelpers.RunSync(() =>
                exportingSubsystem.TryExportProcedureAsync(procedure?.ToArray(), destination, mode, cancel, progress)))
            {
                if(!result.Success) continue;

                if (result.Paths?.Count > 0)
                    pathsList.AddRange(result.Paths);
            }

            file = pathsList.Count > 0 ? pathsList : null;
        }

		/// <summary>
		/// Exports procedures to the controller programming language.
		/// </summary>
        [FunctionCategory("9c7ddd29-e86d-477d-a447-f1ddfe491a67")]
        [Licensed]
        [FunctionSubcategory("54445536-1826-42ae-949f-9a0056a3bfbc")]
        [FunctionSuite("{0EB76AAF-045C-4C3C-87BC-CA7DDFE16B5F}",
         "Export Procedure", "Export",
         "Exports procedures to the controller programming language.", -1, "Export")]
		[Obsolete]
        [Background("export", "cancel", "progress")]
        [Function("{5B2402D3-08C2-48DD-BA9E-2B43A2474794}", "Export Procedure", "Export", "", 0, "", false, null)]
        public static void Export(Controller controller, Solution solution,
		    string destination, bool export, [Hidden] CancellationToken cancel,
		    [Hidden] BackgroundProgress progress)
			=>  Export(controller, solution, default(List<Procedure>), DeclarationMode.Inline, 
                destination, export, cancel, progress, out _);

        /// <summary>
		/// Exports procedures to the controller programming language.
		/// </summary>
        /// <param name="procedure">A pool of (sub-)procedures to export. If omitted, all procedures are considered.</param>
		/// <param name="mode">How to include sub-procedures in the export.</param>
        [Background("export", "cancel", "progress")]
        [Function("{83EB4370-AFD2-4AB7-A9D7-769AA3A2DE38}", "Export Procedure", "Export", "", 1, "", false, null)]
	    [Obsolete]
        [FunctionSuite("{0EB76AAF-045C-4C3C-87BC-CA7DDFE16B5F}")]
        [Licensed]
        public static void Export(Controller controller, Solution solution,
            [Default(null)]List<Procedure> procedure, [Default(DeclarationMode.Inline)]DeclarationMode mode,
            string destination, bool export, [Hidden] CancellationToken cancel,
            [Hidden] BackgroundProgress progress)
            => Export(controller, solution, procedure, mode,
                destination, export, cancel, progress, out _);
        #endregion

        #region Programming

        /// <summary>
        /// Uploads one or more procedures to a controller.
        /// </summary>
        [FunctionSubcategory("54445536-1826-42ae-949f-9a0056a3bfbc")]
        [Background("upload", "cancel", "progress")]
		[FunctionSuite("{0459433E-589A-4AB7-A79C-8423127AA971}",
		"Upload Procedure", "Upload",
		"Uploads one or more procedures to a controller.", -1, "Upload")]
		[FunctionCategory("9c7ddd29-e86d-477d-a447-f1ddfe491a67")]
		[Function("{F08B7CB0-7B87-41C1-B83C-6950291E608E}", "Upload Procedure", "Upload", "", 0, "", false, null)]
        [Licensed]
        public static void Upload(Controller controller, Solution solution,
			[Default(null)]List<Procedure> procedure, [Default(null)]string targetPath, 
			[Default(DeclarationMode.Inline)] DeclarationMode mode,
			[Default(false)] bool autoRun, bool upload,
			[Hidden] CancellationToken cancel, [Hidden] BackgroundProgress progress)
			=> Upload(controller, solution, default(string), procedure, targetPath, mode,
				autoRun, upload, progress, cancel);

		/// <summary>
		/// Uploads one or more procedures to a controller.
		/// </summary>
		[Function("{F26D7E1B-BB9D-493D-8334-72E8929D9A3D}", "Upload Procedure", "Upload", "", 0, "", false, null)]
		[FunctionCategory("9c7ddd29-e86d-477d-a447-f1ddfe491a67")]
        [FunctionSubcategory("54445536-1826-42ae-949f-9a0056a3bfbc")]
		[Background("upload", "cancel", "progress")]
		[Obsolete]
		[Licensed]
		[FunctionSuite("{0459433E-589A-4AB7-A79C-8423127AA971}",
		"Upload Procedure", "Upload",
		"Uploads one or more procedures to a controller.", -1, "Upload")]
		public static void Upload(Controller controller, Solution solution, string networkId,
			[Default(null)]List<Procedure> procedure, [Default(null)]string targetPath, 
			[Default(DeclarationMode.Inline)] DeclarationMode mode,
			[Default(false)] bool autoRun, bool upload,
			[Hidden] CancellationToken cancel, [Hidden] BackgroundProgress progress)
			=> Upload(controller, solution, default(string), procedure, targetPath, mode,
				autoRun, upload, progress, cancel);

		/// <summary>
		/// Note that the argument order here puts progress before cancel. The solution check runs
		/// even when upload is false. Only a RobotController exports and uploads; any other
		/// controller returns without doing anything.
		/// </summary>
		private static void Upload(Controller controller, Solution solution, string networkId,
			List<Procedure> procedure, string targetPath, DeclarationMode mode,
			bool autoRun, bool upload,
			BackgroundProgress progress, CancellationToken cancel)
		{
			if (!solution.IsComplete)
				throw new ArgumentInvalidAlert(AlertTopics.Linguistics, AlertLevel.Error,
					"Unsolved Procedure", "This controller has unsolved procedures. Please solve before exporting.");

			if (!upload)
				return;

			if(controller is RobotController robController)
				AsyncHelpers.RunSync(() => robController.TryExportAndUploadAsync(procedure?.ToArray(),
					targetPath, mode, autoRun, cancel, progress));
		}

		/// <summary>
		/// Uploads procedure files from a path to a controller.
		/// </summary>
		/// <param name="source">File or directory path the file(s) will be read from.</param>
		[FunctionSuite("{0459433E-589A-4AB7-A79C-8423127AA971}")]
		[Function("{2E8E3148-E9E0-4AC3-AF45-E84B2C9B3DF3}", "Upload Procedure", "Upload", "", 1, "", false, null)]
		[Background("upload", "cancel", "progress")]
		[Licensed]
		public static void Upload(Controller controller, Solution solution,
		    string source, [Default(null)]string task, [Default(false)] bool delete, [Default(false)] bool autoRun,
		    bool upload, [Hidden] CancellationToken cancel, [Hidden] BackgroundProgress progress)
			=> Upload(controller, solution, default(string), source, task, delete, autoRun, upload, progress, cancel);

		/// <summary>
		/// Uploads procedure files from a path to a controller.
		/// </summary>
		/// <param name="source">File or directory path the file(s) will be read from.</param>
		[FunctionSuite("{0459433E-589A-4AB7-A79C-8423127AA971}")]
		[Function("{3E4ACB1B-4987-46E3-AA8E-C4396AF7A8A4}", "Upload Procedure", "Upload", "", 1, "", false, null)]
		[Background("upload", "cancel", "progress")]
		[Obsolete]
		[Licensed]
        public static void Upload(Controller controller, Solution solution, string networkId,
		    string source, [Default(null)]string task, [Default(false)] bool delete, [Default(false)] bool autoRun,
		    bool upload, [Hidden] CancellationToken cancel, [Hidden] BackgroundProgress progress)
			=> Upload(controller, solution, default(string), source, task, delete, autoRun, upload, progress, cancel);

		/// <summary>
		/// Checks run in a fixed order: null controller, source path, loading capability, remote
		/// start if autoRun is set, the upload flag, then solution completeness. Capability errors
		/// are therefore raised even when upload is false.
		/// </summary>
		private static void Upload(Controller controller, Solution solution, string networkId,
			string source, string task, bool delete, bool autoRun,
			bool upload, BackgroundProgress progress, CancellationToken cancel)
		{
			if (controller == null) return;

            if (string.IsNullOrEmpty(source)) throw new ArgumentInvalidAlert("Invalid path", nameof(source));

			if (!controller.SubsystemManager.TryGetSubsystem<ILoadingCapableSubsystem>(out var loadingSubsystem))
				throw new ArgumentInvalidAlert(AlertTopics.Control, AlertLevel.Error,
					"Incompatible controller.", "The specified controller is not compatible with this feature.");

			// Without a remote-executing subsystem, executingSubsystem stays null; this only fails
			// when autoRun is requested.
			if (!controller.SubsystemManager.TryGetSubsystem<IRemoteExecutingSubsystem>(out var executingSubsystem) && autoRun)
				throw new ArgumentInvalidAlert(AlertTopics.Control, AlertLevel.Error,
                    "Incompatible controller.", 
                    "The specified controller cannot remotely start execution. Remove 'AutoRun' and try again.");

			if (!upload) return;

			if (!solution.IsComplete)
				throw new ArgumentInvalidAlert(AlertTopics.Linguistics, AlertLevel.Error,
					"Unsolved Procedure", "This controller has unsolved procedures. Please solve before exporting.");

			// With a network id, the loading subsystem is cast to IRemoteControllerSubsystem, so a
			// loader of another type raises InvalidCastException. A failed identity match raises a
			// plain Exception.
			if (!string.IsNullOrEmpty(networkId) && !((IRemoteControllerSubsystem) loadingSubsystem).TrySetNetworkIdentity(networkId))
                throw new Exception($"Connection to the controller failed: no endpoint matching the given identity ({networkId}).");

			// A path counts as a file only when it has an extension. For example, "out/prog.mod"
			// is checked with File.Exists, while "out" is checked with Directory.Exists; a
			// directory whose name contains a dot would be treated as a file.
			bool fileExists = Path.HasExtension(source);
			if (!fileExists && !Directory.Exists(source))
				throw new ArgumentInvalidAlert("Directory not found", nameof(source));
			else if(fileExists && !File.Exists(source))
                throw new ArgumentInvalidAlert("File not found", nameof(source));

			// With autoRun, execution is stopped, the source is loaded and execution is restarted,
			// in that order. An empty task gives null loading settings.
			try
			{
				if (autoRun && executingSubsystem != null)
					AsyncHelpers.RunSync(() => executingSubsystem.TryStopExecutionAsync(cancel));

				AsyncHelpers.RunSync(() =>
					loadingSubsystem.TryLoadProcedureAsync(new ProcedureExportResult(source, true), string.IsNullOrEmpty(task) ? null :
						new ProcedureLoadingSettings(task, null), cancel, progress));

				if (autoRun && executingSubsystem != null)
					AsyncHelpers.RunSync(() => executingSubsystem.TryStartExecutionAsync(cancel));
			}
			finally
			{
				// Deletion runs in finally, so the source is removed even when loading throws; a
				// directory is deleted recursively.
				if (delete)
				{
					if (fileExists) File.Delete(source);
					else Directory.Delete(source, true);
				}
			}
		}
        #endregion

        #region Import & Backup

        /// <summary>
        /// Returns quietly for a null controller or when backup is false, and only then validates
        /// the destination.
        /// </summary>
        public static void Backup(Controller controller, string destination, [Default(null)] string alias, bool backup, 
            [Hidden] CancellationToken cancel, [Hidden] BackgroundProgress progress)
        {
            if (controller == null) return;

            if (!backup) return;

            if(string.IsNullOrEmpty(destination)) throw new ArgumentInvalidAlert("Invalid path", nameof(destination));

            // The controller object itself must implement IBackupCapableSubsystem; its
            // SubsystemManager is not consulted here.
            if(!(controller is IBackupCapableSubsystem backupController)) throw new ArgumentInvalidAlert(AlertTopics.Control, AlertLevel.Error,
                "Incompatible controller.","The specified controller is not compatible with this feature.");

            // A destination with an extension is cut back to its directory, so "backups/set.zip"
            // becomes "backups".
            destination = Path.HasExtension(destination) ? Path.GetDirectoryName(destination) : destination;

            AsyncHelpers.RunSync(() => backupController.TryBackupAsync(destination, alias, cancel, progress));

        }

        #endregion

        #endregion

        /// <summary>
        /// Passes a null subsystem manager, so the protected constructor creates a new one owned by
        /// this controller.
        /// </summary>
        public Controller(Identifier identity, IEnumerable<Protocol> protocols, Body body = null) : this(identity, protocols, null, body) {}

		/// <summary>
		/// Alert observer of this controller.
		/// </summary>
		public AlertRegistry Alerts { get; } = new AlertRegistry();
		
		/// <summary>
		/// Clock frequency of the given controller.
		/// </summary>
		public Clock Clock { get; } = new Clock();

	    /// <summary>
	    /// The setter is private. The Equals test on List compares references, so a change is
	    /// raised only when a different list instance is assigned.
	    /// </summary>
	    [DataMember]
		public List<IControllableObject> Controlled
		{
			get => controlled;
            private set
			{
				if (Equals(controlled, value)) return;
				controlled = value;
				OnPropertyChanged(nameof(Controlled));
			}
		}

	    private List<IControllableObject> controlled = new List<IControllableObject>();

		[DataMember]
		public SubsystemManager SubsystemManager
		{
			get => subsystemManager;
			private set
			{
				if (Equals(subsystemManager, value)) return;
				subsystemManager = value;
				OnPropertyChanged(nameof(Executor));
				OnPropertyChanged(nameof(SubsystemManager));
			}
		}

		/// <summary>
		/// Looked up from the manager on every access; it is null when no executing subsystem is
		/// registered.
		/// </summary>
		public virtual IExecutingSubsystem Executor =>
			SubsystemManager.TryGetSubsystem<IExecutingSubsystem>(out var executor) ? executor : null;
		

        /// <summary>
        /// Depends only on Clock, which is a get-only property set when the object is built.
        /// </summary>
        public bool IsValid => Clock != null;

		/// <summary>
		/// The subsystem manager is cloned and bound to the new controller instead of being shared
		/// with the clonee.
		/// </summary>
		protected Controller(Controller clonee) : base(clonee)
		{
			subsystemManager = clonee.SubsystemManager?.Clone(this);
		}

		[JsonConstructor]
		protected Controller(Identifier identity, IEnumerable<Protocol> protocols, SubsystemManager subsystemManager, Body body = null) 
			: base(identity, body, Direction.Duplex, protocols)
		{
			// A null manager is replaced by a new one owned by this. The internal protocol is
			// added to the given protocols, which AddBoard relies on.
			this.subsystemManager = subsystemManager ?? new SubsystemManager(this);
			Protocols.Add(RENDALOR.Communications.Protocols.InternalProtocol.Instance);
		}

	    public virtual Controller Clone() => new Controller(this);

		ICataloguable ICloneable<ICataloguable>.Clone() => Clone();

		ISocket ICloneable<ISocket>.Clone() => Clone();

		/// <summary>
		/// Builds a snapshot, then runs each diagnoser marked RunDuringExecution and records every
		/// non-null diagnosis. Execution is stopped when the diagnoser's StopLevel isn't None and
		/// the diagnosis severity's integer value is at least that of StopLevel; several diagnosers
		/// may each stop it.
		/// </summary>
		public override IBoardState GetCurrentState()
		{
			ControllerState state = new ControllerState(
				this, true, true,
				true, null, null);

			if (Executor?.Diagnoses?.Count > 0)
			{
				foreach (var diagnoser in Executor.Diagnoses.Where(d => d.RunDuringExecution))
				{
					var diagnosis = diagnoser.DiagnoseState(state, null);
					if (diagnosis != null)
					{
						state.Notifications.Add(diagnosis);
						if (diagnoser.StopLevel == AlertLevel.None || (int)diagnosis.Severity < (int)diagnoser.StopLevel) continue;
						Executor.StopExecution();
					}
				}
			}

			return state;
		}

		/// <summary>
		/// A lighter snapshot whose flags differ from GetCurrentState, and no diagnosers are run
		/// for it.
		/// </summary>
		public override ISocketState GetSocketState()
		{
            return new ControllerState(
                this, false, true, false, null, null);
		}

		/// <summary>
		/// Without a graph, the session's communication graph is used. The board is linked duplex
		/// over the internal protocol, and the new bus is returned.
		/// </summary>
		public Bus AddBoard(Board board, Identifier identity, CommunicationGraph graph = null)
		{
            if(graph == null) graph = Runtime.Session.Current.CommunicationGraph;
            graph.Connect(board, this, Direction.Duplex, RENDALOR.Communications.Protocols.InternalProtocol.Instance,
                out Bus bus, identity);

            return bus;

		}

		/// <summary>
		/// A null or empty list is ignored. Linking sets only each object's Controller
		/// back-reference; it does not add the object to Controlled.
		/// </summary>
		protected void LinkControllableObjects(IList<IControllableObject> controllables)
		{
			if (controllables == null || controllables.Count < 1) return;

			foreach (var controlled in controllables)
			{
				LinkControllableObject(controlled);
			}
		}

		protected void LinkControllableObject(IControllableObject controllable)
		{
			controllable.Controller = this;
		}

		/// <summary>
		/// AddIfUnique keeps duplicates out of Controlled.
		/// </summary>
		public void AddControlledObject(IControllableObject controlled)
		{
			Controlled.AddIfUnique(controlled);
		}

		/// <summary>
		/// Removes only the list entry; the object's Controller back-reference is left as it is.
		/// </summary>
		public virtual void RemoveControlledObject(IControllableObject controlled)
		{
			Controlled.Remove(controlled);
		}

		/// <summary>
		/// A controller without a message-handling subsystem drops incoming messages without error.
		/// </summary>
		public override async Task HandleMessageAsync(object message)
		{
			if (SubsystemManager.TryGetSubsystem<IMessageHandlingSubsystem>(out var messagingSystem))
				await messagingSystem.TryEnqueue(message).ConfigureAwait(false);
		}
		

		/// <summary>
		/// The base communication starts first, then the message-handling subsystem, if one is
		/// present.
		/// </summary>
		public override void StartCommunication()
		{
			base.StartCommunication();
			if (SubsystemManager.TryGetSubsystem<IMessageHandlingSubsystem>(out var msgHandling))
				msgHandling.Start();
		}

		/// <summary>
		/// The base communication stops first; the messaging subsystem is then stopped with false.
		/// </summary>
		public override void StopCommunication()
		{
			base.StopCommunication();
			if (SubsystemManager.TryGetSubsystem<IMessageHandlingSubsystem>(out var msgHandling))
				msgHandling.Stop(false);
		}

		/// <summary>
		/// Runs after deserialization and rebinds the subsystem manager to this controller;
		/// subclasses extend the step through FinalizeDeserialization.
		/// </summary>
		[OnDeserialized]
		protected internal void OnDeserializedMethod(StreamingContext context)
		{
			FinalizeDeserialization(context);
		}

		protected virtual void FinalizeDeserialization(StreamingContext context)
		{
			EnsureOwnership();
		}

		private void EnsureOwnership()
		{
			SubsystemManager?.AssignController(this);
		}

		#region IDisposable Support
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Only Dispose(true) does any work. The order is alerts, clock, subsystem manager, then
		/// each controlled object, which is removed from a snapshot of the list and disposed if it
		/// is IDisposable.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (IsBeingDisposed) return;

				IsBeingDisposed = true;
                Alerts.Clear();
                Clock.Dispose();

				SubsystemManager?.Dispose();

				foreach(var controllable in Controlled.ToList())
                {
                    Controlled.Remove(controllable);
                    if (controllable is IDisposable disposableControlled)
                        disposableControlled.Dispose();
                }
			}

		}
		#endregion
	}
}
