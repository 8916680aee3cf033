/*
 * Exports procedures to a machine language in two phases: each procedure is first translated into
 * a populated exporter, then every result is written to disk. TryExportProcedureAsync holds the
 * session control read lock for the whole run. Within it, the method resets the stored settings,
 * nests child procedures under their parents' settings, validates the set, translates the
 * top-level procedures (optionally in parallel) and finally writes them in order. Per-procedure
 * settings live in _procedureSettings through AddSettings and RemoveSettings. Subclasses choose
 * the exporter, default settings and validation rules.
 */
using RENDALOR.Alerts;
using RENDALOR.Control.Subsystems.Execution;
using RENDALOR.Linguistics;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Helpers;

namespace RENDALOR.Control.Subsystems.Procedures
{
    [DataContract]
    public abstract partial class ProcedureExportingSubsystem : ICloneable<IControllerSubsystem>, IControllerSubsystem, IProcedureExportingSubsystem
    {
        #region Properties
        [DataMember]
        public List<LanguageIdentifier> Languages { get; protected set; }
        [DataMember]
        public LanguageIdentifier SelectedLanguage { get; set; }
        public IController Controller { get; set; }
        public bool IsTranslating { get; private set; }

        /// <summary>
        /// Only the translation phase is parallelized when a subclass turns this on; writing in
        /// WriteAllProcedures stays sequential.
        /// </summary>
        public virtual bool ParallelizeProcedureExport { get; protected set; } = false;
        /// <summary>
        /// When false, EnsureProceduresCanBeExported rejects any export with more than one enabled
        /// procedure.
        /// </summary>
        public abstract bool SupportsMultipleProcedures { get; }

        [DataMember]
        protected Dictionary<Procedure, ProcedureExportSettingsBase> _procedureSettings;
        public IReadOnlyDictionary<Procedure, ProcedureExportSettingsBase> ProcedureSettings => _procedureSettings;
        #endregion

        #region Constructors
        /// <summary>
        /// Without a list of languages, the selected language is the only one offered.
        /// </summary>
        protected ProcedureExportingSubsystem(LanguageIdentifier selectedLanguage, IEnumerable<LanguageIdentifier> languages = null)
        {
            SelectedLanguage = selectedLanguage;
            // The list is copied, so later changes to the caller's sequence do not affect it; for
            // example, a null list with language X gives Languages = [X].
            Languages = languages?.ToList() ?? new List<LanguageIdentifier> { selectedLanguage };
            _procedureSettings = new Dictionary<Procedure, ProcedureExportSettingsBase>();
        }

        /// <summary>
        /// The clone gets only the language choices; its settings dictionary starts empty and
        /// Controller is left unset.
        /// </summary>
        protected ProcedureExportingSubsystem(ProcedureExportingSubsystem clonee)
            : this(clonee.SelectedLanguage, clonee.Languages) { }
        #endregion

        #region Methods
        public abstract IControllerSubsystem Clone();

