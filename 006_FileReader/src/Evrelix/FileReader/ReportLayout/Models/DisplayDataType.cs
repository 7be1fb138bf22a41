/*
 * Visual forms for displayed report data, each pinned to an explicit integer from 0 to 7.
 */
namespace Evrelix.FileReader.ReportLayout.Models;

public enum DisplayDataType
{
    BigNumber = 0,
    LinePlot = 1,
    BandDeviationPlot = 2,
    BarChart = 3,
    Table = 4,
    Donut = 5,
    ComparisonBarChart = 6,
    TimelineBarChart = 7,
}
