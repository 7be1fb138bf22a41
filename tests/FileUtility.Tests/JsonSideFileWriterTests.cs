/*
 * Round-trips each JSON side file: a writer fills the content and Save writes it, then the
 * matching reader must return the same values. NewPath gives every test its own random temp file,
 * so the tests do not share paths. Event markers, the metrics table, plot configuration and
 * analytics notes are each checked this way with the fixtures from TestSideFiles.
 */
using Evrelix.FileReader.ReportLayout;
using Evrelix.FileReader.ReportLayout.Input;
using Evrelix.FileReader.MetricsTable.Enums;
using FileReader.EventMarker;
using FileReader.MetricsTable;
using FileReader.PlotConfiguration;
using FileUtility.File_Writers.EventMarkers;
using FileUtility.File_Writers.MetricsTable;
using FileUtility.File_Writers.PlotConfiguration;

namespace FileUtility.Tests;

public class JsonSideFileWriterTests
{
    static string NewPath(string extension) => Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.{extension}");

    [Fact]
    public void EventMarkersReadBack()
    {
        var path = NewPath("json");
        var writer = new EventMarkerFileWriter(path);
        writer.AddEventMarkers([new TestMarker("Heel strike", 1.25)]);
        writer.Save();

        var read = new EventMarkerFileReader().ReadFile(path);

        // A file just written by the current writer is reported as the current version.
        Assert.True(read.CurrentVersion);
        var marker = Assert.Single(read.Value.EventMarkers);
        Assert.Equal(("Heel strike", 1.25), (marker.Name, marker.TimeStamp));
    }

    [Fact]
    public void MetricsTableReadsBack()
    {
        var path = NewPath("json");
        var rms = new TestColumn("RMS", FileColumnType.RMS);
        var writer = new MetricsTableFileWriter(path);
        writer.AddMetricsTableColumns([rms]);
        writer.AddMetricsTableRows([new TestRow(new() { [rms.ColumnId] = 0.3 })]);
        writer.Save();

        var read = new MetricsTableFileReader().ReadFile(path).Value;

        Assert.Equal("RMS", Assert.Single(read.MetricsTableColumns).Label);
        // The stored value is compared through its string form, so the check does not depend on
        // which object type the reader produces for it.
        Assert.Equal(0.3, Convert.ToDouble(Assert.Single(read.MetricsTableRows).Values[rms.ColumnId].ToString()));
    }

    [Fact]
    public void PlotConfigurationReadsBack()
    {
        var path = NewPath("json");
        var plot = new TestPlot("EMG");
        var writer = new PlotConfigurationFileWriter(path);
        writer.UpdatePlotConfiguration(new TestPlotConfiguration([plot], [new TestStackedPlot([plot.PlotId])]));
        writer.Save();

        var read = new PlotConfigurationFileReader().ReadFile(path).Value;

        Assert.Equal("EMG", Assert.Single(read.Plots).PlotTitle);
        // The stacked plot keeps the Guid of the plot it contains.
        Assert.Equal([plot.PlotId], Assert.Single(read.StackedPlots).InnerPlotGuids);
        // 9 is the UpperXAxisVisibility default of TestPlotConfiguration.
        Assert.Equal(9, read.UpperXAxisVisibility);
    }

    [Fact]
    public void AnalyticsConfigurationReadsBack()
    {
        var path = NewPath("json");
        var writer = new AnalyticsConfigurationFileWriter(path);
        writer.UpdateAnalyticsConfiguration(new ReportInput([], "Left leg only"));
        writer.Save();

        // Unlike the other readers here, this one returns the input directly, with no Value
        // wrapper.
        Assert.Equal("Left leg only", new ReportInputFileReader().ReadFile(path).Notes);
    }
}
