using FileReader.Interface;
using Plotter.Models;

namespace EldaDex.Models;

/// <summary>
/// Identifies a stacked plot that reads from file.
/// </summary>
public class MasterBridgeStackedPlot : IStackedPlotInfo, IFileStackedPlot
{
    /// <summary>
    /// Instantiates an instance of a <see cref="MasterBridgeStackedPlot"/>.
    /// </summary>
    public MasterBridgeStackedPlot()
    {
    }

    /// <summary>
    /// Instantiates an instance of a <see cref="MasterBridgeStackedPlot"/>.
    /// </summary>
    public MasterBridgeStackedPlot(IFileStackedPlot sPlot)
    {
        // Inner plot guids are copied in order, duplicates included.
        foreach (var innerGuid in sPlot.InnerPlotGuids)
        {
            InnerPlotGuids.Add(innerGuid);
        }
    }

    /// <summary>
    /// Gets the list of unique stacked plot identifiers from return IEnumerable.
    /// </summary>
    public List<Guid> InnerPlotGuids { get; set; } = new();

    IEnumerable<Guid> IStackedPlotInfo.InnerPlotGuids => InnerPlotGuids;

    IEnumerable<Guid> IFileStackedPlot.InnerPlotGuids => InnerPlotGuids;
}
