/*
 * Contract for a named marker pair that notifies on property changes. Its Guid is read-only, and
 * its start and end marker Guids are nullable, so either end may be unset.
 */
using System;
using System.ComponentModel;

namespace Evrelix.Plotter.Model
{
    public interface IPlotterEventMarkerPair : INotifyPropertyChanged
    {
        Guid EventMarkerPairGuid { get; }
        string Name { get; set; }
        string Description { get; set; }
        bool IsExpanded { get; set; }
        Guid? StartMarkerGuid { get; set; }
        Guid? EndMarkerGuid { get; set; }
    }
}
