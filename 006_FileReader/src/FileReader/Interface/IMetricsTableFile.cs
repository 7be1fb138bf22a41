/*
 * Exposes a metrics table file's columns and rows as two enumerable sequences.
 */
using System.Collections.Generic;

namespace FileReader.Interface;

public interface IMetricsTableFile
{
    IEnumerable<IFileMetricsTableColumn> MetricsTableColumns { get; }
    IEnumerable<IFileMetricsTableRow> MetricsTableRows { get; }
}
