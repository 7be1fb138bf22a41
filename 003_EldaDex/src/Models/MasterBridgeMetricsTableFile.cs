using EldaDex.Models.Interfaces;
using System.Text.Json;
using Evrelix.FileReader.MetricsTable.Enums;
using EldaDex.FileManagement.EnumConverters;
using IxdaVik.BaseClasses;
using FileReader.Interface;
using Plotter.Enums;

namespace EldaDex.Models;

/// <summary>
/// Reader/writer for an exported file containing metrics table data.
/// </summary>
public class MasterBridgeMetricsTableFile : IMetricsTableFile
{
    #region Properties

    /// <summary>
    /// Explicit interface members expose the concrete lists as read-only sequences of the file
    /// interfaces.
    /// </summary>
    IEnumerable<IFileMetricsTableColumn> IMetricsTableFile.MetricsTableColumns => MetricsTableColumns;
    /// <summary>
    /// Gets the list of metrics table columns from the file.
    /// </summary>
    public List<MasterBridgeMetricsTableColumn> MetricsTableColumns { get; } = new List<MasterBridgeMetricsTableColumn>();


    IEnumerable<IFileMetricsTableRow> IMetricsTableFile.MetricsTableRows => MetricsTableRows;
    /// <summary>
    /// Gets the list of metrics table rows from the file.
    /// </summary>
    public List<MasterBridgeMetricsTableRow> MetricsTableRows { get; } = new List<MasterBridgeMetricsTableRow>();

    #endregion //Properties

    #region Methods

    /// <summary>
    /// Clone the metrics table file.
    /// </summary>
    public MasterBridgeMetricsTableFile Clone()
    {
        var clone = new MasterBridgeMetricsTableFile();
        // The clone is built by running Convert on this instance, so duplicates are dropped and
        // JSON values normalised the same way as on load. Each row then gets its own copy of its
        // value dictionary.
        clone.Convert(this);
        for (var i = 0; i < clone.MetricsTableRows.Count; i++)
        {
            var row = clone.MetricsTableRows[i];
            clone.MetricsTableRows[i] = new MasterBridgeMetricsTableRow(row.RowId, row.ChannelId, row.PairId, row.Event1Id, row.Event2Id, new Dictionary<Guid, object>(row.Values));
        }
        return clone;
    }

    /// <summary>
    /// Read the columns and rows from an <see cref="IMetricsTableFile"/>.
    /// </summary>
    /// <param name="metricsTableFile"></param>
    public MasterBridgeMetricsTableFile Convert(IMetricsTableFile metricsTableFile)
    {
        // Only the first column with a given guid is kept; later duplicates are skipped.
        var columnGuids = new HashSet<Guid>();
        var columns = new List<MasterBridgeMetricsTableColumn>();
        foreach (var column in metricsTableFile.MetricsTableColumns)
        {
            if (columnGuids.Contains(column.ColumnId))
            {
                continue;
            }

            columns.Add(new MasterBridgeMetricsTableColumn(column));
            columnGuids.Add(column.ColumnId);
        }

        var rowGuids = new HashSet<Guid>();
        var rows = new List<MasterBridgeMetricsTableRow>();
        foreach (var row in metricsTableFile.MetricsTableRows)
        {
            if (rowGuids.Contains(row.RowId))
            {
                continue;
            }

            // The cast requires the row's Values to be a Dictionary of guid to object; any other
            // implementation throws InvalidCastException.
            var values = (Dictionary<Guid, object>)row.Values;
            // Keys are copied to an array first because the loop writes back into the same
            // dictionary.
            foreach (var key in values.Keys.ToArray())
            {
                var value = values[key];
                if (value is JsonElement jsonElement)
                {
                    // After deserialisation values may arrive as JsonElement. Strings become
                    // string and every other kind is read as double, so a non-numeric, non-string
                    // element throws here.
                    values[key] = jsonElement.ValueKind == JsonValueKind.String ? jsonElement.GetString()! : jsonElement.GetDouble();
                }
            }

            rows.Add(new MasterBridgeMetricsTableRow(row));
            rowGuids.Add(row.RowId);
        }

        // Both lists are replaced only after all columns and rows are built, so an exception above
        // leaves the previous contents intact.
        MetricsTableColumns.Clear();
        MetricsTableRows.Clear();
        MetricsTableColumns.AddRange(columns);
        MetricsTableRows.AddRange(rows);
        return this;
    }

