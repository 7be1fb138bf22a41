using FileReader.Interface;
using PlotType = Plotter.Enums.PlotType;

namespace EldaDex.Models;

/// <summary>
/// Source plot to instantiate a plot from.
/// </summary>
public class MasterBridgePlot : global::Plotter.Models.IPlotInfo, IFilePlot
{
    /// <summary>
    /// Instantiates an instance of a <see cref="MasterBridgePlot"/>.
    /// </summary>
    public MasterBridgePlot()
    {
    }

    /// <summary>
    /// Instantiates an instance of a <see cref="MasterBridgePlot"/>.
    /// </summary>
    public MasterBridgePlot(IFilePlot plot)
    {
        PlotId = plot.PlotId;
        Type = (global::Plotter.Enums.PlotType)plot.Type;
        PlotTitle = plot.PlotTitle;
        MarkerNamesVisibility = plot.MarkerNamesVisibility;
        // Entries are copied, so later edits to this plot's dictionary and lists do not reach the
        // source. A duplicate key in the source would throw.
        foreach (var kvp in plot.ChannelGuidVisibility)
        {
            ChannelGuidVisibility.Add(kvp.Key, kvp.Value);
        }
        // Null threshold or bound lists from the source become empty lists.
        foreach (var t in plot.YThresholds ?? new List<double>())
        {
            YThresholds.Add(t);
        }
        foreach (var b in plot.YAxisBounds ?? new List<double>())
        {
            YAxisBounds.Add(b);
        }
    }

    #region IPlotInfo Props

    /// <summary>
    /// Gets or sets the unique identifier of the plot.
    /// </summary>
    public Guid PlotId { get; set; }

    /// <summary>
    /// Gets or sets the type of the plot.
    /// </summary>
    public PlotType Type { get; set; }

    /// <summary>
    /// Gets a value indicating the string to show in the panel tab.
    /// </summary>
    public string? PlotTitle { get; set; }
    /// <summary>
    /// Explicit implementations let one set of concrete collections serve both the plotter and the
    /// file interfaces.
    /// </summary>
    IDictionary<Guid, bool> global::Plotter.Models.IPlotInfo.ChannelGuidVisibility => ChannelGuidVisibility;

    IEnumerable<double> global::Plotter.Models.IPlotInfo.YThresholds => YThresholds;

    IEnumerable<double> global::Plotter.Models.IPlotInfo.YAxisBounds => YAxisBounds;

    /// <summary>
    /// Gets or sets if EnveloeBar Threshold is enabled.
    /// </summary>
    public bool IsBarThresholdEnabled { get; set; }
    #endregion //IPlotInfo Props

    #region IFilePlot Props

    /// <summary>
    /// The file interface sees the same Type value as the plotter one; both names refer to the
    /// plotter enum type imported at the top.
    /// </summary>
    FileReader.PlotConfiguration.Enums.PlotType IFilePlot.Type => (FileReader.PlotConfiguration.Enums.PlotType)Type;
    IDictionary<Guid, bool> IFilePlot.ChannelGuidVisibility => ChannelGuidVisibility;
    IEnumerable<double> IFilePlot.YThresholds => YThresholds;
    IEnumerable<double> IFilePlot.YAxisBounds => YAxisBounds;

    /// <summary>
    /// Gets a value indicating whether the plot should display the marker names or not.
    /// </summary>
    public bool MarkerNamesVisibility { get; set; }
    #endregion //IFilePlot Props

    /// <summary>
    /// Gets the Visibilities of Channels from return IDictionary.
    /// </summary>
    public Dictionary<Guid, bool> ChannelGuidVisibility { get; set; } = new Dictionary<Guid, bool>();

    /// <summary>
    /// Gets the ThresholdBars from return IEnumerable.
    /// </summary>
    public List<double> YThresholds { get; set; } = new List<double>();

    /// <summary>
    /// Gets the YAxis bounds from return IEnumerable.
    /// </summary>
    public List<double> YAxisBounds { get; set; } = new List<double>();
}
