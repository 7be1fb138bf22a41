/*
 * Version 1 shape of a stacked plot. Conversion copies InnerPlotGuids as it is, so a missing list
 * stays null and does not become empty.
 */
using FileReader.Json;

namespace FileReader.PlotConfiguration.Models.StackedPlotVersions;

public class FileStackedPlotV1 : VersionedJsonModel<FileStackedPlot>
{
    private const int VERSION = 1;

    public FileStackedPlotV1() :
        base(VERSION)
    {
    }

    public List<Guid>? InnerPlotGuids { get; set; }

    internal override FileStackedPlot ConvertToLatestModelVersion()
    {
        return new FileStackedPlot()
        {
            InnerPlotGuids = InnerPlotGuids
        };
    }
}
