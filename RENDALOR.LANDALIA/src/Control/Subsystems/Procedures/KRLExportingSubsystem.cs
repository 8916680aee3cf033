/*
 * Shared logic for exporting procedures to the LANDALIA KRL language, specialized by subclasses
 * that pass a version string. On first use of the type, the embedded language definitions are
 * written to disk and registered with the language manager. Before export, each set of procedures
 * is checked against two rules: the first motion must be in joint space, and no synchronous joint
 * motion may be synchronized with another procedure in the same export. Procedures get the
 * LANDALIA ProcedureExportSettings as their default settings.
 */
using RENDALOR.Alerts;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Linguistics;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.LANDALIA.Control.Subsystems.Procedures
{
    [DataContract]
    public abstract class KRLExportingSubsystem : ProcedureExportingSubsystem
    {
        #region Construction
        /// <summary>
        /// The KRL language definitions ship inside this assembly as JSON; they are installed,
        /// compressed as the language manager reads them, in a folder beside the assembly, and
        /// that folder is searched for languages.
        /// </summary>
        static KRLExportingSubsystem()
        {
            var assembly = typeof(KRLExportingSubsystem).Assembly;
            // The folder sits beside the assembly file and is created if missing; File.Create
            // overwrites same-named files each time the type is initialized.
            var folder = Path.Combine(Path.GetDirectoryName(assembly.Location), "Languages");
            Directory.CreateDirectory(folder);
            // Only resources whose names end in .json are installed, each named after the resource
            // with .json replaced by the language extension.
            foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".json")))
            {
                using (var source = assembly.GetManifestResourceStream(resource))
                using (var target = new GZipStream(File.Create(Path.Combine(folder, Path.GetFileNameWithoutExtension(resource) + "." + FileExt.Language)), CompressionMode.Compress))
                    source.CopyTo(target);
            }
            // Registered only after every file is written, so the folder is complete when it is
            // added.
            LanguageManager.Instance.AddSearchDirectory(folder);
        }

        protected KRLExportingSubsystem(string version) : base(new LanguageIdentifier("KRL", "LANDALIA", version))
        { }

        protected KRLExportingSubsystem(ProcedureExportingSubsystem clonee) : base(clonee)
        { }

        public override bool SupportsMultipleProcedures => true;
        #endregion

        #region Methods: Protected

        protected override bool EnsureProceduresCanBeExported(Dictionary<Procedure, ProcedureExportSettingsBase> procedureSettings, out AggregateException issues)
        {
            var procedures = procedureSettings.Keys.ToArray();
            var message = new List<Exception>();
            // The base method's return value is ignored; only its issues are collected, and the
            // final verdict rests on the combined list.
            base.EnsureProceduresCanBeExported(procedureSettings, out issues);
            if (issues != null)
                message.AddRange(issues.InnerExceptions);
            foreach (Procedure p in procedures)
            {
                // A procedure with no motions skips this check.
                if (p.SimulationGraph.Motions.Count > 0 && p.SimulationGraph.Motions[0].SolvedSettings.Space !=
                    MotionSpace.Joint )
                {
                    message.Add(
                        new ProgramLoadingAlert(AlertLevel.Error, "LANDALIA procedures must start with a joint motion.",
                            "Please ensure that the first motion of " + p.Identity.Alias + " is in Joint space.")
                    );
                }
                 // Caches, per sync setting, whether at most one of the procedures being exported
                 // takes part in it, and the cache starts empty for each procedure. For example, a
                 // sync shared by A, B and C fails when A and B are exported together but passes
                 // when only A is.
                 Dictionary<SyncSettings, bool> syncSettingsHasSingleProcedure =
                     new Dictionary<SyncSettings, bool>(); 
                 foreach (var action in p.SimulationGraph.Motions)
                 {
                     if (action.SolvedSettings.Space == MotionSpace.Joint && action.IsSynchronous)
                     {
                         if (!syncSettingsHasSingleProcedure.TryGetValue(action.Sync, out var hasSingleProcedure))
                         {
                             syncSettingsHasSingleProcedure[action.Sync] = hasSingleProcedure =
                                 action.Sync.SynchronizedProcedures.Count(procedure => procedures.Contains(procedure)) <= 1;
                         }

                         if (!hasSingleProcedure)
                             message.Add(new ProgramLoadingAlert(AlertLevel.Error, "LANDALIA procedures cannot synchronize joint motions.",
                                      "Please unsynchronize " + action.Identity.Alias + " in " + p.Identity.Alias +
                                      " or change its motion space.")
                             );
                     }
                 }
            }
               

            // Issues is null exactly when the method returns true.
            issues = message.Count > 0 ? new AggregateException(message) : null;
            return message.Count <= 0;
        }
        protected override ProcedureExportSettingsBase GetDefaultExportSettings()
        {
            return new ProcedureExportSettings(null);
        }
        #endregion

    }
}
