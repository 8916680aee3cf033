/*
 * Pairs an alias, passed to the base formatter, with a read-only list of child formatters that
 * subclasses and same-assembly code can reach.
 */
using System.Collections.Generic;

namespace RENDALOR.Simulation.Export
{
    public class CompositeDataFormatter : DataFormatter
    {
        public CompositeDataFormatter(string alias, IReadOnlyList<DataFormatter> formatters) : base(alias)
        {
            Formatters = formatters;
        }

        protected internal IReadOnlyList<DataFormatter> Formatters { get; }
    }
}
