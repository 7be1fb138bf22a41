/*
 * Describes one metrics table column: its id, name, label and FileColumnType, with settable
 * selection and position.
 */
using System;
using Evrelix.FileReader.MetricsTable.Enums;

namespace FileReader.Interface;

public interface IFileMetricsTableColumn
{
    Guid ColumnId { get; }
    bool IsHidable { get; }
    bool IsSelected { get; set; }
    string Name { get; }
    string Label { get; }
    FileColumnType Type { get; }
    int Index { get; set; }
}
