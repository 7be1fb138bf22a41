/*
 * Holds a plot configuration that can be built from a file configuration and read back through
 * both the plotter's IPlotConfiguration and the file reader's IPlotConfigurationFile. The copying
 * constructor wraps each file plot and stacked plot, and copies the autoscale flag and X-axis
 * visibility values. The two query methods look up a channel's visibility in a given plot, and
 * whether the channel sits in a raw-channel plot that some stacked plot groups.
 */
using FileReader.Interface;
using Plotter.Models;

namespace EldaDex.Models;

/// <summary>
/// Source plot configuration to restore a plot configuration from.
/// </summary>
public class MasterBridgePlotConfiguration : IPlotConfiguration, IPlotConfigurationFile
{
    /// <summary>
    /// Instantiates an instance of a <see cref="MasterBridgePlotConfiguration"/>.
    /// </summary>
    public MasterBridgePlotConfiguration()
    { }

    /// <summary>
    /// Instantiates an instance of a <see cref="MasterBridgePlotConfiguration"/>.
    /// </summary>
    public MasterBridgePlotConfiguration(IPlotConfigurationFile configFile)
    {
        // A plot whose PlotId was already seen is skipped, so the first one in file order wins;
        // stacked plots are copied with no such check.
        var plotGuids = new HashSet<Guid>();
        foreach (var plot in configFile.Plots)
        {
            if (plotGuids.Contains(plot.PlotId)) continue;
            Plots.Add(new MasterBridgePlot(plot));
            plotGuids.Add(plot.PlotId);
        }
        foreach (var stackedPlot in configFile.StackedPlots)
        {
            StackedPlots.Add(new MasterBridgeStackedPlot(stackedPlot));
        }
        IsAutoScale = configFile.IsAutoScale;
        LowerXAxisVisibility = configFile.LowerXAxisVisibility;
        UpperXAxisVisibility = configFile.UpperXAxisVisibility;
    }

    public bool IsAutoScale { get; set; }
    public double LowerXAxisVisibility { get; set; }
    public double UpperXAxisVisibility { get; set; }
    public List<MasterBridgePlot> Plots { get; set; } = new List<MasterBridgePlot>();
    public List<MasterBridgeStackedPlot> StackedPlots { get; set; } = new List<MasterBridgeStackedPlot>();

    #region Interface Props
    /// <summary>
    /// These explicit implementations return the same lists, so changes to Plots or StackedPlots
    /// show through both interfaces.
    /// </summary>
    IEnumerable<IPlotInfo> IPlotConfiguration.Plots => Plots;
    IEnumerable<IStackedPlotInfo> IPlotConfiguration.StackedPlots => StackedPlots;
    IEnumerable<IFilePlot> IPlotConfigurationFile.Plots => Plots;
    IEnumerable<IFileStackedPlot> IPlotConfigurationFile.StackedPlots => StackedPlots;

    #endregion //Interface Props

    /// <summary>
    /// The plot with the given plotId that lists the channel gives the answer. Returns false when
    /// no such plot lists it.
    /// </summary>
    public bool GetChannelVisibility(Guid plotId, Guid channelId)
    {
        foreach (var p in Plots)
        {
            if (p.PlotId != plotId) continue;
            foreach ((Guid id, bool visibility) in p.ChannelGuidVisibility)
            {
                if (id == channelId)
                {
                    return visibility;
                }
            }
        }
        return false;
    }

    public bool ContainsChannelInStackedPlots(Guid channelId)
    {
        // With no stacked plots, every channel counts as contained, even one that no plot lists.
        if (StackedPlots.Count == 0)
        {
            return true;
        }

        // The channel only has to be a key in a RawChannel plot's visibility map, whatever its
        // bool. For example, such a plot with id P counts once any stacked plot lists P in its
        // InnerPlotGuids.
        foreach (var p in Plots.Where(p => p.Type == global::Plotter.Enums.PlotType.RawChannel && p.ChannelGuidVisibility.Keys.Contains(channelId)))
        {
            foreach(var s in StackedPlots)
            {
                if (s.InnerPlotGuids.Contains(p.PlotId))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
