/*
 * Exports procedures as URScript for UR controllers, using a settings type that carries a
 * UseProcessMove flag into each prepared procedure. The exporting subsystems each pass a version
 * string to the base, which builds a URScript language identifier from it; both concrete
 * subsystems pass "3.1" and differ only in their capability attributes. Before the subsystem type
 * is first used, its static constructor writes the embedded JSON language definitions as gzip
 * files into a Languages folder beside the assembly. It then registers that folder with the
 * language manager. Each subsystem exports only one procedure at a time.
 */
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using RENDALOR.UniversalRobots.Control;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using RENDALOR.Linguistics;
using RENDALOR.Resources;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.UniversalRobots.Control.Subsystems.Procedures
{
    [DataContract]
    public class ProcedureExportSettings : ProcedureExportSettingsBase
    {
        /// <summary>
        /// The base receives a fixed false and -1 for its last two parameters, so callers only
        /// choose enabled and asLibrary.
        /// </summary>
        [JsonConstructor]
        public ProcedureExportSettings(Procedure parent,
            bool enabled = true,
            bool asLibrary = false,
            bool useProcessMove = true)
            : base(parent, enabled, asLibrary, false, -1)
        {
            //Mundane, but required to support change properties via JSON.
            this.useProcessMove = useProcessMove;
        }

        private bool useProcessMove = true;
        [DataMember]
        public bool UseProcessMove
        {
            get { return useProcessMove; }
            set
            {
                // Returning early means assigning the current value, such as true over true,
                // raises no change notification.
                if (useProcessMove == value)
                    return;
                useProcessMove = value;
                OnPropertyChanged();
            }
        }

        /// <inheritdoc cref="ProcedureExportSettingsBase.IsValid"/>
        public override bool IsValid => true;

        public override void PrepareProcedure(Procedure procedure)
        {
            base.PrepareProcedure(procedure);

            // The option travels with the procedure under this key.
            procedure.ExtensionProperties[Helpers.Linguistics.UseProcessMove] = UseProcessMove;
        }

        /// <summary>
        /// The clone chains to the public constructor, copying the parent, enabled, asLibrary and
        /// the flag.
        /// </summary>
        protected ProcedureExportSettings(ProcedureExportSettings clonee) : this(clonee.Parent, clonee.Enabled, clonee.AsLibrary, clonee.UseProcessMove) { }

        public override SettingsBase Clone() => new ProcedureExportSettings(this);

        /// <summary>
        /// Equality requires the same settings type, equal base settings and the same
        /// UseProcessMove value.
        /// </summary>
        public override bool Equals(ProcedureExportSettingsBase other) => other is ProcedureExportSettings procSetEq && base.Equals(procSetEq) && UseProcessMove == procSetEq.UseProcessMove;

        /// <summary>
        /// The hash leaves out UseProcessMove, so settings that differ only in that flag hash
        /// alike, which Equals permits.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode();
    }

    /// <inheritdoc cref="ProcedureExportingSubsystem"/>
    [ControllerCapabilityImplementation("URScript 1.5", "Translates procedures to URScript.", typeof(URController), "1.5.8077", false)]
    [DataContract]
    public class URScript1ExportingSubsystem : URScriptExportingSubsystem
    {
        public URScript1ExportingSubsystem() : base("3.1") { }
        protected URScript1ExportingSubsystem(URScript1ExportingSubsystem clonee) : base(clonee) { }
        public override IControllerSubsystem Clone() => new URScript1ExportingSubsystem(this);
    }

    /// <inheritdoc cref="ProcedureExportingSubsystem"/>
    [ControllerCapabilityImplementation("UR URScript 3.1", "Translates procedures to UR URScript 3.1.", typeof(URController), "3.1", true)]
    [DataContract]
    public class URScript3ExportingSubsystem : URScriptExportingSubsystem
    {
        public URScript3ExportingSubsystem() : base("3.1") { }
        protected URScript3ExportingSubsystem(URScript3ExportingSubsystem clonee) : base(clonee) { }
        public override IControllerSubsystem Clone() => new URScript3ExportingSubsystem(this);
    }

    [DataContract]
    public abstract class URScriptExportingSubsystem : ProcedureExportingSubsystem
    {
        /// <summary>
        /// The URScript language definitions ship inside this assembly as JSON; they are
        /// installed, compressed as the language manager reads them, in a folder beside the
        /// assembly, and that folder is searched for languages.
        /// </summary>
        static URScriptExportingSubsystem()
        {
            var assembly = typeof(URScriptExportingSubsystem).Assembly;
            var folder = Path.Combine(Path.GetDirectoryName(assembly.Location), "Languages");
            Directory.CreateDirectory(folder);
            // Only resources ending in .json are copied. A resource named "Ns.URScript.json" loses
            // just its last extension and is written as "Ns.URScript" plus the language extension.
            // File.Create overwrites any earlier copy.
            foreach (var resource in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".json")))
            {
                using (var source = assembly.GetManifestResourceStream(resource))
                using (var target = new GZipStream(File.Create(Path.Combine(folder, Path.GetFileNameWithoutExtension(resource) + "." + FileExt.Language)), CompressionMode.Compress))
                    source.CopyTo(target);
            }
            // The folder is registered only after every file has been written, so a search of it
            // finds the complete set.
            LanguageManager.Instance.AddSearchDirectory(folder);
        }

        /// <summary>
        /// The version string becomes part of the identifier alongside "URScript" and
        /// "UniversalRobots".
        /// </summary>
        public URScriptExportingSubsystem(string version) 
            : base(new Linguistics.Definition.LanguageIdentifier("URScript", "UniversalRobots", version)) { }

        protected URScriptExportingSubsystem(ProcedureExportingSubsystem clonee) : base(clonee) { }

        #region Procedure handling

        public override bool SupportsMultipleProcedures => false;

        /// <summary>
        /// Default settings have no parent procedure, and UseProcessMove is on by default.
        /// </summary>
        protected override ProcedureExportSettingsBase GetDefaultExportSettings() => new ProcedureExportSettings(null);
        #endregion
    }
}
