using Plotter.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plotter.Models;

/// <summary>
/// This is a legacy-ass implementation from Collection.
/// Plotter will follow SOLID principles.
/// </summary>
public interface IPlotInfo
{
    Guid PlotId { get; }
    PlotType Type { get; }
    string PlotTitle { get; }

    /// <summary>
    /// Keyed by channel Guid; the value is whether that channel is drawn.
    /// </summary>
    IDictionary<Guid, bool> ChannelGuidVisibility { get; } // Key: ChannelGuid, Value: IsChannelVisible
    IEnumerable<double> YThresholds { get; }
    IEnumerable<double> YAxisBounds { get; }

    bool MarkerNamesVisibility { get; }

    /// <summary>
    /// Turns the YThresholds lines on for bar chart plots.
    /// </summary>
    bool IsBarThresholdEnabled { get; }
}

public interface IPlotConfiguration
{
    /// <summary>
    /// StackedPlots refer to entries of Plots through their inner plot Guids.
    /// </summary>
    IEnumerable<IPlotInfo> Plots { get; }
    IEnumerable<IStackedPlotInfo> StackedPlots { get; }

    bool IsAutoScale { get; set; }
    /// <summary>
    /// The lower and upper bounds of the visible X range, used when IsAutoScale is off.
    /// </summary>
    double LowerXAxisVisibility { get; set; }
    double UpperXAxisVisibility { get; set; }
}
