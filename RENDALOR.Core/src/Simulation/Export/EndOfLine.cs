/*
 * A data formatter, built with the label "EoL" passed to its base, whose Render ignores the
 * exporter and returns the current platform's newline sequence.
 */
using System;
using static System.Environment;

namespace RENDALOR.Simulation.Export
{
    public class EndOfLine : DataFormatter
    {
        public EndOfLine() : base("EoL")
        {
            Render = new Func<ExecutedProcedureExporter, string>(
                (ExecutedProcedureExporter exporter) =>
            {
                return NewLine;
            });
        }

        public static void Create(out EndOfLine formatter)
        {
            formatter = new EndOfLine();
        }
    }
}
