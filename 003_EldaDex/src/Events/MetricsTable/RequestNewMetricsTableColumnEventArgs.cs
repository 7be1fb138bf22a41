/*
 * Describes a requested new metrics-table column with its flags, type and index. A null id is
 * replaced with a fresh Guid, so every request carries one.
 */
using System;
using Plotter.Enums;

namespace EldaDex.Events.MetricsTable;

public class RequestNewMetricsTableColumnEventArgs : EventArgs
{
    public RequestNewMetricsTableColumnEventArgs(Guid? columnId, bool isHidable, bool isSelected, string name, string label, ColumnType type, int index)
    {
        ColumnId = columnId ?? Guid.NewGuid();
        IsHidable = isHidable;
        IsSelected = isSelected;
        // Name and Label are stored here, but MetricsTableManager does not copy them into the
        // column it builds.
        Name = name;
        Label = label;
        ColumnType = type;
        Index = index;
    }
    
    public Guid ColumnId { get; }
    public bool IsHidable { get; }
    public bool IsSelected { get; }
    public string Name { get; }
    public string Label { get; }
    public ColumnType ColumnType { get; }
    public int Index { get; }
}
