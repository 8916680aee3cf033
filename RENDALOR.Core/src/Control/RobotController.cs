namespace RENDALOR.Control
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Spatial;
    using Procedures;
    using Procedures.Actions;
    using Resources;
    using Tasks;
    using Alerts;
    using Communications;
    using RENDALOR.Runtime;
    using RENDALOR.Linguistics.Export;
    using RENDALOR.Control.Subsystems;
    using RENDALOR.Control.Subsystems.Execution;
    using RENDALOR.Control.Subsystems.Procedures;

    [DataContract]
    public class RobotController : Control.Controller
    {
        #region Fields

        private ProcedureManager _procedureManager;

        #endregion //Fields

        #region Properties

        [DataMember]
        public ProcedureManager ProcedureManager
        {
            // Falls back to the executor when the field is still unset, for example on an instance
            // built by the copy constructor, which never runs the setter. The result is cached in
            // the field.
            get => _procedureManager ?? (_procedureManager = Executor as ProcedureManager);
            protected set
            {
                // An unchanged value raises no notification and is not registered again.
                if (Equals(_procedureManager, value))
                    return;

                _procedureManager = value;

                this.OnPropertyChanged(nameof(ProcedureManager));
                AssignProcedureManagerAsExecutor();
            }
        }

        #endregion //Properties

        #region Constructors

        /// <inheritdoc />
        public RobotController(Identifier identity, IEnumerable<Communications.Protocol> protocols, Spatial.Body body = null) : this(identity, protocols, null, default, body)
        { }

        /// <inheritdoc />
        protected RobotController(Controller clonee) : base(clonee)
        { }

        /// <inheritdoc />
        [JsonConstructor]
        protected RobotController(Identifier identity, IEnumerable<Communications.Protocol> protocols, Subsystems.SubsystemManager subsystemManager, ProcedureManager procedureManager, Spatial.Body body = null) : base(identity, protocols, subsystemManager, body)
        {
            // Goes through the setter, not the field, so the new manager is also registered as
            // this controller's executing subsystem.
            ProcedureManager = procedureManager ?? new ProcedureManager(this);
        }

        #endregion //Constructors

        #region Methods

        /// <inheritdoc />
        public override Controller Clone() => new RobotController(this);

        /// <summary>
        /// Assigns the provided procedures to the provided controlled objects.
        /// </summary>
        /// <param name="controlledObjects">The list of controlled objects to which the procedures are to be assigned.</param>
        /// <param name="procedures">The list of procedures to be assigned to the controlled objects.</param>
        public void Assign(IList<IControllableObject> controlledObjects, IList<Procedure> procedures)
        {
            if (controlledObjects == null)
                return;

            LinkControllableObjects(controlledObjects);

            if (Controlled?.Count < 1)
                return;

            var single = Controlled.Count == 0;
            var singleList = Controlled.Count == 1;

            var first = Controlled.FirstOrDefault();

            (Executor as IExecutionManager)?.StopExecution();

            // Execution has already been stopped at this point, even if the lock cannot be taken
            // within the timeout.
            if (!Session.Current.ControlGroup.ControlLock.Lock.TryEnterWriteLock(Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
                throw new MemberAccessException("Procedure assignment failed: the control group access is locked.");

            try
            {
                var i = 0;
                foreach (var procedure in procedures)
                {
                    // Null entries are skipped without advancing the index, so they do not shift
                    // the pairing of later procedures.
                    if (procedure == null)
                        continue;

                    // With exactly one controlled object, every procedure goes to it. With
                    // several, the n-th non-null procedure pairs with the n-th controlled object.
                    if (!single && !singleList)
                    {
                        if (i >= Controlled.Count)
                        {
                            var name = !string.IsNullOrEmpty(procedure.Identity.Alias) ? $" {procedure.Identity.Alias}" : string.Format(" #{0}", i);

                            Alerts.Add(new ArgumentConflictAlert(AlertTopics.Linguistics
                                , AlertLevel.Error, "Procedure actor assignment failed."
                                , $"The procedure {name} cannot be matched with any object managed by this controller."));
                            // Leaving here still releases the write lock in the finally block.
                            // Procedures added before this point stay assigned.
                            return;
                        }

                        first = Controlled[i];
                    }

                    ProcedureManager.Add(procedure, first);
                    i++;
                }
            }
            catch (Exception e)
            {
                // Any failure inside the locked section is rethrown as a fatal program alert with
                // the original exception as its inner exception.
                throw new Alert(AlertTopics.Program, AlertLevel.Error, "Procedure assigning failed", e.Message, e);
            }
            finally
            {
                Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Links a procedure to a controlled object, adding the object to this controller if it is not yet controlled.
        /// </summary>
        public void Assign(IControllableObject controllable, Procedure procedure)
        {
            // Objects are matched by identity, so an equal object that is already controlled is
            // reused instead of added twice.
            var listControllable = Controlled.FirstOrDefault(c => c.Identity.Equals(controllable.Identity));

            if (listControllable != null)
                controllable = listControllable;
            else
                Controlled.Add(controllable);

            LinkControllableObject(controllable);

            (Executor as IExecutionManager)?.StopExecution();

            if (!Session.Current.ControlGroup.ControlLock.Lock.TryEnterWriteLock(Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
                throw new MemberAccessException("Procedure assignment failed: the control group access is locked.");

            try
            {
                ProcedureManager.Add(procedure, controllable);
            }
            catch (Exception e)
            {
                throw new Alert(AlertTopics.Program, AlertLevel.Error, "Procedure assigning failed", e.Message, e);
            }
            finally
            {
                Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Unlinks all procedures from this controller, but leaves this controller's controlled objects unchanged.
        /// </summary>
        public void ClearAssignedProcedures()
        {
            // Does nothing when no procedure manager exists.
            ProcedureManager?.Clear();
        }

        /// <inheritdoc />
        public override void RemoveControlledObject(IControllableObject controlled)
        {
            if (!Session.Current.ControlGroup.ControlLock.Lock.TryEnterWriteLock(Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
                throw new MemberAccessException("Procedure removal failed.");

            try
            {
                base.RemoveControlledObject(controlled);

                // With no procedures, only the object is removed and nothing is cancelled.
                if (!(ProcedureManager.Procedures?.Count > 0)) return;

                // Running control-group work is cancelled before any procedure that uses the
                // removed object is taken away.
                Session.Current.ControlGroup.CancelAll();

                // The matches are copied with ToList because removing procedures changes the
                // collection being filtered. A procedure is matched if any of its motion actions
                // uses the removed object as actor.
                foreach (var procedure in ProcedureManager.Procedures.Where(
                    procedure => procedure.Vertices.OfType<MotionAction>().Any(m => m.Actor?.Identity.Equals(controlled.Identity) ?? false)).ToList())
                {
                    ProcedureManager.Remove(procedure);
                    // Removed procedures are reset so they count as unsolved and must be solved
                    // again before export.
                    procedure.ResetSolving();
                }
            }
            finally
            {
                Session.Current.ControlGroup.ControlLock.Lock.ExitWriteLock();
            }
        }

        /// <inheritdoc cref="Serialization.ISerializable.FinalizeDeserialization"/>
        protected override void FinalizeDeserialization(StreamingContext context)
        {
            // Registers the deserialized procedure manager as executor before the base class
            // finishes deserialization.
            AssignProcedureManagerAsExecutor();

            base.FinalizeDeserialization(context);

            // Deserialization restores the procedures but not their links to controlled objects,
            // so they are re-assigned here in their stored order.
            Assign(Controlled.ToList(), ProcedureManager.Procedures.ToList());
        }

        private void AssignProcedureManagerAsExecutor()
        {
            if (_procedureManager is null) return;

            // The manager is added as an implementation of IExecutingSubsystem. A null manager is
            // not registered.
            SubsystemManager.Add(_procedureManager, true, typeof(IExecutingSubsystem));
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Returns early on finalizer calls and on repeated disposal, so the procedure manager
            // is disposed at most once through this path.
            if (!disposing || IsBeingDisposed)
                return;

            ProcedureManager?.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Export the controller's linked procedures for this controler's supported robot.
        /// </summary>
        /// <param name="procedures">The procedures to be exported by this controller. Only those procedures that are assigned to this controller will be exported. If no procedures are specified, all procedures assigned to this controller will be exported.</param>
        /// <param name="path">The path to export the procedures to.</param>
        /// <param name="mode">Specifies if declarations should be in-lined or exported as seperate procedure file.</param>
        /// <param name="cancel">The cancellation token to use for cancelling the operation.</param>
        /// <param name="progress">Optional progress tracker for registering the task's percent, state &amp; cancellation.</param>
        public async Task<List<ProcedureExportResult>> TryExportAsync(Procedure[] procedures = null, string path = "", DeclarationMode mode = DeclarationMode.Inline, CancellationToken? cancel = null, BackgroundProgress progress = null)
        {
            if (!SubsystemManager.TryGetSubsystem<IProcedureExportingSubsystem>(out var exporter))
                throw new ArgumentInvalidAlert(AlertTopics.Control, AlertLevel.Error, "Incompatible controller.", "The specified controller cannot export procedures.");

            // A missing token becomes CancellationToken.None, so subsystems always receive a
            // value.
            cancel ??= CancellationToken.None;

            // When there is no procedure manager, the null result falls back to false and the
            // solved check is skipped. Otherwise one unsolved procedure blocks the whole export,
            // even one not listed in the procedures argument.
            if (!ProcedureManager?.Procedures.All(p => p.IsSolved) ?? false)
                throw new ArgumentInvalidAlert(AlertTopics.Linguistics, AlertLevel.Error, "Unsolved Procedure", "This controller has unsolved procedures. Please solve before exporting.");

            return await exporter!.TryExportProcedureAsync(procedures, path, mode, cancel, progress);
        }

        /// <summary>
        /// Export the controller's linked procedures for this controler's supported robot to a unique temporary directory, <br />
        /// then upload them to the robot and optionally wait for the robot to start execution.
        /// </summary>
        /// <param name="procedures">The procedures to be exported by this controller. Only those procedures that are assigned to this controller will be exported. If no procedures are specified, all procedures assigned to this controller will be exported.</param>
        /// <param name="targetPath">The drive path on the robot to upload the exported procedure files to.</param>
        /// <param name="mode">Specifies if declarations should be in-lined or exported as seperate procedure file.</param>
        /// <param name="autoRun">If true, the controller will wait after uploading and then start execution on the robot.</param>
        /// <param name="cancel">The cancellation token to use for cancelling the operation.</param>
        /// <param name="progress">Optional progress tracker for registering the task's percent, state &amp; cancellation.</param>
        public async Task<bool> TryExportAndUploadAsync(Procedure[] procedures = null, string targetPath = "", DeclarationMode mode = DeclarationMode.Inline, bool autoRun = false, CancellationToken? cancel = null, BackgroundProgress progress = null)
        {
            cancel ??= CancellationToken.None;

            if (!SubsystemManager.TryGetSubsystem<ILoadingCapableSubsystem>(out var loader))
                throw new ArgumentInvalidAlert(AlertTopics.Control, AlertLevel.Error, "Incompatible controller.", "The specified controller cannot upload procedures.");

            // The remote executor is only required when autoRun is set. Without autoRun, exec
            // stays unused.
            if(!SubsystemManager.TryGetSubsystem<IRemoteExecutingSubsystem>(out var exec) && autoRun)
                throw new ArgumentInvalidAlert(AlertTopics.Control, AlertLevel.Error, "Incompatible controller.", "The specified controller cannot remotely start execution. Remove 'AutoRun' and try again.");

            // Each call exports into its own temporary directory, so concurrent uploads do not
            // overwrite each other's files.
            var tempPath = RENDALOR_InstallationPaths.GetUniqueTemporaryDirectory();

            try
            {
                // export local procedures
                var exportResult = await TryExportAsync(procedures, tempPath, mode, cancel, progress);

                // upload exported procedures to target location
                return await loader!.TryLoadProcedureAsync(exportResult, string.IsNullOrEmpty(targetPath) ? null : new ProcedureLoadingSettings(targetPath), cancel, progress) 
                    && (!autoRun || await exec!.TryStopExecutionAsync(cancel) && await exec.TryStartExecutionAsync(cancel));
            }
            finally
            {
                // The temporary export is always removed, whether the call succeeds or fails. A
                // failed delete is ignored so it cannot hide the upload result or the original
                // exception.
                if (Directory.Exists(tempPath))
                {
                    try
                    {
                        Directory.Delete(tempPath, true);
                    }
                    catch
                    {
                        // failed to delete the temp directory
                    }
                }
            }
        }

        #endregion //Methods
    }
}
