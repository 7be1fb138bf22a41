using System.Collections.ObjectModel;
using EldaDex.Models;

namespace Plot_and_Store.ViewModel.Analytics.EventMarkers;

/// <summary>
/// A collection of groups of event markers, grouped by marker name
/// </summary>
public class EventMarkersList
{
    /// <summary>
    /// A list of markers (value) grouped by name (key)
    /// </summary>
    public ObservableCollection<SharedNameEventMarkersViewModel> Markers { get; } = [];

    public EventMarkersList(MasterBridgeTrial trial)
    {
        // Hidden markers are left out, so a label whose markers are all hidden gets no group.
        var markers = trial.EventMarkerFile.EventMarkers.Where(m => !m.IsHidden);
        // Grouping matches labels exactly, so differing case or spacing yields separate groups.
        var grouped = markers.GroupBy(m => m.Label);
        foreach (var g in grouped)
            Markers.Add(new(g.Key, g));
    }
}

public class SharedNameEventMarkersViewModel
{
    public SharedNameEventMarkersViewModel(string name, IEnumerable<MasterBridgeEventMarker> markers)
    {
        Name = name;
        EventMarkers = new(markers);
    }
    public string Name { get; }
    public ObservableCollection<MasterBridgeEventMarker> EventMarkers { get; }
}
