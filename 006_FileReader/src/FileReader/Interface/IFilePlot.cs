using FileReader.PlotConfiguration.Enums;

namespace FileReader.Interface;

/// <summary>
/// Public facing interface for reading a Plot Object from a PlotConfigurationFile.
/// </summary>
public interface IFilePlot
{
    /// <summary>
    /// Gets the unique identifier for the plot.
    /// </summary>
    Guid PlotId { get; }

    /// <summary>
    /// Gets the type of plot.
    /// </summary>
    PlotType Type { get; }

    /// <summary>
    /// Gets the title of the plot.
    /// </summary>
    string PlotTitle { get; }

    /// <summary>
    /// Gets a Dictionary of the Channel Guids and their visibility.
    /// </summary>
    IDictionary<Guid, bool> ChannelGuidVisibility { get; }

    /// <summary>
    /// Gets a list of the Y Thresholds on the plot.
    /// </summary>
    IEnumerable<double> YThresholds { get; }

    /// <summary>
    /// Gets a list of the Y and X Bounds on the plot. Y Axis with two Y Axis: Y1Min, Y1Max
    /// </summary>
    IEnumerable<double> YAxisBounds { get; }

    /// <summary>
    /// Gets wether the Marker Names should be displayed on the plot.
    /// </summary>
    bool MarkerNamesVisibility { get; }
}
