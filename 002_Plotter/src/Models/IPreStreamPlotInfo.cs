using Evrelix.Plotter.Utility.Data;

using Plotter.Enums;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Plotter.Models;

/// <summary>
/// This is a legacy-ass implementation from Collection.
/// Plotter will follow SOLID principles.
/// </summary>
public interface IPreStreamPlotInfo
{
    /// <summary>
    /// This is how we will link the plot back to the actual device/widget its associated with.
    /// </summary>
    Guid SensorGuid { get; set; }

    /// <summary>
    /// This dictionary will be used to show or hide any channel the device produces.
    /// </summary>
    IDictionary<string, bool> ChannelVisibility { get; } // Key is channel name, Value is if its visible or not
    /// <summary>
    /// The type used when the plot is created from pre-stream settings.
    /// </summary>
    PlotType PlotType { get; set; }
    bool IsSelected { get; set; }

    /// <summary>
    /// This is how a plot is tracked between pre-stream and post-stream when navigating
    /// between the two.
    /// </summary>
    Guid PlotId { get; set; }
    /// <summary>
    /// Y values at which threshold lines are drawn.
    /// </summary>
    IEnumerable<double> YThresholds { get; }

    /// <summary>
    /// Legacy - this is how collection would name the plot in pre-stream.
    /// </summary>
    string PlotName { get; set; }

    /// <summary>
    /// Stacking has moved to be completely handled in plotter, no longer handled by top level (collection).
    /// 
    /// -----------------------------------------------------------------------------------------------------
    /// 
    /// This is how we know if two plots are part of the same "stack"
    /// </summary>
    Guid StackId { get; set; }

    /// <summary>
    /// Stacking has moved to be completely handled in plotter, no longer handled by top level (collection).
    /// 
    /// -----------------------------------------------------------------------------------------------------
    /// 
    /// This is how we know to actually display a plot, or if its the "parent" plot that we need to
    /// set as hidden (to retrieve annotation logic etc.) off of.
    /// </summary>
    bool IsInStack { get; set; }

    /// <summary>
    /// Turns the YThresholds lines on for bar chart plots.
    /// </summary>
    bool IsBarThresholdEnabled { get; set; }


    /// <summary>
    /// This will let plotter know if the channel has a fixed YAxisMax, for example
    /// EMGs should be plotted to ~35k
    /// </summary>
    double? YAxisMax { get; set; }
}
