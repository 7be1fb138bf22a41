using FileReader.Interface;

namespace FileReader.PlotConfiguration.Models;

public class PlotConfigurationFile : IPlotConfigurationFile
{
    /// <summary>
    /// A collection of individual stand alone plots.
    /// </summary>
    public List<FilePlot> Plots { get; set; } = [];

    /// <summary>
    /// Interface views share the concrete lists, so a change through one is seen through the other.
    /// </summary>
    IEnumerable<IFilePlot> IPlotConfigurationFile.Plots => Plots;

    /// <summary>
    /// A collection of stacked plots.
    /// </summary>
    public List<FileStackedPlot> StackedPlots { get; set; } = [];

    IEnumerable<IFileStackedPlot> IPlotConfigurationFile.StackedPlots => StackedPlots;

    public bool IsAutoScale { get; set; }

    public double LowerXAxisVisibility { get; set; }

    public double UpperXAxisVisibility { get; set; }
}
