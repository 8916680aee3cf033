/*
 * Export settings for LANDALIA procedures that add a robot index to the base settings. The default
 * index of -1 means no index. A non-negative index is written into each prepared procedure's
 * extension properties and adds a subfolder to the export path. The index takes part in equality,
 * hashing and cloning, and changing it raises a property notification.
 */
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Procedures;
using RENDALOR.Reflection.Attributes;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.IO;
using System;

namespace RENDALOR.LANDALIA.Control.Subsystems.Procedures
{
    [DataContract]
    public class ProcedureExportSettings : ProcedureExportSettingsBase
    {
        #region Construction
        /// <summary>
        /// Factory with an out parameter whose defaults mirror the constructor.
        /// </summary>
        public static void Create([Default(null)] Procedure parent, 
            [Default(true)] bool enabled, [Default(false)] bool asLibrary, [Default(-1)] int robotIndex,
            out ProcedureExportSettingsBase settings)
        {
            settings = new ProcedureExportSettings(parent, enabled, asLibrary, robotIndex);
        }
        [JsonConstructor]
        public ProcedureExportSettings(Procedure parent, bool enabled = true, bool asLibrary = false,
            int robotIndex = -1)
            : base(parent, enabled, asLibrary, false)
        {
            this.robotIndex = robotIndex;
        }

        protected ProcedureExportSettings(ProcedureExportSettings clonee)
            :this(clonee.Parent,clonee.Enabled, clonee.AsLibrary, clonee.RobotIndex)
        {
            
        }
        #endregion

        public override bool IsValid => true;

        int robotIndex = -1;
        [DataMember]
        public int RobotIndex
        {
            get { return robotIndex; }
            set
            {
                // Setting the same value raises no change notification.
                if (robotIndex == value)
                    return;
                robotIndex = value;
                OnPropertyChanged(nameof(RobotIndex));
            }
        }

        #region Methods: Overriden: ProcedureExportSettingsBase

        public override void PrepareProcedure(Procedure procedure)
        {
            base.PrepareProcedure(procedure);
            if (RobotIndex >= 0)
                procedure.ExtensionProperties[Helpers.Linguistics.RoboTeamIndex] = RobotIndex;
        }

        public override string UpdateExportPath(string path)
        {
            // For example, path "out" with index 2 becomes "out" combined with "2", while index -1
            // leaves the path unchanged.
            return RobotIndex >= 0 ? Path.Combine(path, RobotIndex.ToString()) : path;
        }

        public override SettingsBase Clone()
        {
            return new ProcedureExportSettings(this);
        }

        public override bool Equals(ProcedureExportSettingsBase other)
        {
            // Requires the other object to be a ProcedureExportSettings, so a base-type instance
            // with equal base fields is still unequal.
            return (other is ProcedureExportSettings pES) &&
                   base.Equals(other) &&
                   Equals(RobotIndex, pES.RobotIndex);
        }

        /// <summary>
        /// Multiplication binds tighter than XOR, so this computes (base hash * 397) XOR
        /// RobotIndex.
        /// </summary>
        public override int GetHashCode() { return base.GetHashCode() * 397 ^ this.RobotIndex; }
        #endregion
    }
}
