using System;
using System.Collections.Generic;
using System.Text;
using RENDALOR.Simulation.Export;
using Xunit;

namespace RENDALOR.Tests.Core.Simulation
{
    public class CsvExportTests
    {
        [Fact]
        public void TableRowsKeepEveryValueInItsColumn()
        {
            var time = new DataFormatter("Time") { Render = e => "t" };
            var location = new CompositeDataFormatter("Location",
                new List<DataFormatter> { new DataFormatter("X"), new DataFormatter("Y"), new DataFormatter("Z") })
            { Render = e => e.Concatenate(new List<string> { "x", "y", "z" }) };
            var speed = new DataFormatter("Speed") { Render = e => "s" };
            var exporter = new ProcedureToCSVExporter(null)
            {
                Mode = ProcedureToCSVExporter.Structure.Table,
                Separator = ";",
                RenderedProcedure = new StringBuilder(),
            };
            exporter.DataFormatters.AddRange(new[] { time, location, speed });
            var sample = ExecutedProcedureExporter.Context.SampleChange;
            var action = ExecutedProcedureExporter.Context.ActionChange;

            exporter.Append(time, sample);
            exporter.Append(location, sample);
            exporter.Append(speed, sample);
            exporter.Append(speed, action);
            exporter.Append(location, sample);
            exporter.Append(time, action);
            exporter.Append(speed, action);

            var rows = new[] { "t;x;y;z;s", ";;;;s", ";x;y;z;", "t;;;;s", "" };
            Assert.Equal(string.Join(Environment.NewLine, rows), exporter.RenderedProcedure.ToString());
        }
    }
}
