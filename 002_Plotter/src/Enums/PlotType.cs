/*
 * Lists plot kinds. Many aliases share a base value so that older names map onto the same plot;
 * for example Trace, LiveTrace and DynamicEmg all equal Line (0).
 */
namespace Plotter.Enums;

public enum PlotType
{
    Line = 0,
    HorizontalBarChart,
    VerticalBarChart,
    BigNumber,
    Heatmap,
    BoxChart,
    DonutChart,
    TimelineStripeChart,
    LineChart = Line,
    RawChannel = Line,
    Bar = VerticalBarChart,
    BarChart = VerticalBarChart,
    StripeChart = BigNumber,
    /// <summary>
    /// Explicit numbering resumes at 8 after the aliases, so IV becomes 9.
    /// </summary>
    Biomechanical = 8,
    IV,
    StackedLinePlot = Line,
    Trace = Line,
    LiveTrace = Line,
    DynamicEmg = Line,
    Colormap = Heatmap,
    NumberDisplay = BigNumber,
    Number = BigNumber,
    BarGraph = VerticalBarChart,
    McBarGraph = VerticalBarChart,
    MVC = 11,
    OneShot = 12,
    Orientation = 13
}
