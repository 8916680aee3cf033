/*
 * Carries the outcome of exporting a procedure: its root path, procedure, settings, exporter,
 * success flag and a set of produced paths. The implicit conversion wraps a single result in a
 * one-element list, so it can be passed where a list is expected.
 */
using RENDALOR.Linguistics.Export;
using RENDALOR.Procedures;

using System.Collections.Generic;

namespace RENDALOR.Control.Subsystems.Procedures
{
    public class ProcedureExportResult
    {
        /// <summary>
        /// Success stays false and Paths stays empty until they are set later.
        /// </summary>
        public ProcedureExportResult(string rootPath, Procedure procedure, ProcedureExportSettingsBase settings)
        {
            RootPath = rootPath;
            Procedure = procedure;
            Settings = settings;
        }

        public ProcedureExportResult(string rootPath, bool success)
        {
            RootPath = rootPath;
            Success = success;
            // A result made from a path stands for the files found there.
            Paths.Add(rootPath);
        }

        /// <summary>
        /// As a set, adding the same path twice keeps one entry.
        /// </summary>
        public HashSet<string> Paths { get; } = new HashSet<string>();

        public Procedure Procedure { get; set; }
        public ProcedureExportSettingsBase Settings { get; set; }
        public ILanguageExporter Exporter { get; internal set; }

        public bool Success { get; set; }

        public string RootPath { get; set; }

        public static implicit operator List<ProcedureExportResult>(ProcedureExportResult exportResult)
            => new List<ProcedureExportResult>(1) { exportResult };
    }
}