    /// <summary>
    /// Updates the event marker times for the metrics table file.
    /// </summary>
    /// <param name="trimmedMarkers">The updated event markers.</param>
    public MasterBridgeMetricsTableFile UpdateEventMarkerTimes(IEnumerable<MasterBridgeEventMarker> trimmedMarkers)
    {
        var updatedRows = new List<MasterBridgeMetricsTableRow>();
        // With no columns the rows are left untouched.
        if (!MetricsTableColumns.Any())
        {
            return this;
        }
        // FirstOrDefault on a class yields null when no T1 or T2 column exists, and reading
        // ColumnId then throws NullReferenceException.
        var e1t = MetricsTableColumns.FirstOrDefault(c => c.ColumnType.Equals(ColumnType.T1)).ColumnId;
        var e2t = MetricsTableColumns.FirstOrDefault(c => c.ColumnType.Equals(ColumnType.T2)).ColumnId;
        // ToDictionary throws if two markers share an EventId.
        var markerDict = trimmedMarkers.ToDictionary(m => m.EventId, m => m.TimeStamp);

        foreach (var row in MetricsTableRows)
        {
            // A row is kept only when both of its markers are among the trimmed markers; all other
            // rows are dropped. For example, with markers A and B kept, a row using A and C is
            // removed.
            if (markerDict.TryGetValue(row.Event1Id, out double updatedE1) && markerDict.TryGetValue(row.Event2Id, out double updatedE2))
            {
                var values = row.Values;
                // The new times overwrite the T1 and T2 values in place, keyed by those columns'
                // guids.
                values[e1t] = updatedE1;
                values[e2t] = updatedE2;
                updatedRows.Add(row);
            }
        }
        MetricsTableRows.Clear();
        MetricsTableRows.AddRange(updatedRows);

        return this;
    }

    #endregion //Methods
}

/// <summary>
/// A row of data in a metrics table.
/// </summary>
public class MasterBridgeMetricsTableRow : PropertyChangedBase, IMasterBridgeMetricsTableRow
{
    #region Constructors

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeMetricsTableRow"/>.
    /// </summary>
    /// <param name="metricsTableRow">The existing file-based row.</param>
    public MasterBridgeMetricsTableRow(IFileMetricsTableRow metricsTableRow)
        : this(
              metricsTableRow.RowId,
              metricsTableRow.ChannelId,
              metricsTableRow.PairId,
              metricsTableRow.Event1Id,
              metricsTableRow.Event2Id,
              (Dictionary<Guid, object>)metricsTableRow.Values)
    {
    }

    /// <summary>
    /// Instantiate an instance of a <see cref="MasterBridgeMetricsTableRow"/>.
    /// </summary>
    /// <param name="rowId">The guid of the metrics table row.</param>
    /// <param name="channelId">The guid of the associated channel.</param>
    /// <param name="pairId">The guid of the associated pair (if applicable).</param>
    /// <param name="event1Id">The guid of the associated event marker 1.</param>
    /// <param name="event2Id">The guid of the associated event marker 2.</param>
    /// <param name="values">The dictionary of values (keyed by their associated column guid).</param>
    public MasterBridgeMetricsTableRow(Guid rowId,
        Guid channelId,
        Guid? pairId,
        Guid event1Id,
        Guid event2Id,
        Dictionary<Guid, object> values)
    {
        RowId = rowId;
        ChannelId = channelId;
        PairId = pairId;
        Event1Id = event1Id;
        Event2Id = event2Id;
        Values = values;
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// The guid of the metrics table row.
    /// </summary>
    public Guid RowId { get; }

    /// <summary>
    /// The guid of the associated channel.
    /// </summary>
    public Guid ChannelId { get; }

    /// <summary>
    /// The guid of the associated pair (if applicable).
    /// </summary>
    public Guid? PairId { get; }

    /// <summary>
    /// The guid of the associated event marker 1.
    /// </summary>
    public Guid Event1Id { get; }

    /// <summary>
    /// The guid of the associated event marker 2.
    /// </summary>
    public Guid Event2Id { get; }

    /// <summary>
    /// The dictionary of values (keyed by their associated column guid).
    /// </summary>
    public Dictionary<Guid, object> Values { get; }

    #endregion //Properties
}
