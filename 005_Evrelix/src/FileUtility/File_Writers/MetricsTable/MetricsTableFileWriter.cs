/*
 * Collects metrics-table columns and rows and writes them through a BackwardsCompatibleWriter,
 * paired with the older model type. Columns and rows stay interface references until Save converts
 * them into file model objects. A single file model instance is reused, and Save empties it at the
 * start of each call.
 */
using Evrelix.FileUtility.File_Writers.Json;
using FileReader.Interface;
using System.Collections.Generic;
using System;
using Evrelix.FileReader.MetricsTable.Models.ColumnVersions;
using FileReader.MetricsTable.Models.RowVersions;

namespace FileUtility.File_Writers.MetricsTable;

public class MetricsTableFileWriter
{
    private readonly string _filePath;
    private readonly List<IFileMetricsTableColumn> _metricsTableColumns = new();
    private readonly List<IFileMetricsTableRow> _metricsTableRows = new();

    /// <summary>
    /// This model is reused across Save calls; Save clears both of its lists first, so a second
    /// save does not duplicate entries.
    /// </summary>
    private readonly MetricsTableFileModel _fileModel = new();

    public MetricsTableFileWriter(string filePath)
    {
        _filePath = filePath;
    }

    public void AddMetricsTableColumn(IFileMetricsTableColumn metricsTableColumn)
    {
        _metricsTableColumns.Add(metricsTableColumn);
    }
    public void AddMetricsTableColumns(IEnumerable<IFileMetricsTableColumn> metricsTableColumns)
    {
        _metricsTableColumns.AddRange(metricsTableColumns);
    }
    public void AddMetricsTableRow(IFileMetricsTableRow metricsTableRow)
    {
        _metricsTableRows.Add(metricsTableRow);
    }
    public void AddMetricsTableRows(IEnumerable<IFileMetricsTableRow> metricsTableRows)
    {
        _metricsTableRows.AddRange(metricsTableRows);
    }
    /// <summary>
    /// Removes by ColumnId, so any object carrying the same id will match.
    /// </summary>
    public void RemoveMetricsTableColumn(IFileMetricsTableColumn columnToRemove)
    {
        for (var i = 0; i < _metricsTableColumns.Count; i++)
        {
            var column = _metricsTableColumns[i];
            if (column.ColumnId == columnToRemove.ColumnId)
                _metricsTableColumns.Remove(column);
        }
    }
    public void RemoveMetricsTableColumns(IEnumerable<IFileMetricsTableColumn> columnsToRemove)
    {
        foreach (var column in columnsToRemove)
        {
            RemoveMetricsTableColumn(column);
        }
    }
    /// <summary>
    /// Rows are matched by RowId in the same way columns are matched by ColumnId.
    /// </summary>
    public void RemoveMetricsTableRow(IFileMetricsTableRow rowToRemove)
    {
        for (var i = 0; i < _metricsTableRows.Count; i++)
        {
            var row = _metricsTableRows[i];
            if (row.RowId == rowToRemove.RowId)
                _metricsTableRows.Remove(row);
        }
    }
    public void RemoveMetricsTableRows(IEnumerable<IFileMetricsTableRow> rowsToRemove)
    {
        foreach (var row in rowsToRemove)
        {
            RemoveMetricsTableRow(row);
        }
    }
    /// <summary>
    /// useIndentedFormatting is handed on to BackwardsCompatibleWriter unchanged.
    /// </summary>
    public void Save(bool useIndentedFormatting = true)
    {
        _fileModel.MetricsTableColumns.Clear();
        _fileModel.MetricsTableRows.Clear();

        foreach (var column in _metricsTableColumns)
        {
            _fileModel.MetricsTableColumns.Add(ConvertToFileMetricsTableColumn(column));
        }

        foreach (var row in _metricsTableRows)
        {
            _fileModel.MetricsTableRows.Add(ConvertToFileMetricsTableRow(row));
        }

        // The using declaration disposes the writer when Save returns or throws.
        using var writer = new BackwardsCompatibleWriter<MetricsTableFileModel, MetricsTableFileModel_2_0_0>(_filePath, useIndentedFormatting);
        writer.Write(_fileModel);
    }
    /// <summary>
    /// Carries Type as well as Label, because Type is the key the old-format conversion uses to
    /// rebuild the label.
    /// </summary>
    private static FileMetricsTableColumnV2 ConvertToFileMetricsTableColumn(IFileMetricsTableColumn metricsTableColumn)
    {
        return new FileMetricsTableColumnV2()
        {
            ColumnId = metricsTableColumn.ColumnId,
            IsHidable = metricsTableColumn.IsHidable,
            IsSelected = metricsTableColumn.IsSelected,
            Name = metricsTableColumn.Name,
            Label = metricsTableColumn.Label,
            Index = metricsTableColumn.Index,
            Type = metricsTableColumn.Type,
        };
    }
    /// <summary>
    /// The cast on Values does not copy, so the file row shares the source row's dictionary, and
    /// edits to it before writing show up in the file.
    /// </summary>
    private static FileMetricsTableRowV1 ConvertToFileMetricsTableRow(IFileMetricsTableRow metricsTableRow)
    {
        return new FileMetricsTableRowV1()
        {
            RowId = metricsTableRow.RowId,
            ChannelId = metricsTableRow.ChannelId,
            PairId = metricsTableRow.PairId,
            Event1Id = metricsTableRow.Event1Id,
            Event2Id = metricsTableRow.Event2Id,
            Values = (Dictionary<Guid, dynamic>)metricsTableRow.Values
        };
    }
}