        public virtual Task<List<ProcedureExportResult>> TryExportProcedureAsync(
            Procedure[] procedures,
            string destination = "",
            DeclarationMode mode = DeclarationMode.Inline,
            CancellationToken? cancel = null,
            BackgroundProgress progress = null)
        {
            // A null argument falls back to the executor's procedures; if the executor is not a
            // procedure executor the value stays null and the next check throws.
            if (procedures == null)
                procedures = (Controller.Executor as IProcedureExecutingSubsystem)?.Procedures.ToArray();

            if (procedures == null)
                throw new ArgumentNullException(nameof(procedures), "No procedures given and no procedure executor from which they can be extracted.");

            // A null SelectedLanguage falls back to the first offered language.
            LanguageIdentifier targetLanguage = SelectedLanguage ?? Languages?.FirstOrDefault();

            // An empty procedure array or no usable language returns an empty list before the lock
            // is taken.
            if (procedures.Length >= 1)
            {
                if (targetLanguage == null)
                    return Task.FromResult(new List<ProcedureExportResult>());
            }
            else
                return Task.FromResult(new List<ProcedureExportResult>());

            var cancellationToken = cancel ?? CancellationToken.None;

            List<ProcedureExportResult> results = new List<ProcedureExportResult>();

            // A second export started while one is running returns an empty list instead of
            // waiting.
            if (IsTranslating)
                return Task.FromResult(results);

            // Failing to get the read lock within its timeout aborts the export; once acquired,
            // the finally block releases it.
            if (!Session.Current.ControlGroup.ControlLock.Lock.TryEnterReadLock(Session.Current.ControlGroup.ControlLock.LockRequestTimeOut))
                throw new MemberAccessException("Procedure translation failed.");

            try
            {
                IsTranslating = true;

                if (!LanguageManager.Instance.Search(targetLanguage, out var machineLanguage))
                    throw new Alert(
                        AlertTopics.Linguistics,
                        AlertLevel.Error,
                        title: "Target language not found.",
                        message: $"The language {targetLanguage} was not found.");

                // Every stored settings object is reset, including those of procedures not in this
                // export, before children are attached below.
                foreach (ProcedureExportSettingsBase s in ProcedureSettings.Values)
                {
                    s.Reset();
                }

                var settingsDictionary = new Dictionary<Procedure, ProcedureExportSettingsBase>(procedures.Length);
                List<Procedure> procedureList = new List<Procedure>();

                // Every requested procedure gets an entry, with null when no settings were stored
                // for it; a procedure listed twice gets one dictionary entry but two procedureList
                // entries.
                for (int i = 0; i < procedures.Length;)
                {
                    var p = procedures[i];

                    settingsDictionary[p] = null;
                    procedureList.Add(p);

                    if (!ProcedureSettings.TryGetValue(p, out var s))
                    {
                        i++;
                        continue;
                    }

                    settingsDictionary[p] = s;
                    i++;
                }

                // This copy keeps nested procedures visible, so a child can still find a parent
                // that has itself been nested.
                var allSettings = new Dictionary<Procedure, ProcedureExportSettingsBase>(settingsDictionary);

                foreach (Procedure procedure in procedureList)
                {
                    var settings = settingsDictionary[procedure];

                    // Procedures without settings or without a parent stay top-level.
                    if (settings?.Parent is null)
                        continue;

                    // A child is matched to its parent first by identity, then by the actor of the
                    // first motion in each simulation graph. Both lookups read a copy taken before
                    // nesting, so a parent that has already been nested under another procedure
                    // can still be found.
                    var parentSettings = allSettings.FirstOrDefault(kvp => kvp.Key.Identity.Equals(settings.Parent.Identity)).Value
                        ?? allSettings.FirstOrDefault(kvp => kvp.Key.SimulationGraph?.Motions[0]?.Actor?.Equals((IIdentifiable)settings.Parent.SimulationGraph?.Motions[0]?.Actor) ?? false).Value;

                    // A parent that is not part of this export cannot be matched, so the whole
                    // export stops with an alert.
                    if (parentSettings is null)
                        throw new Alert(
                            AlertTopics.Linguistics,
                            AlertLevel.Error,
                            title: "Procedure nesting error.",
                            message: $"The procedure, {settings.Parent.Identity.Alias}, listed as the parent for procedure {procedure.Identity.Alias} could not be found. This may be because it is not being exported.");

                    if (parentSettings.Children is null)
                        parentSettings.Children = new List<Procedure>();

                    // The child is attached to its parent and leaves the top-level set, so it is
                    // exported only through its parent.
                    parentSettings.Children.Add(procedure);
                    settingsDictionary.Remove(procedure);
                }

                // Known procedures are the top-level ones and unknown are the nested children; for
                // example, exporting A, B, C where C's parent is A gives known {A, B} and unknown
                // [C].
                var knownProcedures = settingsDictionary.Keys.ToArray();
                var unknownProcedures = procedures.Except(knownProcedures).ToList();

                procedures = knownProcedures;
                // Try and export procedures
                if (EnsureProceduresCanBeExported(settingsDictionary, out var issues))
                {
                    for (int i = 0; i < procedures.Length;)
                    {
                        var p = procedures[i];

                        // Procedures without stored settings get defaults, which are null in the
                        // base class, so TranslateProcedure skips them.
                        settingsDictionary[p] = settingsDictionary[p] ?? GetDefaultExportSettings();
                        var settings = settingsDictionary[p];
                        if (settings != null)
                        {
                            settings.PrepareProcedure(p);
                            // Every top-level settings object receives the same list of all nested
                            // children.
                            settings.AllChildProcedures = unknownProcedures;
                        }

                        i++;
                    }

                    ProcedureExportProgressSettings.ResizeWindow(progress, procedures, false);

                    if (ParallelizeProcedureExport)
                    {
                        // The list is pre-sized so each parallel iteration writes its own index,
                        // keeping results in input order.
                        results = CollectionHelpers.FillList<ProcedureExportResult>(null, procedures.Length);
                        Parallel.ForEach(procedures, DefaultSettings.Current.ParallelOptions, (proc, state, index) => 
                            results[(int)index] = TranslateProcedure(proc, machineLanguage, settingsDictionary[proc], destination, cancellationToken, progress, mode));
                    }
                    else
                        for (int i = 0; i < procedures.Length;)
                        {
                            // Cancellation is checked between procedures only in the sequential
                            // path; the parallel path relies on the token passed into
                            // TranslateProcedure.
                            cancellationToken.ThrowIfCancellationRequested();

                            var p = procedures[i];

                            results.Add(TranslateProcedure(p, machineLanguage, settingsDictionary[p], destination, cancellationToken, progress, mode));

                            i++;
                        }
                }
                else
                    throw issues ?? new Exception("Procedures were not valid for export but no reason was given by the extension developer.");

                // Writing starts only after every procedure has been translated, so a translation
                // failure means nothing is written.
                WriteAllProcedures(results, cancellationToken, progress);

                return Task.FromResult(results);
            }
            finally
            {
                Session.Current.ControlGroup.ControlLock.Lock.ExitReadLock();
                // The flag is cleared after the lock is released, on success and on failure alike.
                IsTranslating = false;
            }
        }

