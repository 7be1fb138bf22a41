/*
 * Checks the enum converters that map between file-reader and plotter enums. Each event marker
 * type must come back unchanged after a round trip, and each metrics column type must map to its
 * stored counterpart in both directions.
 */
using EldaDex.FileManagement.EnumConverters;
using Evrelix.FileReader.MetricsTable.Enums;
using PlotterColumnType = Plotter.Enums.ColumnType;
using PlotterEventType = Plotter.Enums.EventType;
using FileEventType = FileReader.EventMarker.Enums.EventType;

namespace MasterBridge.Tests;

public class FileTypeConverterTests
{
    [Theory]
    [InlineData(FileEventType.General)]
    [InlineData(FileEventType.Trigger)]
    [InlineData(FileEventType.Message)]
    [InlineData(FileEventType.Cue)]
    public void Marker_types_survive_the_trip_through_the_plotter(FileEventType type)
    {
        var converter = new EventTypeConverter();

        // ToOther and then ToEnum must return the input, so any marker type the converter cannot
        // map back fails here.
        Assert.Equal(type, converter.ToEnum(converter.ToOther(type)));
    }

    [Theory]
    [InlineData(PlotterColumnType.Pair, FileColumnType.Pair)]
    [InlineData(PlotterColumnType.RMS, FileColumnType.RMS)]
    [InlineData(PlotterColumnType.Integral, FileColumnType.Integral)]
    [InlineData(PlotterColumnType.AlgorithmInputs, FileColumnType.AlgorithmInputs)]
    public void Metrics_columns_keep_their_type_in_the_file(PlotterColumnType column, FileColumnType stored)
    {
        var converter = new ColumnTypeConverter();

        // Each direction is checked on its own, so a mapping that is one-to-one only one way still
        // fails.
        Assert.Equal(stored, converter.ToOther(column));
        Assert.Equal(column, converter.ToEnum(stored));
    }
}
