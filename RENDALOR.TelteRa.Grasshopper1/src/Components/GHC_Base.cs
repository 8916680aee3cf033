/*
 * Implements an abstract Grasshopper component base: derived classes register their inputs and
 * outputs and implement Work, and this class runs the solve around them. A solution runs in three
 * stages. BeforeSolveInstance checks licensing, starts the profiler and calls BeforeWork;
 * SolveInstance then runs once per iteration, checking for Escape, calling JobInitialization and
 * Work, and turning returned alerts and exceptions into runtime messages; AfterSolveInstance calls
 * AfterWork and stores the elapsed time. Display strings get obsolete and child-window
 * decorations, and parameter labels follow a shared full-names setting that the component
 * subscribes to while on a document. Redraw, recompute and preview refresh run on the document
 * editor or are scheduled on the document, with flags that block reentry. GetItem, GetList and
 * GetTree read inputs and report missing or null data as warnings or as thrown argument alerts,
 * which SolveInstance catches and reports.
 */
using RENDALOR;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Alerts;
using RENDALOR.Authentication;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.Runtime;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.WPF.Interactivity.Confirmations;
using RENDALOR.UI.WPF.Runtime;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    public abstract class GHC_Base : GH_Component, IDisposable
    {
        /// <summary>
        /// Shown before Name and Description while obsolete; the Name setter strips it so a
        /// decorated name assigned back is not prefixed twice.
        /// </summary>
        protected internal static readonly string ObsoletePrefix = Resources.ParameterFormatting.ObsoletePrefix + " ";
        /// <summary>
        /// Shown before NickName when the attributes implement IGHA_ChildWindow; the NickName
        /// setter strips it for the same reason.
        /// </summary>
        protected internal static readonly string ChildWindowPrefix = Resources.ParameterFormatting.ExpandSymbol + " ";
        /// <summary>
        /// Appended to Description under the same child-window condition as ChildWindowPrefix.
        /// </summary>
        protected internal static readonly string ChildWindowDescriptionSuffix = " " + Resources.Captions.ChildWindowDescriptionSuffix;

        #region Properties
        /// <summary>
        /// Starts from the shared setting at construction and is refreshed by OnFullNamesChanged;
        /// RenameParameters and the NickName setter read it.
        /// </summary>
        protected bool UseFullNames { get; set; } = CentralSettings.CanvasFullNames;
        /// <summary>
        /// Kept so the NickName setter can fall back to the signature's nickname when given an
        /// empty value.
        /// </summary>
        protected GH_InstanceDescription Signature { get; }
        /// <summary>
        /// Fixed at construction from whether the icon was null; SetIcon does not update it.
        /// </summary>
        public bool IsIconLess { get; }
        /// <summary>
        /// Set in AddedToDocument; nothing in this class sets it back to false.
        /// </summary>
        protected bool IsOnDocument { get; private set; }



        #region GH_Component
        public override string Name
        {
            // The stored name never holds the prefix, so an obsolete component named "Move" reads
            // as ObsoletePrefix followed by "Move".
            get => (IsObsolete ? ObsoletePrefix : "") + _name;
            set
            {
                // Trims, then replaces double spaces in a single pass, so four spaces between
                // words become two rather than one.
                _name = value?.Trim()
                    .Replace("  ", " ");
                _name = _name?.Replace(ObsoletePrefix, "");
            }
        }
        public override string NickName
        {
            get => (Attributes is IGHA_ChildWindow ? ChildWindowPrefix : "") + _nickname;
            set
            {
                // A null or empty assignment falls back to the signature's nickname.
                _nickname = string.IsNullOrEmpty(value) ? Signature.NickName : value;
                // Sentence case is applied only when full names are off; with full names on, the
                // convention is left unset.
                _nickname = _nickname?.ApplyStringConvention(UseFullNames ? StringConvention.Unset : StringConvention.Sentence).Trim();
                _nickname = _nickname?.Replace(ChildWindowPrefix, "");
            }
        }
        public override string Description
        {
            // Built from three parts: the obsolete prefix, the stored sentence-cased text, and the
            // child-window suffix.
            get => (IsObsolete ? ObsoletePrefix : "") +
                _description +
                (Attributes is IGHA_ChildWindow ? ChildWindowDescriptionSuffix : "");
            set
            {
                _description = value?.ApplyStringConvention(StringConvention.Sentence);
            }
        }
        public override GH_Exposure Exposure
        {
            get
            {
                // Obsolete components are hidden from the toolbar whatever exposure the
                // constructor received.
                return IsObsolete ? GH_Exposure.hidden : _exposure;
            }
        }
        protected override Bitmap Icon => _icon;
        public override bool Obsolete => IsObsolete;
        /// <summary>
        /// Setting true also writes "OBSOLETE" to Message; setting false leaves Message as it was.
        /// </summary>
        protected virtual bool IsObsolete
        {
            get => _isObsolete;
            set
            {
                _isObsolete = value;
                if (IsObsolete) Message = "OBSOLETE";
            }
        }
        /// <summary>
        /// Defaults to Guid.Empty unless a derived class overrides it.
        /// </summary>
        protected internal virtual Guid MigrationOverride { get; }
        /// <summary>
        /// Hard cast of the session's visual mapper, so any other mapper type throws
        /// InvalidCastException here.
        /// </summary>
        public override BoundingBox ClippingBox => ((RhinoVisualMapper)GrasshopperSession.Current.Visuals).ClippingBox;
        /// <summary>
        /// Reset to zero in BeforeWork and incremented by JobInitialization, so it counts
        /// iterations started in the current solution.
        /// </summary>
        public int Iterations { get; set; }
        public int Iteration { get; set; }
        /// <summary>
        /// When true, BeforeWork calls EnsureSingleJob before any iteration runs.
        /// </summary>
        protected bool IsSingleJobWorker { get; set; }
        /// <summary>
        /// Adds every parameter's own time to this component's profiled span; for example, 40 ms
        /// profiled plus 5 ms on an input and 3 ms on an output reports 48 ms.
        /// </summary>
        public override TimeSpan ProcessorTime
        {
            get
            {
                var span = ProfiledSpan;
                foreach (var inputParam in Params.Input)
                {
                    span += inputParam.ProcessorTime;
                }
                foreach (var outputParam in Params.Output)
                {
                    span += outputParam.ProcessorTime;
                }
                return span;
            }
        }
        /// <summary>
        /// Reentry guard for Notify.
        /// </summary>
        protected bool IsNotifying { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// Fields are assigned directly rather than through the property setters, so no trimming or
        /// case conversion happens here; IsObsolete goes through its setter last so that Message
        /// receives "OBSOLETE".
        /// </summary>
        protected GHC_Base(GH_InstanceDescription signature, GH_Exposure exposure, Bitmap icon, bool isObsolete = false) : base
        (
            signature.Name,
            signature.NickName,
            signature.Description,
            signature.Category,
            // We don't want to automatically extract a subcategory as we preorder them.
            ToolbarManager.GetOrderedSubcategoryName(signature.SubCategory)
        )
        {
            _name = signature.Name;
            _nickname = signature.NickName;
            _description = signature.Description;
            _icon = icon;
            IsIconLess = _icon == null;
            _exposure = exposure;
            Signature = signature;
            IsObsolete = isObsolete;
        }


        public override string ToString()
        {
            // Pipe-separated text of the component guid, name, nickname and description.
            return string.Format("{0} | {1} | {2} | {3}", new[] { ComponentGuid.ToString(), Name, NickName, Description });
        }


        #region Refresh
        /// <summary>
        /// The _isRecomputing flag drops overlapping requests. Invoke runs DoRecompute
        /// synchronously on the editor's UI thread, and the flag is cleared there, in its scheduled
        /// callback, or here if the invoke throws.
        /// </summary>
        protected internal void Recompute(int schedule = 0)
        {
            if (_isRecomputing) return;

            try
            {
                _isRecomputing = true;
                if (Grasshopper.Instances.IsDocumentEditor)
                {
                    Grasshopper.Instances.DocumentEditor.Invoke(new Action(
                        () => DoRecompute(schedule)
                       ));
                }
            }
            catch
            {
                _isRecomputing = false;
            }
        }

        private void DoRecompute(int schedule = 0)
        {
            // A positive schedule is a delay in milliseconds. The callback expires without
            // recomputing because the scheduled solution itself will solve the component.
            if (schedule > 0)
            {
                var document = OnPingDocument();
                if (document == null) return;
                document.ScheduleSolution(schedule, new GH_Document.GH_ScheduleDelegate((doc) =>
                {
                    ExpireSolution(false);
                    _isRecomputing = false;
                }));
            }
            else
            {
                // The immediate path expires and recomputes, then lets Rhino process pending
                // messages before accepting new requests.
                ExpireSolution(true);
                Rhino.RhinoApp.Wait();
                _isRecomputing = false;
            }
        }

        /// <summary>
        /// A schedule of zero or less redraws immediately; a positive value queues the redraw on
        /// the document that many milliseconds later. The _isRefreshingPreview flag drops requests
        /// until the redraw runs.
        /// </summary>
        protected void RefreshPreview(int schedule = 0)
        {
            if (_isRefreshingPreview) return;

            try
            {
                _isRefreshingPreview = true;

                if (schedule <= 0)
                {
                    DoRefreshPreview();
                    return;
                }


                var document = OnPingDocument();
                if (document == null) return;
                // The delegate is created once and reused by later scheduled refreshes.
                if (_doRefreshPreviewDelegate == null) _doRefreshPreviewDelegate = new Action(DoRefreshPreview);
                document.ScheduleSolution(schedule, new GH_Document.GH_ScheduleDelegate((doc) => { _doRefreshPreviewDelegate(); }));
            }
            catch
            {
                _isRefreshingPreview = false;
            }
        }

        /// <summary>
        /// Redraws every view of the active Rhino document and clears the flag that RefreshPreview
        /// set.
        /// </summary>
        protected void DoRefreshPreview()
        {
            Rhino.RhinoDoc.ActiveDoc.Views.Redraw();
            Rhino.RhinoApp.Wait();

            _isRefreshingPreview = false;
        }
        #endregion

        #region Attributes
        public override void CreateAttributes()
        {
            // A typed reference is kept in _attributes alongside the base Attributes property.
            _attributes = new GHCA_Base<GHC_Base>(this);
            Attributes = _attributes;
        }
        /// <summary>
        /// True if any parameter is a preview object that reports itself preview-capable.
        /// </summary>
        public override bool IsPreviewCapable => Params.Any(p => p is IGH_PreviewObject pt ? pt.IsPreviewCapable : false);
        public void SetIcon(Bitmap icon)
        {
            _icon = icon;
        }
        #endregion


        #region Component
        /// <summary>
        /// Obsolete components always show "OBSOLETE"; otherwise a null message clears the label.
        /// </summary>
        protected virtual void DisplayMessage(string message = null)
        {
            Message = IsObsolete
                ? "OBSOLETE"
                : message;
        }

        /// <summary>
        /// Message is always updated. A canvas regen one millisecond later is scheduled only when
        /// no Notify is already in progress, and the finally block also checks for Escape.
        /// </summary>
        protected virtual void Notify(string message)
        {
            Message = message;

            if (IsNotifying)
            {
                return;
            }

            try
            {
                IsNotifying = true;
                Instances.ActiveCanvas.ScheduleRegen(1);
            }
            finally
            {
                IsNotifying = false;
                HandleEscape();
            }
        }

        /// <summary>
        /// Steps run in this order: rename parameters, raise the parameters-changed event if any
        /// exist, reset the message, then expire. Every path returns true.
        /// </summary>
        protected internal bool Redraw(bool includeMessage, bool redrawParameters, bool recompute = true)
        {
            if (redrawParameters)
            {
                RenameParameters();
            }

            if (Params.Input.Count > 0 || Params.Output.Count > 0)
                Params.OnParametersChanged();

            if (includeMessage)
                DisplayMessage(null);

            // Expires and recomputes unless the current document is mid-process; a missing session
            // or document counts as not processing, so it expires.
            if (!(GrasshopperSession.Current?.Document?.SolutionState == GH_ProcessStep.Process))
                ExpireSolution(true);

            return true;
        }

        /// <summary>
        /// Marshals DoRedraw onto the document editor and does nothing when there is no editor or a
        /// redraw is already running.
        /// </summary>
        protected void Redraw()
        {
            if (_isRedrawing)
            {
                return;
            }

            // Built once and reused on later calls.
            _doRedrawDelegate = _doRedrawDelegate ?? new Action(DoRedraw);

            if (Grasshopper.Instances.IsDocumentEditor)
            {
                Grasshopper.Instances.DocumentEditor.Invoke(_doRedrawDelegate);
            }
        }
        


        private void DoRedraw()
        {
            if (Grasshopper.Instances.ActiveCanvas == null) return;

            var document = OnPingDocument();
            if (_isRedrawing || document == null)
            {
                return;
            }

            try
            {
                _isRedrawing = true;
                // Clearing the document's attribute cache forces layouts to be rebuilt on the
                // regen scheduled next.
                document.DestroyAttributeCache();
                Grasshopper.Instances.ActiveCanvas.ScheduleRegen(1);
            }
            finally
            {
                _isRedrawing = false;
            }
        }
        #endregion

        #region Document
        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);

            // Unsubscribing first keeps repeated additions from registering the handler twice.
            CentralSettings.CanvasFullNamesChanged -= OnFullNamesChanged;
            CentralSettings.CanvasFullNamesChanged += OnFullNamesChanged;

            IsOnDocument = true;
            // The static flag means only the first component added in the process starts a license
            // refresh; the task is not awaited.
            if (!_alreadyProposedLogin)
            {
                _alreadyProposedLogin = true;
                Client.Instance.RefreshLicensesAsync();
            }
        }

        /// <summary>
        /// Closes any child window shell, runs base removal, then Dispose, which unsubscribes again
        /// and disposes the attributes on the main thread.
        /// </summary>
        public override void RemovedFromDocument(GH_Document document)
        {
            CentralSettings.CanvasFullNamesChanged -= OnFullNamesChanged;
            var childWindowHandler = Attributes as IGHA_ChildWindow;
            if (childWindowHandler != null)
            {
                childWindowHandler.Shell?.Close();
            }

            base.RemovedFromDocument(document);
            Dispose();
        }

        public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
        {
            var childWindowHandler = Attributes as IGHA_ChildWindow;
            // The child window is hidden only when the document is unloaded or closed; base
            // handling runs afterwards in every case.
            if (childWindowHandler != null && (context == GH_DocumentContext.Unloaded || context == GH_DocumentContext.Close))
            {
                childWindowHandler.HideWindow(false);
            }

            base.DocumentContextChanged(document, context);
        }

        #endregion

        #region IO Management
        protected abstract void RegisterInputs(GH_Component.GH_InputParamManager inputs);
        protected abstract void RegisterOutputs(GH_Component.GH_OutputParamManager outputs);
        /// <summary>
        /// Called once per iteration, and only when licensing passed; the returned emitters' alerts
        /// become runtime messages in SolveInstance.
        /// </summary>
        protected abstract void Work(IGH_DataAccess io, out List<IAlertEmitter> alerts);

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) => RegisterInputs(pManager);
        /// <summary>
        /// After outputs are registered, every parameter exists, so labels are applied and a redraw
        /// is requested.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            RegisterOutputs(pManager);
            RenameParameters();
            Redraw();
        }
        /// <summary>
        /// With full names on, each parameter shows its Name. Otherwise a side holding a single
        /// parameter shows only the nickname's first character; for example, a lone input nicknamed
        /// "Geo" shows "G", while two inputs show their whole nicknames.
        /// </summary>
        protected virtual void RenameParameters()
        {
            var singleIGHInput = Params.Input.Count == 1;
            var singleIGHOutput = Params.Output.Count == 1;
            foreach (var param in Params)
            {
                var isInput = Params.IsInputParam(param);
                var nickname = UseFullNames
                    ? param.Name
                    : (isInput ? singleIGHInput : singleIGHOutput)
                        ? param.NickName.First().ToString()
                        : param.NickName;
                // Undecorate in TryAddRelativeInputFloatingParameter reads back the name and
                // nickname that this call applies.
                ComponentHelpers.Decorate(param, isInput, param.Name, nickname, UseFullNames);
            }
            Params.OnParametersChanged();
        }

        public virtual void OnFullNamesChanged()
        {
            UseFullNames = CentralSettings.CanvasFullNames;
            RenameParameters();
            // Uses the parameterless Redraw, which clears the attribute cache and regenerates the
            // canvas.
            Redraw(); // Not ExpireSolution(), so no recomputing.
        }
        #endregion

        #region License
        /// <summary>
        /// Null means the component requires no license, and EnsureLicense then always succeeds.
        /// </summary>
        protected internal virtual LicensedAttribute License { get; }
        /// <summary>
        /// Forgets the cached result so the next EnsureLicense queries again; licensed components
        /// also expire without recomputing unless the document is mid-process.
        /// </summary>
        internal void ClearLicenseCache()
        {
            _isLicenseChecked = false;
            _lastLicenseCheck = DateTime.MinValue;
            _licensingAlert = null;

            _hasLicenses = false;

            if (License == null) return;
            if (OnPingDocument().SolutionState != GH_ProcessStep.Process)
                ExpireSolution(false);
        }

        /// <summary>
        /// The cache is valid only within the refresh duration; for example, with a ten-minute
        /// duration, a check made four minutes ago is reused.
        /// </summary>
        private bool IsLicenseChecked() => (_isLicenseChecked
            && DateTime.UtcNow - _lastLicenseCheck < Licenser.Instance.RefreshDuration);

        /// <summary>
        /// Returns the cached result while it is fresh and re-adds any stored alert, because
        /// runtime messages are cleared between solutions. Otherwise it blocks on a license
        /// refresh, checks each product and builds an alert naming the missing ones.
        /// </summary>
        private bool EnsureLicense()
        {
            if (License == null) return _hasLicenses = true;

            // Overwritten with the freshness test, so an expired cache reads as unchecked.
            _isLicenseChecked = IsLicenseChecked();
            if (_isLicenseChecked)
            {
                if (_licensingAlert != null) AddExceptionMessage(_licensingAlert);
                return _hasLicenses;
            }

            AsyncHelpers.RunSync(() => Licenser.Instance.RefreshLicensesAsync(License.Products));

            var missingLicenses = new List<string>();

            var products = License.Products;
            for (int i = 0; i < products.Length; i++)
            {
                var product = products[i];
                if (!Licenser.Instance.EnsureLicense(product, out var _))
                {
                    missingLicenses.Add(product);
                }
            }

            LicenseInvalidAlert alert;
            if (missingLicenses.Count == 0)
            {
                _hasLicenses = true;
                alert = null;
            }
            else
            {
                _hasLicenses = false;

                // One missing product is named alone; several are joined with commas in a single
                // alert.
                if (missingLicenses.Count == 1)
                    alert = new LicenseInvalidAlert("License not found.", "No license for " + missingLicenses[0] + " found.\nPlease ensure you are logged in, and if so, try connecting to the Internet or contacting your organization administrator.");
                else
                    alert = new LicenseInvalidAlert("License not found.", "No license for the following products: " + String.Join(", ", missingLicenses) + ".\nPlease ensure you are logged in, and if so, try connecting to the Internet or contacting your organization administrator.");
            }

            _licensingAlert = alert;

            if (_licensingAlert != null)
            {
                AddExceptionMessage(_licensingAlert);
            }

            // Timestamp taken after the check, so the refresh duration counts from when this check
            // finished.
            _isLicenseChecked = true;
            _lastLicenseCheck = DateTime.UtcNow;
            return _hasLicenses;
        }
        protected override void BeforeSolveInstance()
        {
            // Without licenses it returns before BeforeWork, so outputs are not cleared,
            // Iterations is not reset and the profiler is not restarted; SolveInstance then skips
            // Work.
            if (!EnsureLicense()) return;

            ProfiledSpan = TimeSpan.Zero;
            Profiler = Stopwatch.StartNew();
            try
            {
                BeforeWork();
            }
            catch (Exception exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solving initialization failed.");
                AddExceptionMessage(exception);
            }
        }
        protected virtual void BeforeWork()
        {
            Iterations = 0;
            ClearOutputData();
            if (IsSingleJobWorker)
            {
                EnsureSingleJob();
            }
        }
        /// <summary>
        /// The job count is the largest item-input value count or list-input path count; tree
        /// inputs are ignored. For example, an item input holding three values gives 3, which
        /// aborts.
        /// </summary>
        protected virtual void EnsureSingleJob()
        {
            int jobCount = 0;
            foreach (IGH_Param param in Params.Input)
            {
                switch (param.Access)
                {
                    case GH_ParamAccess.item:
                        if (param.VolatileDataCount > jobCount) jobCount = param.VolatileDataCount;
                        break;
                    case GH_ParamAccess.list:
                        if (param.VolatileData.PathCount > jobCount) jobCount = param.VolatileData.PathCount;
                        break;
                }
            }
            if (jobCount > 1)
            {
                ForceAbort = true;
                throw new InvalidOperationException($"This component can only run with a single set of inputs.\nYou are currently attempting to run this component {jobCount} times.");
            }
        }

        /// <summary>
        /// While set, every SolveInstance call returns immediately; AfterWork clears it at the end
        /// of the solution.
        /// </summary>
        private bool ForceAbort { get; set; } = false;
        protected override void SolveInstance(IGH_DataAccess da)
        {
            List<IAlertEmitter> alerts;
            if (ForceAbort) return;
            try
            {
                // Escape is checked before and after initialization, so a cancel stops the
                // iteration before Work runs.
                HandleEscape();
                JobInitialization(da);
                HandleEscape();

                if (_hasLicenses)
                    Work(da, out alerts);
                else
                    alerts = null;

                if (alerts != null && alerts.Count > 0)
                {
                    // Flattens every emitter's alert lists into one sequence, skipping null
                    // emitters, empty dictionaries and empty lists.
                    IEnumerable<RENDALOR.Alerts.Alert> groupedAlerts = from alertCapable in alerts
                                                                  where alertCapable?.Alerts?.Values.Any() ?? false
                                                                  from alertList in alertCapable.Alerts.Values
                                                                  where alertList?.Any() ?? false
                                                                  from alert in alertList
                                                                  select alert;
                    foreach (RENDALOR.Alerts.Alert alert in groupedAlerts)
                    {
                        AddExceptionMessage(alert);
                        // The first error-level alert leaves the loop through the catch below, so
                        // later alerts in the sequence are not reported.
                        if (alert.Severity == AlertLevel.Error) throw alert;
                    }
                }
            }
            catch (Exception exception)
            {
                AddExceptionMessage(exception);
            }

            // Obsolete components add their Message text as a warning on every iteration.
            if (IsObsolete)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, Message);
            }

            // Runs even after Work failed, so JobFinalization always gets its call.
            HandleEscape();
            JobFinalization(da);
        }
        protected virtual void JobInitialization(IGH_DataAccess io)
        {
            // Iteration holds the data access's index for the current iteration.
            Iteration = io.Iteration; // Index
            // This was put here so that the Iterations are still counted even if the Work() method fails.
            Iterations = Iterations + 1;
        }
        /// <summary>
        /// Empty hook for derived classes, called at the end of every iteration.
        /// </summary>
        protected virtual void JobFinalization(IGH_DataAccess io)
        {
        }
        /// <summary>
        /// Failures in AfterWork are reported rather than rethrown. The stopwatch is then stopped,
        /// and its elapsed time becomes ProfiledSpan, which ProcessorTime reads.
        /// </summary>
        protected override void AfterSolveInstance()
        {
            try
            {
                AfterWork();
            }
            catch (Exception exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solving finalization failed.");
                AddExceptionMessage(exception);
            }

            Profiler.Stop();
            ProfiledSpan = Profiler.Elapsed;
        }
        protected virtual void AfterWork()
        {
            // Clearing the abort flag here lets the next solution run normally.
            ForceAbort = false;
        }

        public override void ClearData()
        {
            base.ClearData();
            // Forgetting the root exception removes the copy-stack-trace menu item until a new
            // exception is recorded.
            _rootException = null;
        }

        /// <summary>
        /// Reflection wrappers are peeled off before the message level is chosen. Alerts map their
        /// severity to a Grasshopper level, anything else is an error. The first exception since
        /// the last ClearData is kept for the stack-trace menu item.
        /// </summary>
        protected void AddExceptionMessage(Exception exception)
        {
            var level = GH_RuntimeMessageLevel.Error;
            while (exception is TargetInvocationException tie)
            {
                exception = tie.InnerException;
            }

            Alert alert = exception as Alert;
            if (alert != null)
            {
                level = ComponentHelpers.ToGrasshopperLevel(alert.Severity);
                // An error alert during the first iteration clears the component's data; that also
                // resets the root exception, so this exception becomes the new root.
                if (alert.Severity == AlertLevel.Error && Iterations == 1) ClearData();
            }

            this.AddRuntimeMessage(level, CreateExceptionMessage(exception).TrimEnd('\r', '\n'));
            if (_rootException == null) _rootException = exception;
        }

        /// <summary>
        /// Walks the inner-exception chain and indents each level by eight more spaces; for
        /// example, "A" with inner "B" gives "A", then eight spaces and "B". Reflection wrappers
        /// recurse at the same depth, and aggregate exceptions are flattened, with each inner
        /// exception written at the same depth.
        /// </summary>
        private static string CreateExceptionMessage(Exception exception, int depth = 0)
        {
            var sb = new System.Text.StringBuilder();

            while (exception != null)
            {
                if (exception is TargetInvocationException targetEx)
                {
                    sb.Append(CreateExceptionMessage(targetEx.InnerException, depth));
                    exception = null;
                }
                else if (exception is AggregateException aggregatedException)
                {
                    foreach (var innerException in aggregatedException.Flatten().InnerExceptions)
                    {
                        sb.Append(CreateExceptionMessage(innerException, depth));
                    }

                    exception = null;
                }
                else
                {
                    string localMessage = exception is Alert alert ? alert.ToString() : exception.Message;
                    if (!String.IsNullOrEmpty(localMessage))
                        sb.AppendLine(new String(' ', depth * 8) + localMessage);

                    depth++;
                    exception = exception.InnerException;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The guard keeps OnEscape from running again while it is already handling a press.
        /// </summary>
        protected void HandleEscape()
        {
            if (!_isEscaping && GH_Document.IsEscapeKeyDown())
            {
                try
                {
                    _isEscaping = true;
                    OnEscape();
                }
                finally
                {
                    _isEscaping = false;
                }
            }
        }

        protected virtual void OnEscape()
        {
            // Requests an abort of the whole document solution, then warns, clears outputs and
            // expires downstream objects.
            var document = OnPingDocument();
            document?.RequestAbortSolution();
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Canceled by the user.");
            ClearOutputData();
            ExpireDownStreamObjects();
        }

        /// <summary>
        /// Builds the context menu in a fixed order. A failure at any step shows a notification and
        /// returns false.
        /// </summary>
        public override bool AppendMenuItems(ToolStripDropDown menu)
        {
            IGHA_ChildWindow childWindowHandler;

            try
            {
                Menu_AppendObjectNameEx(menu);
                if (IsPreviewCapable)
                    Menu_AppendPreviewItem(menu);

                Menu_AppendEnableItem(menu);
                Menu_AppendSeparator(menu);
                Menu_AppendRuntimeMessages(menu);
                AppendCopyStackTraceButton(menu);

                childWindowHandler = Attributes as IGHA_ChildWindow;
                if (childWindowHandler != null)
                {
                    AppendChildWindowMenuItems(menu, childWindowHandler);
                    Menu_AppendSeparator(menu);
                }

                AppendAdditionalMenuItems(menu);
                Menu_AppendSeparator(menu);

                AppendObjectHelp(menu);
                return true;
            }
            catch (Exception error)
            {
                UIClient.Notify(new AlertConfirmation("Component menu creation failed.", error.Message));
                return false;
            }
        }

        private Exception _rootException;
        /// <summary>
        /// Offered only when there are runtime messages and an exception was recorded; the item is
        /// inserted before whatever item is currently last in the menu.
        /// </summary>
        private void AppendCopyStackTraceButton(ToolStripDropDown menu)
        {
            if (RuntimeMessageLevel != GH_RuntimeMessageLevel.Blank && _rootException != null)
            {
                var menuCount = menu.Items.Count - 1;
                menu.Items.Insert(menuCount,
                    new ToolStripMenuItem(Resources.Captions.Component_CopyStackTrace, null,
                        new EventHandler((a, b) => { CopyStackTrace(); })) { ToolTipText = Resources.Captions.Component_CopyStackTraceTooltip });
            }
        }

        private void CopyStackTrace()
        {
            // Copies the root exception to the clipboard as markdown.
            Clipboard.SetText(RENDALOR.Alerts.AlertHelpers.ToMarkDown(_rootException));
        }
        protected void AppendChildWindowMenuItems(ToolStripDropDown menu, IGHA_ChildWindow attributes)
        {
            Menu_AppendItem(menu, Resources.Captions.Component_ShowChildWindow, new EventHandler((a, b) => attributes.ShowWindow()));
        }
        /// <summary>
        /// The standard help item is appended and then taken off as the last entry, replaced by a
        /// documentation item that opens the component browser; the removed item is disposed after
        /// the replacement is added.
        /// </summary>
        protected void AppendObjectHelp(ToolStripDropDown menu)
        {
            Menu_AppendObjectHelp(menu);
            var remove = menu.Items[menu.Items.Count - 1];
            menu.Items.Remove(remove);

            var icon = Resources.ComponentIcons.ComponentIcons.Documentation;
            ToolStripMenuItem element = new ToolStripMenuItem(Resources.Captions.MainMenu_Documentation, icon, OnHelpClicked) { ToolTipText = Resources.Captions.Component_DocumentationTooltip };
            menu.Items.Add(element);
            remove.Dispose();
        }

        private void OnHelpClicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the component browser and selects this component; any failure is shown as
                // a notification.
                var helpMenu = GrasshopperClient.Instance.Menu.Help;
                helpMenu.ShowComponentBrowser();
                helpMenu.Browser.SetSelection(this);
            }
            catch (Exception error)
            {
                UIClient.Notify(new AlertConfirmation("The help browser failed to open.", error.Message));
            }
        }

        /// <summary>
        /// Empty hook for derived classes to add menu items; AppendMenuItems calls it before the
        /// help entry.
        /// </summary>
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
        }

        protected virtual void NotifyDeserializationException(string message, string title = "A component failed to load properly")
        {
            // Produces, for example, "A component failed to load properly: Name (Nick) guid" with
            // "=> message" on the next line.
            GrasshopperClient.Notify($"\n{title}: " + $"{Name} ({NickName}) {InstanceGuid}\n=> {message}");
        }
        /// <summary>
        /// Unsubscribes from the settings event and disposes any disposable attributes on the main
        /// thread.
        /// </summary>
        public virtual void Dispose()
        {
            CentralSettings.CanvasFullNamesChanged -= OnFullNamesChanged;

            var attributes = Attributes as IDisposable;
            if (attributes != null)
                UIClient.RunOnMainThread(attributes.Dispose);
        }
        #endregion

        #region Gets/Sets & Alerting + Alert Helpers
        /// <summary>
        /// An input whose access is not item throws. Missing data falls back to defaultValue, and
        /// AlertInput decides whether that is accepted; result stays default(T) when defaultValue
        /// is null. Data that is present goes through AlertNull unless checkNull is false.
        /// </summary>
        public bool GetItem<T>(IGH_DataAccess io, int inputIndex, T defaultValue, out T result, bool strict = true, bool strictOptional = false, bool checkNull = true)
        {
            result = default(T);
            if (InputExists(inputIndex))
            {
                var param = Params.Input[inputIndex];
                if (param.Access != GH_ParamAccess.item) 
                    throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "Invalid parameter.", $"The parameter {param} is not an item.");

                if (!io.GetData(inputIndex, ref result))
                {
                    var defaultValueString = "";
                    if (defaultValue != null)
                    {
                        result = defaultValue;
                        defaultValueString = defaultValue.ToString();
                    }

                    return AlertInput(param, defaultValueString, strict, strictOptional) != (GH_RuntimeMessageLevel.Error);
                }

                // AlertNull either returns Blank or throws, so the comparison below is true
                // whenever it returns.
                if (!checkNull) return true;

                var severity = GH_RuntimeMessageLevel.Error;
                return AlertNull(param, result, severity) != severity;
            }

            return false;
        }


        /// <summary>
        /// An empty list counts as missing, and result is replaced by defaultValue, which may be
        /// null. Otherwise the flow matches GetItem.
        /// </summary>
        public bool GetList<T>(IGH_DataAccess io, int inputIndex, List<T> defaultValue, out List<T> result, bool strict = true, bool strictOptional = false, bool checkNullOrEmpty = true)
        {
            result = new List<T>();
            if (InputExists(inputIndex))
            {
                var param = Params.Input[inputIndex];
                if (param.Access != GH_ParamAccess.list)
                {
                    throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error,
                        "Invalid parameter.", $"The parameter {param} is not a list.");
                }

                if (!io.GetDataList(inputIndex, result) || result.Count < 1)
                {
                    result = defaultValue;
                    var defaultValueString = "";
                    if (defaultValue != null)
                    {
                        defaultValueString = defaultValue.ToString();
                    }

                    return AlertInput(param, defaultValueString, strict, strictOptional) != (GH_RuntimeMessageLevel.Error);
                }

                if (!checkNullOrEmpty) return true;

                var severity = GH_RuntimeMessageLevel.Error;
                return AlertNull(param, result, severity) != severity;
            }

            return false;
        }


        /// <summary>
        /// A missing, null or empty tree falls back to defaultValue without any missing-input
        /// warning, so only the null check below can reject it.
        /// </summary>
        public bool GetTree<T>(IGH_DataAccess io, int inputIndex, GH_Structure<T> defaultValue, out GH_Structure<T> result, bool strict = true, bool strictOptional = false, bool checkNullOrEmpty = true) where T : IGH_Goo
        {
            if (InputExists(inputIndex))
            {
                var param = Params.Input[inputIndex];
                if (param.Access != GH_ParamAccess.tree) 
                    throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "Invalid parameter.", $"The parameter {param} is not a tree.");

                if (!io.GetDataTree(inputIndex, out result) || result == null || result.IsEmpty)
                {
                    result = defaultValue;
                }

                if (!checkNullOrEmpty) return true;

                var severity = GH_RuntimeMessageLevel.Error;
                return AlertNull(param, result, severity) != severity;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Outcomes by case. Required input, not strict: returns Warning and adds no message.
        /// Required and strict: throws. Optional with strictOptional: throws. Optional without
        /// strictOptional: warns, for example "Missing input: Count was assigned a default value
        /// (5).", and returns Blank.
        /// </summary>
        private GH_RuntimeMessageLevel AlertInput(IGH_Param param, string defaultValue, bool strict, bool strictOptional)
        {
            if (!(param.Optional || strict))
                return GH_RuntimeMessageLevel.Warning;

            if (param.Optional == false || param.Optional && strictOptional)
                throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "Invalid parameter.", "Missing input: please assign a value to the " + param.Name + " input.");

            var defaultSubAlert = (string.IsNullOrEmpty(defaultValue)) ? "" : " (" + defaultValue + ")";
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Missing input: {param.Name} was assigned a default value" + defaultSubAlert + ".");

            return GH_RuntimeMessageLevel.Blank;
        }

        /// <summary>
        /// A non-collection value passes only if the parameter holds volatile data, and a
        /// collection passes only if it has at least one element; every other case throws.
        /// </summary>
        private static GH_RuntimeMessageLevel AlertNull(IGH_Param param, object value, GH_RuntimeMessageLevel severity = GH_RuntimeMessageLevel.Error)
        {
            if (value != null)
            {
                var alertCapable = value as ICollection;
                if (!(alertCapable == null && param.VolatileData.IsEmpty || alertCapable != null && alertCapable.Count < 1))
                    return GH_RuntimeMessageLevel.Blank;
            }

            throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "Invalid parameter.", "Null input: please assign a valid value to the " + param.Name + " input.");
        }

        /// <summary>
        /// A negative index throws, or returns false when alert is false.
        /// </summary>
        private bool InputExists(int inputIndex, bool alert = true)
        {
            if (inputIndex < 0)
            {
                if (!alert) return false;
                throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "Invalid parameter.", $"Invalid input: the parameter of index {inputIndex} does not exist.");
            }

            if (inputIndex > Params.Input.Count)
                throw new ArgumentInvalidAlert(RENDALOR.Resources.AlertTopics.Argument, AlertLevel.Error, "Invalid parameter.", $"Invalid input: the parameter of index {inputIndex} does not exist.");

            return true;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Static, so the license refresh in AddedToDocument is requested once for all instances.
        /// </summary>
        internal static bool _alreadyProposedLogin = false;
        internal bool _isLicenseChecked = false;
        private bool _hasLicenses = false;
        private Alert _licensingAlert;
        private string _name;
        protected string _nickname;
        private string _description;
        internal bool _isRefreshingPreview;
        private readonly GH_Exposure _exposure;
        private Bitmap _icon;
        private bool _isObsolete;
        protected bool _isRecomputing = false;
        private Action _doRefreshPreviewDelegate = null;
        private GHCA_Base<GHC_Base> _attributes;
        /// <summary>
        /// Replaced by a freshly started stopwatch in each BeforeSolveInstance that passes
        /// licensing.
        /// </summary>
        protected virtual Stopwatch Profiler { get; set; } = new Stopwatch();
        protected virtual TimeSpan ProfiledSpan { get; set; } = TimeSpan.Zero;
        private DateTime _lastLicenseCheck = DateTime.MinValue;

        private Action _doRedrawDelegate = null;
        private bool _isRedrawing = false;

        private bool _isEscaping = false;
        #endregion

        #region Previous scripting component
        /// <summary>
        /// Creates a boolean toggle once to read its ComponentGuid and caches it in the static
        /// _workToggleId.
        /// </summary>
        protected static Guid BooleanToggleIdentity
        {
            get
            {
                if (_workToggleId != null) return (Guid)_workToggleId;
                var packageToggle = new GH_BooleanToggle();
                _workToggleId = packageToggle.ComponentGuid;
                return (Guid)_workToggleId;
            }
        }

        /// <summary>
        /// Clears data on every output parameter; BeforeWork and OnEscape call this.
        /// </summary>
        protected void ClearOutputData()
        {
            foreach (IGH_Param param in Params.Output)
            {
                param.ClearData();
            }
        }
        #endregion

        #region private stuff

        /// <summary>
        /// Layout is refreshed first so the input grip position is current. The new object is
        /// emitted by type id and cast to T, added to the document, named with the input's
        /// undecorated name and nickname, placed, recorded for undo and connected as a source. It
        /// returns false, with nothing connected, if the document rejects the object.
        /// </summary>
        protected bool TryAddRelativeInputFloatingParameter<T>(GH_Document document, IGH_Param inputParameter, Guid floatingParameterTypeId, out T floatingParameter) where T : class, IGH_Param
        {
            Attributes.ExpireLayout();
            Attributes.PerformLayout();

            ComponentHelpers.Undecorate(inputParameter, out var name, out var nickname);

            floatingParameter = (T)Instances.ComponentServer.EmitObject(floatingParameterTypeId);

            if (!document.AddObject(floatingParameter, false, int.MaxValue))
            {
                return false;
            }
            floatingParameter.Name = name;
            floatingParameter.NickName = nickname;

            floatingParameter.Attributes.ExpireLayout();
            floatingParameter.Attributes.PerformLayout();

            PointF? inputGrip = ParameterHelpers.GetInputGrip(inputParameter);
            var grip = inputGrip.Value;
            // Places the new parameter 24 units to the left of the grip and vertically centered on
            // it; for example, grip (100, 50) and size 50 by 20 give pivot (26, 40).
            floatingParameter.Attributes.Pivot = new PointF(grip.X - 24f - floatingParameter.Attributes.Bounds.Width, grip.Y - floatingParameter.Attributes.Bounds.Height / 2f);

            document.UndoUtil.RecordAddObjectEvent(string.Concat("Add ", floatingParameter.Name), floatingParameter);

            inputParameter.AddSource(floatingParameter);
            return true;
        }

        /// <summary>
        /// Null until BooleanToggleIdentity first runs.
        /// </summary>
        private static Guid? _workToggleId;
        #endregion
    }
}
