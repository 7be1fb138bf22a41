/*
 * Declares an empty factory class with only a parameterless constructor, and PlotInfo, a settable
 * IPlotInfo property bag for one plot's id, type, title, per-channel visibility keyed by Guid,
 * thresholds, axis bounds and display flags.
 */
using System;
using System.Collections.Generic;
using Plotter.Models;

namespace Plotter.Utility.PlotConfiguration;

public class PlotConfigurationOptionFactory
{
    public PlotConfigurationOptionFactory()
    {
    }
}

public class PlotInfo : IPlotInfo
{
    public Guid PlotId { get; set; }
    public Enums.PlotType Type { get; set; }
    public string PlotTitle { get; set; }
    public IDictionary<Guid, bool> ChannelGuidVisibility { get; set; }
    public IEnumerable<double> YThresholds { get; set; }
    public IEnumerable<double> YAxisBounds { get; set; }
    public bool MarkerNamesVisibility { get; set; }
    public bool IsBarThresholdEnabled { get; set; }
}
