/*
 * Writes small JSON side files to temporary paths and reads them back through the event marker,
 * metrics table, plot configuration and report layout readers. The tests check that older event
 * marker data is upgraded to time stamps and that a current file is preferred over an older one
 * with fallback. They also check that missing plot collections come back as empty ones and that a
 * report display's discriminator selects its data type. Every test writes its input with WriteJson
 * first and hands only the resulting path to a reader.
 */
using FileReader.EventMarker;
using FileReader.Interface;
using FileReader.MetricsTable;
using FileReader.PlotConfiguration;
using Evrelix.FileReader.MetricsTable.Enums;
using Evrelix.FileReader.ReportLayout;
using Evrelix.FileReader.ReportLayout.Models;
using static FileReader.Tests.TestFiles;

namespace FileReader.Tests;

public class JsonSideFileTests
{
    /// <summary>
    /// Fresh ids for each test run, reused as whatever id a document needs (marker, pair, metrics
    /// column or plot), so the asserts can match them after parsing.
    /// </summary>
    private static readonly Guid Marker = Guid.NewGuid();
    private static readonly Guid Pair = Guid.NewGuid();

    /// <summary>
    /// With no path, a new temporary .json path comes from TempPath; with a path, that file is
    /// overwritten, which lets one test replace a file's content between reads.
    /// </summary>
    private static string WriteJson(string json, string path = null)
    {
        path ??= TempPath(".json");
        File.WriteAllText(path, json);
        return path;
    }

    [Fact]
    public void ReadsOldEventMarkerFileAndUpgradesMarkersToTimeStamps()
    {
        var path = WriteJson($$"""
            {"Version":3,"EventMarkers":[{"Version":3,"EventId":"{{Marker}}","FrameNumber":10,"Offset":500,"Name":"Step","Label":"S","Type":1,"Channels":["{{FixedChannel}}"]}],
             "EventMarkerPairs":[{"Version":1,"EventMarkerPairGuid":"{{Pair}}","Name":"Rep","StartMarkerGuid":"{{Marker}}"}],"EventMarkerTags":[]}
            """);

        var file = new EventMarkerFileReader().ReadFile(path);

        // The input declares Version 3, yet the result reports CurrentVersion as true once the
        // reader has upgraded it.
        Assert.True(file.CurrentVersion);
        var marker = Assert.Single(file.Value.EventMarkers);
        Assert.Equal((Marker, "Step", "S", FixedChannel), (marker.EventId, marker.Name, marker.Label, marker.Channels.Single()));
        // Frame 10 at 0.0135 s a frame is 0.135 s, and the Offset of 500 makes up the remaining
        // 0.0005 s, giving 0.1355.
        Assert.Equal(0.1355, marker.TimeStamp, 9);
        Assert.Equal(Marker, Assert.Single(file.Value.EventMarkerPairs).StartMarkerGuid);
    }

    [Fact]
    public void PrefersCurrentEventMarkerFileAndFallsBackWhenItCannotBeParsed()
    {
        // This stub at the plain path is the older file, and its empty EventMarkers list is what
        // the fallback read returns.
        var path = WriteJson("""{"FileVersion":1,"EventMarkers":[]}""");
        // The current-format file sits in the same directory under the same name with "2" in
        // front, and the reader is still handed only the plain path.
        var currentPath = Path.Combine(Path.GetDirectoryName(path), "2" + Path.GetFileName(path));
        WriteJson($$"""
            {"Version":6,"EventMarkers":[{"Version":5,"EventId":"{{Marker}}","TimeStamp":1.5}],"EventMarkerPairs":[],
             "EventMarkerGroups":[{"Version":1,"Name":"G","MarkerIds":["{{Marker}}"]}],"EventMarkerTreeStructure":["{{Marker}}"]}
            """, currentPath);

        var current = new EventMarkerFileReader().ReadFile(path);
        Assert.True(current.CurrentVersion);
        Assert.Equal(1.5, Assert.Single(current.Value.EventMarkers).TimeStamp);
        Assert.Equal(Marker, Assert.Single(current.Value.EventMarkerGroups).MarkerIds.Single());

        // Overwriting the current file with an unsupported Version 7 makes it unreadable, so the
        // second read must fall back to the older stub.
        WriteJson("""{"Version":7,"EventMarkers":[]}""", currentPath);
        var fallback = new EventMarkerFileReader().ReadFile(path);
        Assert.False(fallback.CurrentVersion);
        Assert.Empty(fallback.Value.EventMarkers);
    }

