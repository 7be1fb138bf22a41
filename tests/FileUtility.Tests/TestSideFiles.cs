/*
 * Minimal records implementing the side-file interfaces, used by the writer tests. Each instance
 * gets a new Guid id when created and fixed defaults for its other members. TestRow and TestPlot
 * refer to TestTrial.Emg as their channel.
 */
using Evrelix.FileReader.MetricsTable.Enums;
using FileReader.EventMarker.Enums;
using FileReader.Interface;
using FileReader.PlotConfiguration.Enums;

namespace FileUtility.Tests;

record TestMarker(string Name, double TimeStamp) : IFileEventMarker
{
    /// <summary>
    /// A new Guid per instance. Record equality includes it, so two markers with the same name and
    /// time are not equal.
    /// </summary>
    public Guid EventId { get; } = Guid.NewGuid();
    /// <summary>
    /// Redeclared with a setter, so the positional value can still be changed after construction.
    /// </summary>
    public string Name { get; set; } = Name;
    public string Label { get; set; } = "E1";
    public EventType Type { get; set; } = EventType.General;
    public string Description { get; set; } = "";
    public bool Editable { get; set; } = true;
    public bool IsHidden { get; set; }
    public bool IsGlobal { get; set; } = true;
    public string Color { get; set; } = "#FF0000";
    public IEnumerable<Guid> Channels { get; set; } = [];
    public double TimeStamp { get; set; } = TimeStamp;
}

record TestColumn(string Label, FileColumnType Type) : IFileMetricsTableColumn
{
    public Guid ColumnId { get; } = Guid.NewGuid();
    public bool IsHidable => true;
    public bool IsSelected { get; set; } = true;
    public string Name => Label;
    public int Index { get; set; }
}

record TestRow(Dictionary<Guid, object> Values) : IFileMetricsTableRow
{
    public Guid RowId { get; } = Guid.NewGuid();
    public Guid ChannelId => TestTrial.Emg;
    public Guid? PairId => null;
    /// <summary>
    /// Both event ids are Guid.Empty, so the row is tied to no event markers.
    /// </summary>
    public Guid Event1Id => Guid.Empty;
    public Guid Event2Id => Guid.Empty;
}

record TestPlot(string PlotTitle) : IFilePlot
{
    public Guid PlotId { get; } = Guid.NewGuid();
    public PlotType Type => default;
    /// <summary>
    /// A new dictionary is built on each access, so changes to it are not kept.
    /// </summary>
    public IDictionary<Guid, bool> ChannelGuidVisibility => new Dictionary<Guid, bool> { [TestTrial.Emg] = true };
    public IEnumerable<double> YThresholds => [0.5];
    public IEnumerable<double> YAxisBounds => [-1, 1];
    public bool MarkerNamesVisibility => true;
}

record TestStackedPlot(IEnumerable<Guid> InnerPlotGuids) : IFileStackedPlot;

record TestPlotConfiguration(IEnumerable<IFilePlot> Plots, IEnumerable<IFileStackedPlot> StackedPlots) : IPlotConfigurationFile
{
    public bool IsAutoScale => true;
    public double LowerXAxisVisibility { get; set; } = 1;
    /// <summary>
    /// PlotConfigurationReadsBack expects this 9 after the round trip.
    /// </summary>
    public double UpperXAxisVisibility { get; set; } = 9;
}
