/*
 * Holds the serializable settings that describe a target language: case sensitivity, reserved
 * words, procedure-call templates, comment delimiters, alias rules, unit and formalism types, and
 * the export file structure. Reserved words pass through a private serialized wrapper that
 * lowercases them when the language is not case-sensitive. The two procedure-call templates are
 * parsed into Syntax objects on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Linguistics.Export;
using RENDALOR.Resources;
using RENDALOR.Spatial;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Mass;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Time;
using Num = RENDALOR.Numerics;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class LanguageSettings
    {
        public LanguageSettings()
        {
        }

        [DataMember]
        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// Acts as the serialization path for ReservedWords. The setter lowercases the words only
        /// when IsCaseSensitive is false at the moment it runs, so that flag must already be set. A
        /// null set throws in the case-insensitive branch because Select is called on it.
        /// </summary>
        [DataMember]
        private HashSet<string> ReservedWordStore
        {
            get => ReservedWords;
            set => ReservedWords = IsCaseSensitive
                ? value
                : new HashSet<string>(value.Select(rW => rW.ToLowerInvariant()));
        }

        private Syntax _procedureCallSyntax;

        /// <summary>
        /// Parsed from the template on first access and then cached, so later changes to
        /// ProcedureCallTemplate do not rebuild it.
        /// </summary>
        internal Syntax ProcedureCallSyntax => _procedureCallSyntax ?? (_procedureCallSyntax =
                                                   new Syntax(ProcedureCallTemplate));

        [DataMember]
        public string ProcedureCallTemplate { get; set; }

        private Syntax _longProcedureCallSyntax;

        /// <summary>
        /// Cached the same way as ProcedureCallSyntax, so it reflects LongProcedureCallTemplate
        /// only as it was on first access.
        /// </summary>
        internal Syntax LongProcedureCallSyntax => _longProcedureCallSyntax ?? (_longProcedureCallSyntax =
                                                       new Syntax(LongProcedureCallTemplate));

        [DataMember]
        public string LongProcedureCallTemplate { get; set; }

        /// <summary>
        /// Maps each linguistic unit or formalism key to the type used for it by default, such as
        /// radians for angles and a quaternion for rotation.
        /// </summary>
        [DataMember]
        public Dictionary<string, Type> Formalisms { get; set; } = new Dictionary<string, Type>
        {
            {Linguistic.UnitAngle, typeof(rad)},
            {Linguistic.UnitAngularSpeed, typeof(rad_s)},
            {Linguistic.UnitAngularAcceleration, typeof(rad_s2)},
            {Linguistic.UnitLength, typeof(m)},
            {Linguistic.UnitLinearSpeed, typeof(m_s)},
            {Linguistic.UnitLinearAcceleration, typeof(m_s2)},
            {Linguistic.UnitMass, typeof(kg)},
            {Linguistic.UnitTime, typeof(s)},
            {Linguistic.FormalismPosition, typeof(Vector3D)},
            {Linguistic.FormalismRotation, typeof(Num.Quaternion)},
            {Linguistic.FormalismFrame, typeof(QuaternionFrame)},
        };

        [DataMember]
        public string AliasCharacters { get; set; } = string.Empty;

        [DataMember]
        public int MaxAliasLength { get; set; } = -1;

        [DataMember]
        public string SingleLineCommentOpen { get; set; } = string.Empty;

        [DataMember]
        public string SingleLineCommentClose { get; set; } = string.Empty;

        [DataMember]
        public string MultiLineCommentOpen { get; set; } = string.Empty;

        [DataMember]
        public string MultiLineCommentClose { get; set; } = string.Empty;

        [DataMember]
        public LanguageExportGraph FileStructure { get; set; } = new LanguageExportGraph();

        /// <summary>
        ///     A collection of strings that function as reserved words in the programming
        ///     language.
        /// </summary>
        public HashSet<string> ReservedWords { get; set; } = new HashSet<string>();
    }
}