    [Fact]
    public void ReadsMetricsTableAndPlotConfigurationFiles()
    {
        var metrics = WriteJson($$"""
            {"Version":1,"MetricsTableColumns":[{"Version":1,"ColumnId":"{{Marker}}","IsSelected":true,"Name":"RMS","Label":"RMS","Index":2}],
             "MetricsTableRows":[{"Version":1,"RowId":"{{Pair}}","ChannelId":"{{FixedChannel}}","Values":{} }]}
            """);
        var plots = WriteJson($$"""
            {"Version":1,"Plots":[{"Version":1,"PlotId":"{{Pair}}","PlotTitle":"EMG","ChannelGuidVisibility":{"{{FixedChannel}}":true} }],"StackedPlots":[],"IsAutoScale":true}
            """);

        // Unlike ReportLayoutFileReader, these readers wrap their result, so the parsed file is
        // reached through Value.
        var column = Assert.Single(new MetricsTableFileReader().ReadFile(metrics).Value.MetricsTableColumns);
        var plotFile = new PlotConfigurationFileReader().ReadFile(plots).Value;

        // The JSON column has no Type property, so the RMS type is produced by the reader rather
        // than copied from a stored field.
        Assert.Equal((FileColumnType.RMS, 2), (column.Type, column.Index));
        var plot = Assert.Single(plotFile.Plots);
        // MarkerNamesVisibility is absent from the JSON but reads back as true.
        Assert.Equal(("EMG", true), (plot.PlotTitle, plot.MarkerNamesVisibility));
        Assert.True(plot.ChannelGuidVisibility[FixedChannel]);
        Assert.True(plotFile.IsAutoScale);
    }

    [Fact]
    public void PlotWithoutThresholdsOrBoundsReadsAsEmptyCollections()
    {
        // Neither plot, whether at Version 1 or Version 2, has ChannelGuidVisibility, YThresholds
        // or YAxisBounds, so the reader has to supply empty collections rather than null.
        var plots = WriteJson($$"""
            {"Version":1,"Plots":[{"Version":1,"PlotId":"{{Pair}}","PlotTitle":"EMG"},{"Version":2,"PlotId":"{{Marker}}","PlotTitle":"ACC"}],"StackedPlots":[]}
            """);

        var plotFile = new PlotConfigurationFileReader().ReadFile(plots).Value;

        Assert.Equal(2, plotFile.Plots.Count());
        Assert.All(plotFile.Plots, plot =>
        {
            // These members are checked through IFilePlot, since that is the view the rest of the
            // program receives.
            IFilePlot view = plot;
            Assert.Empty(view.ChannelGuidVisibility);
            Assert.Empty(view.YThresholds);
            Assert.Empty(view.YAxisBounds);
        });
    }

    [Fact]
    public void ReadsReportLayoutPageWithInputConfigurationAndTitledTimeline()
    {
        var path = WriteJson("""
            {"Version":1,"Pages":[{"Version":1,"Name":"p","VariantName":"v","NumRows":1,"NumColumns":1,"InputConfiguration":{"Version":1,"UsesThreshold":true,"GlobalGroupSelector":true},
             "Channels":[],"MetricSources":[],"Displays":[{"Version":1,"RowSpan":1,"ColumnSpan":1,"RowIndex":0,"ColumnIndex":0,
             "Data":{"Version":1,"Discriminator":7,"Title":{"Version":1,"NameOverride":"T","Tooltip":"tip"},"MetricSourceBindings":[],"ShowLegend":true}}]}]}
            """);

        // ReadFile here returns the layout itself, with no Value wrapper.
        var page = Assert.Single(new ReportLayoutFileReader().ReadFile(path).Pages);

        Assert.True(page.InputConfiguration.GlobalGroupSelector);
        var title = Assert.IsType<TimelineBarChartDisplayData>(Assert.Single(page.Displays).Data).Title;
        Assert.Equal(("T", "tip"), (title.NameOverride, title.Tooltip));
    }
}
