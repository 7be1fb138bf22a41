/*
 * Keeps a trial's metrics table in memory as a list of columns and a list of rows. It turns
 * incoming request events into edits of those lists, and after each edit it raises a changed event
 * with the action kind and the affected items. InitializeFromTrial loads columns first and then
 * rows. When the trial has no columns, sixteen default columns are created instead. A changed
 * event raised while no handler is attached reaches nobody, so consumers have to be subscribed
 * before a trial is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldaDex.Events.MetricsTable;
using EldaDex.Models;
using IxdaVik.Enums;
using Plotter.Enums;

namespace EldaDex.Events.MetricsTable;

public class MetricsTableManager
{
    public event EventHandler<MetricsTableColumnsChangedEventArgs>? MetricsTableColumnsChanged;
    
    private readonly List<MasterBridgeMetricsTableColumn> _metricsTableColumns = new();

    public event EventHandler<MetricsTableRowsChangedEventArgs>? MetricsTableRowsChanged;
    
    private readonly List<MasterBridgeMetricsTableRow> _metricsTableRows = new();
    
    public MetricsTableManager()
    {
    }

    public void InitializeFromTrial(MasterBridgeTrial trial)
    {
        AddMetricsTableColumnsToTrial(trial.MetricsTable.MetricsTableColumns);
        AddMetricsTableRowsToTrial(trial.MetricsTable.MetricsTableRows);
    }
    
    /// <summary>
    /// Each default column gets a fresh id, and the indices run 0 to 15 in list order. Following
    /// the argument order used in OnRequestNewMetricsTableColumn (id, hidable, selected, type,
    /// index), all sixteen are hidable. Eight start selected: Sensor, InitialOrientation, Channels,
    /// InitialEvent, InitialEventToPeaks, Components, Axis and Orientation.
    /// </summary>
    private void InitializeDefaultColumns()
    {
        List<MasterBridgeMetricsTableColumn> defaultMetricsTableColumns =
        [
            new(Guid.NewGuid(), true, true, ColumnType.Sensor, 0),
            new(Guid.NewGuid(), true, true, ColumnType.InitialOrientation, 1),
            new(Guid.NewGuid(), true, true, ColumnType.Channels, 2),
            new(Guid.NewGuid(), true, true, ColumnType.InitialEvent, 3),
            new(Guid.NewGuid(), true, true, ColumnType.InitialEventToPeaks, 4),
            new(Guid.NewGuid(), true, false, ColumnType.AllPeaksForInitialEvent, 5),
            new(Guid.NewGuid(), true, false, ColumnType.TerminalEvent, 6),
            new(Guid.NewGuid(), true, false, ColumnType.TerminalEventToPeaks, 7),
            new(Guid.NewGuid(), true, false, ColumnType.AllPeaksForTerminalEvent, 8),
            new(Guid.NewGuid(), true, false, ColumnType.InitialToTerminalDurations, 9),
            new(Guid.NewGuid(), true, true, ColumnType.Components, 10),
            new(Guid.NewGuid(), true, true, ColumnType.Axis, 11),
            new(Guid.NewGuid(), true, true, ColumnType.Orientation, 12),
            new(Guid.NewGuid(), true, false, ColumnType.SensorRangeX, 13),
            new(Guid.NewGuid(), true, false, ColumnType.SensorRangeY, 14),
            new(Guid.NewGuid(), true, false, ColumnType.SensorRangeZ, 15)
        ];

        _metricsTableColumns.AddRange(defaultMetricsTableColumns);

        MetricsTableColumnsChanged?.Invoke(this, new MetricsTableColumnsChangedEventArgs(ActionType.Add, defaultMetricsTableColumns));
    }

    public void OnRequestDeleteMetricsTableColumn(object? sender, RequestDeleteMetricsTableColumnEventArgs e)
    {
        // If no column has this id, SingleOrDefault returns null and the request is dropped
        // without any event being raised.
        var column = _metricsTableColumns.SingleOrDefault(r => r.ColumnId == e.ColumnId);
        
        if (column is null) return;
        
        // Removes this column's entry from the value dictionary of every row that has one. The
        // rows themselves stay, and this edit raises no rows-changed event.
        _metricsTableRows.Where(row => row.Values.ContainsKey(e.ColumnId)).ToList().ForEach(row => row.Values.Remove(e.ColumnId));
        
        _metricsTableColumns.Remove(column);
        MetricsTableColumnsChanged?.Invoke(this, new MetricsTableColumnsChangedEventArgs(ActionType.Remove, column));
    }

    public void OnRequestNewMetricsTableColumn(object? sender, RequestNewMetricsTableColumnEventArgs e)
    {
        // The request's Name and Label are not passed into the column. No existing column is
        // checked for the same id before the column is added.
        var metricsTableColumn = new MasterBridgeMetricsTableColumn(e.ColumnId, e.IsHidable, e.IsSelected, e.ColumnType, e.Index);
        
        _metricsTableColumns.Add(metricsTableColumn);
        MetricsTableColumnsChanged?.Invoke(this, new MetricsTableColumnsChangedEventArgs(ActionType.Add, metricsTableColumn));
    }

    public void OnRequestDeleteMetricsTableRow(object? sender, RequestDeleteMetricsTableRowEventArgs e)
    {
        // An unknown row id makes this a silent no-op.
        var row = _metricsTableRows.SingleOrDefault(r => r.RowId == e.RowId);
        
        if (row is null) return;
        
        _metricsTableRows.Remove(row);
        MetricsTableRowsChanged?.Invoke(this, new MetricsTableRowsChangedEventArgs(ActionType.Remove, row));
    }

    public void OnRequestNewMetricsTableRow(object? sender, RequestNewMetricsTableRowEventArgs e)
    {
        var metricsTableRow = new MasterBridgeMetricsTableRow(e.RowId, e.ChannelId, e.PairId, e.Event1Id, e.Event2Id, e.Values);
        
        _metricsTableRows.Add(metricsTableRow);
        MetricsTableRowsChanged?.Invoke(this, new MetricsTableRowsChangedEventArgs(ActionType.Add, metricsTableRow));
    }

    public void AddMetricsTableColumnsToTrial(IEnumerable<MasterBridgeMetricsTableColumn> metricsTableColumns)
    {
        // An empty input falls back to the default columns. Otherwise the given columns are
        // appended after any columns already held, and all of them are announced in one event
        // carrying the caller's sequence.
        if (!metricsTableColumns.Any()) InitializeDefaultColumns();
        else
        {
            _metricsTableColumns.AddRange(metricsTableColumns);

            MetricsTableColumnsChanged?.Invoke(this, new MetricsTableColumnsChangedEventArgs(ActionType.Add, metricsTableColumns));
        }
    }

    public void AddMetricsTableRowsToTrial(IEnumerable<MasterBridgeMetricsTableRow> metricsTableRows)
    {
        // Unlike columns, an empty row sequence adds nothing and raises no event.
        if (!metricsTableRows.Any()) return;
        
        _metricsTableRows.AddRange(metricsTableRows);
        
        MetricsTableRowsChanged?.Invoke(this, new MetricsTableRowsChangedEventArgs(ActionType.Add, metricsTableRows));
    }
}
