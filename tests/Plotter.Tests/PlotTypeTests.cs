using Plotter.Enums;

namespace Plotter.Tests;

/// <summary>
/// The plot configuration names plot types by several names (009's plot options, 003's bridge):
/// each name must stand for the plot its callers create and read.
/// </summary>
public class PlotTypeTests
{
    [Fact]
    public void ConfiguredPlotsAreFoundUnderTheNamesTheBridgeReads()
    {
        // 009 offers big numbers as Number; 003's PlotterBridge builds them from StripeChart plots.
        Assert.Equal(PlotType.Number, PlotType.StripeChart);
        Assert.Equal(PlotType.BigNumber, PlotType.StripeChart);
        // 009's stacked live traces (DynamicEmg) are the StackedLinePlot plots whose visibility
        // and ids the bridge applies.
        Assert.Equal(PlotType.DynamicEmg, PlotType.StackedLinePlot);
    }
}
