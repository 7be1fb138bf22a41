/*
 * Current stacked-plot model. InnerPlotGuids can be null, and the interface property then returns
 * null too.
 */
using FileReader.Interface;

namespace FileReader.PlotConfiguration.Models;

public class FileStackedPlot : IFileStackedPlot
{
    public List<Guid>? InnerPlotGuids { get; set; }

    IEnumerable<Guid> IFileStackedPlot.InnerPlotGuids => InnerPlotGuids;
}
