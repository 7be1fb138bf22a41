namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a Plot Configuration file.
/// </summary>
public interface IPlotConfigurationFile
{
    /// <summary>
    /// Gets a list of an PlotConfigurationFile's Plots mapped to an IFilePlot
    /// </summary>
    IEnumerable<IFilePlot> Plots { get; }

    /// <summary>
    /// Gets a list of an PlotConfigurationFile's Stacked Plots mapped to an IFileStackedPlot
    /// </summary>
    IEnumerable<IFileStackedPlot> StackedPlots { get; }

    /// <summary>
    /// Gets whether the X Axis is in Auto scale mode.
    /// </summary>
    bool IsAutoScale { get; }

    /// <summary>
    /// Gets or Sets the Lower X Axis Visibility. This is 0 if Auto Scale is true.
    /// </summary>
    double LowerXAxisVisibility { get; set; }

    /// <summary>
    /// Gets or Sets the Upper X Axis Visibility. This is 0 if Auto Scale is true.
    /// </summary>
    double UpperXAxisVisibility { get; set; }
}
