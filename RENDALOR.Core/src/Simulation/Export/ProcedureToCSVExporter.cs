/*
 * Writes an executed procedure as delimited text, with one field per formatter in DataFormatters.
 * Create or the constructor configures it. InitializeExport resets row state and resolves the
 * output path, StartExport can write a header row, and each Append call places one value. In Table
 * mode a value's column is its formatter's index, and Append and StartNewLine pad skipped columns
 * with separators so rows line up with the header, using shared row-state fields. In None mode
 * values are simply separated until an EndOfLine item or the last formatter ends the line.
 */
using RENDALOR.Reflection.Attributes;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RENDALOR.Simulation.Export
{
    public class ProcedureToCSVExporter : ExecutedProcedureExporter
    {
        /// <summary>
        /// Builds a configured exporter through the out parameter. A destination without an
        /// extension is treated as a folder, so "out" with alias P becomes out/P.csv;
        /// InitializeExport applies the same rule again later.
        /// </summary>
        public static void Create(RENDALOR.Procedures.Procedure procedure,
            string destination,
            [DefaultAttribute(";")] string separator,
            [DefaultAttribute(Structure.Table)] Structure structure,
            [DefaultAttribute(true)] bool exportTitles,
            [DefaultAttribute(AngularUnit.deg)] AngularUnit angularUnit,
            [DefaultAttribute(3)] int angleDecimals,
            [DefaultAttribute(LinearUnit.mm)] LinearUnit linearUnit,
            [DefaultAttribute(3)] int lengthDecimals,
            [DefaultAttribute(8)] int absoluteDecimals,
            List<DataFormatter> dataFormatter,
            out ExecutedProcedureExporter exporter)
        {
            exporter = new ProcedureToCSVExporter(procedure)
            {
                Mode = structure,
                Separator = separator,
                ExportTitles = exportTitles,
                Destination = Path.HasExtension(destination) ? destination : Path.Combine(destination, procedure.Identity.Alias + ".csv"),
                Angle = angularUnit,
                AngleDecimals = angleDecimals,
                Length = linearUnit,
                LengthDecimals = lengthDecimals,
                AbsoluteDecimals = absoluteDecimals,
            };
            exporter.DataFormatters.AddRange(dataFormatter);
        }

        /// <summary>
        /// Table aligns each value to its formatter's column; None writes values in call order.
        /// </summary>
        public enum Structure
        {
            None,
            Table
        }

        public virtual string Separator { get; set; } = ",";

        public virtual bool ExportTitles { get; set; } = true;

        #region Constructors
        public ProcedureToCSVExporter(RENDALOR.Procedures.Procedure procedure) : base(procedure)
        { }
        #endregion

        #region implementation methods
        public ProcedureToCSVExporter.Structure Mode { get; set; }

        /// <summary>
        /// True while nothing has been written on the current row; with _lastExportedData it
        /// carries row state between Append and StartNewLine.
        /// </summary>
        bool _onLineStart = true;
        (DataFormatter formatter, Context context, int columnIndex)? _lastExportedData = null;
        public override void Append(DataFormatter data, Context context)
        {
            // The formatter's position in the list is its column; a formatter not in the list
            // yields -1.
            int startColumn = DataFormatters.IndexOf(data);
            if (Mode == Structure.Table)
            {
                // A new context ends the current row, padding it from the last written column.
                if (context != _lastExportedData?.context)
                    StartNewLine(_lastExportedData?.columnIndex ?? 0);

                // Example with plain columns A, B and C: on a fresh row, appending B writes one
                // separator for the skipped A; appending C next gives a gap of 2-1=1 and one
                // separator, producing ";B;C".
                if (startColumn > 0 || !_onLineStart)
                {
                    // Start on the right column
                    int missingDataInstances = _onLineStart ? startColumn : startColumn - (_lastExportedData?.columnIndex ?? 0);

                    // A gap of zero or less means this column was already written for the current row, so
                    // a new row is opened and padded from its first column.
                    if (missingDataInstances <= 0)
                    {
                        StartNewLine(_lastExportedData?.columnIndex ?? 0);
                        missingDataInstances = startColumn;
                    }

                    for (int i = 0; i < missingDataInstances; i++)
                    {
                        // A composite formatter fills one column per sub-formatter, so it is
                        // skipped with as many separators as it has formatters. The column written
                        // last on an open row already holds its values and takes one separator.
                        var composite = _onLineStart || i > 0 ? DataFormatters[startColumn - missingDataInstances + i] as CompositeDataFormatter : null;
                        if (composite != null)
                            RenderedProcedure.Append(Repeat(Separator, composite.Formatters.Count));
                        else
                            RenderedProcedure.Append(Separator);
                    }
                }
            }
            else
            {
                if (!_onLineStart)
                    RenderedProcedure.Append(Separator);
            }
            base.Append(data, context);
            // In Table mode a row stays open after any write, and only StartNewLine closes it. In
            // None mode an EndOfLine item marks a line start, so the next value gets no leading
            // separator.
            _onLineStart = Mode != Structure.Table && data is EndOfLine;
            _lastExportedData = (data, context, startColumn);

            // Writing the last column ends the row; passing Count skips the padding loop, so only
            // the line break is added.
            if (startColumn == DataFormatters.Count - 1)
                StartNewLine(DataFormatters.Count);
        }

        public override string Concatenate(List<string> text)
        {
            // Used here for the header row, so titles share the data separator.
            return string.Join(Separator, text);
        }

        private static string Repeat(string value, int count)
        {
            // Insert with a count adds that many copies; a count of zero yields an empty string.
            return new StringBuilder(value.Length * count).Insert(0, value, count).ToString();
        }

        private void StartNewLine(int? columnIndex = null)
        {
            // Calling this on a row with nothing written yet does nothing, so repeated calls don't
            // produce blank lines.
            if (!_onLineStart)
            {
                if (Mode == Structure.Table)
                {
                    int lastMissing = columnIndex.Value;

                    // Pads the rest of the row from columnIndex to the end so every row has the
                    // same separator count; the last plain column adds none since no field follows
                    // it. The column at columnIndex was written last, so it takes one separator.
                    while (lastMissing < DataFormatters.Count)
                    {
                        var composite = lastMissing > columnIndex ? DataFormatters[lastMissing] as CompositeDataFormatter : null;
                        if (composite != null)
                            RenderedProcedure.Append(Repeat(Separator, composite.Formatters.Count));
                        else if (lastMissing < DataFormatters.Count - 1)
                            RenderedProcedure.Append(Separator);

                        lastMissing++;
                    }
                }
                RenderedProcedure.AppendLine();
                _onLineStart = true;
            }
        }

        internal protected override void InitializeExport()
        {
            base.InitializeExport();
            _onLineStart = true;
            _lastExportedData = null;

            // Resolved again here because Destination may be set directly instead of through
            // Create.
            Destination = Path.HasExtension(Destination) ? Destination : Path.Combine(Destination, Procedure.Identity.Alias + ".csv");

            var folder = Path.GetDirectoryName(Destination);

            // A bare file name has no folder part, so nothing is created for it.
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }

        internal protected override void StartExport()
        {
            if (ExportTitles)
            {
                List<string> titles = new List<string>();
                foreach (var dataFormatter in DataFormatters)
                {
                    // EndOfLine items get no title. A composite gets one title per sub-formatter,
                    // such as Pos.X and Pos.Y, matching the fields that padding reserves for it.
                    if (dataFormatter is EndOfLine) continue;

                    var compositeFormatter = dataFormatter as CompositeDataFormatter;
                    if (compositeFormatter != null)
                    {
                        foreach (var subFormatter in compositeFormatter.Formatters)
                        {
                            titles.Add(dataFormatter.Alias + "." + subFormatter.Alias);
                        }
                    }
                    else
                        titles.Add(dataFormatter.Alias);
                }
                RenderedProcedure.AppendLine(Concatenate(titles));
            }
            // The header is added to RenderedProcedure before the base start step runs.
            base.StartExport();
        }
        #endregion
    }
}
