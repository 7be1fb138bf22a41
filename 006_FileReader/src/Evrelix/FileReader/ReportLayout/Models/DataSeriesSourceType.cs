/*
 * Where a data series comes from: a channel (0) or a cycle (1).
 */
namespace Evrelix.FileReader.ReportLayout.Models;

public enum DataSeriesSourceType
{
    Channel = 0,
    Cycle = 1
}
