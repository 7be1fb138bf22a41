/*
 * Describes a timestamped event marker with its name, label, type, description and color, plus
 * selected, hidden, global and editable flags and associated Guids; INotifyPropertyChanged lets
 * bound views follow edits.
 */
using Plotter.Enums;

using SciChart.Core.Extensions;

using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Plotter.Model;
public interface IPlotterEventMarker : INotifyPropertyChanged
{
    Guid EventId { get; }
    double TimeStamp { get; set; }
    string Name { get; set; }
    public string Label { get; set; }
    public EventType Type { get; set; } 

    string Description { get; set; }

    bool Editable { get; set; }
    public bool IsHidden { get; set; }
    public bool IsGlobal { get; set; }
    public bool IsSelected { get; set; }
    public string Color { get; set; }
    IEnumerable<Guid> Channels { get; set; }
}
