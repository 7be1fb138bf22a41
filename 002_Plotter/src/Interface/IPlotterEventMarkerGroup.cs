/*
 * Describes a named, expandable group of marker Guids that raises property-change notifications
 * for binding.
 */
using SciChart.Charting.ViewportManagers;

using System;
using System.Collections.Generic;

namespace Plotter.Interface;

public interface IPlotterEventMarkerGroup : System.ComponentModel.INotifyPropertyChanged
{
    public Guid GroupGuid { get; }
    public string Name { get; set; }
    public bool IsExpanded { get; set; }
    public IList<Guid> MarkerIds { get; set; }
}