        /// <summary>
        /// Translate a procedure graph in preparation for export.
        /// </summary>
        /// <param name="procedure">The procedure to be exported.</param>
        /// <param name="language">The machine language to be used in exporting.</param>
        /// <param name="settings">The export settings of the procedure.</param>
        /// <param name="path">The destination the procedure will be output to.</param>
        /// <param name="cancel">Usually given by a CancelSource, issues a Cancel call when the translation should be aborted.</param>
        /// <param name="progress">The report which receives updates on the status of the export.</param>
        /// <param name="declaration">Determines whether to use constant/variable declaration or just inline values.</param>
        protected virtual ProcedureExportResult TranslateProcedure(
            Procedure procedure
            , MachineLanguage language
            , ProcedureExportSettingsBase settings
            , string path
            , CancellationToken cancel
            , BackgroundProgress progress
            , DeclarationMode declaration = DeclarationMode.Inline)
        {
            // Success stays false until WriteProcedure finishes writing this result.
            var result = new ProcedureExportResult(path, procedure, settings) { Success = false };

            // A missing procedure, missing settings or disabled settings produce a result with no
            // exporter, which WriteProcedure later skips through its settings check.
            if (procedure == null || settings == null || !settings.Enabled)
                return result;

            try
            {
                var exporter = GetExporter(procedure, language, settings);
                result.Exporter = exporter;

                // Populate builds the translated output in memory; nothing touches the file system
                // until Write is called.
                exporter.Populate(cancel, progress, declaration);

                return result;
            }
            catch(Exception e)
            {
                // Any failure becomes an alert that aborts the whole export, not just this
                // procedure.
                throw new Alert(AlertTopics.Linguistics, AlertLevel.Error, title: "Procedure translation failed.", message: e.Message, innerException: e);
            }
        }

        protected virtual void WriteAllProcedures(List<ProcedureExportResult> translationResults, CancellationToken cancel, BackgroundProgress progress)
        {
            foreach (var result in translationResults)
            {
                cancel.ThrowIfCancellationRequested();
                WriteProcedure(result, cancel, progress);
            }
        }

        protected virtual void WriteProcedure(ProcedureExportResult translationResult, CancellationToken cancel, BackgroundProgress progress)
        {
            // The settings may rewrite the root path for each procedure before the directory is
            // created.
            var exportPath = translationResult.RootPath;

            var settings = translationResult.Settings;
            if (settings != null && settings.Enabled)
                exportPath = settings.UpdateExportPath(exportPath);
            else
                return;

            // The directory and any missing parents are created; an existing directory is left as
            // is.
            Directory.CreateDirectory(exportPath);

            try
            {
                translationResult.Exporter.Write(cancel, progress, translationResult, exportPath);
                // Success is set only after Write returns without throwing.
                translationResult.Success = true;
            }
            catch(Exception e)
            {
                throw new Alert(AlertTopics.Linguistics, AlertLevel.Error, title: "Procedure translation failed.", message: e.Message, innerException: e);
            }
        }

        protected virtual ILanguageExporter GetExporter(Procedure procedure, MachineLanguage language, ProcedureExportSettingsBase settings) => new LanguageExportGraphProcedureVisitor(language, procedure, settings);

        protected virtual bool EnsureProceduresCanBeExported(Dictionary<Procedure, ProcedureExportSettingsBase> procedures, out AggregateException issues)
        {
            issues = null;
            // Only enabled settings count; for example, three procedures where one is disabled and
            // one has null settings give a count of 1.
            var toExportCount = procedures.Values.Count(s => s?.Enabled == true);
            if (!SupportsMultipleProcedures && toExportCount > 1)
            {
                issues = new AggregateException(new ProgramLoadingAlert(
                    severity: AlertLevel.Error, 
                    title: "Multiple Procedures Not Supported.", 
                    message: $"This exporter doesn't accept multiple procedures but {toExportCount} were given."));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The base class offers no defaults, so procedures without explicit settings are not
        /// exported.
        /// </summary>
        protected virtual ProcedureExportSettingsBase GetDefaultExportSettings() => null;

        public virtual bool AddSettings(
           Procedure procedure,
           ProcedureExportSettingsBase settings,
           bool overwrite = true)
        {
            // Replacing an existing entry goes through RemoveSettings, so overrides of removal
            // also run on overwrite.
            if (_procedureSettings.ContainsKey(procedure))
            {
                if (!overwrite)
                    return false;

                RemoveSettings(procedure);
            }

            _procedureSettings[procedure] = settings;
            return true;
        }

        public virtual bool RemoveSettings(Procedure procedure)
        {
            // A null procedure returns true without touching the dictionary; otherwise the result
            // is true only if an entry was actually removed.
            return procedure == null || _procedureSettings.Remove(procedure);
        }
        #endregion
    }
}
