/*
 * Lets the user pick one marker group from the trial's groups and turns that choice into
 * start/stop event regions. Setting the selection moves a weak IsValid listener from the old group
 * to the new one. If the selected group later turns invalid, the selection is cleared; otherwise
 * Count is raised again. Count, AreSelectionsComplete and GetEventRegions all follow the current
 * selection. GetRegionSelector stores the group's guid with its regions, and LoadConfiguration
 * restores the selection by matching that guid.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Evrelix.FileReader.ReportLayout.Input;
using IxdaVik.BaseClasses;
using Plot_and_Store.Model.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.EventMarkers;

public class EventMarkerGroupSelectorViewModel : PropertyChangedBase, IEventRegionSelector
{
    public EventMarkerGroupSelectorViewModel(AnalyticsTrialViewModel trial)
    {
        // The trial's collection instance is shared rather than copied, so groups added to or
        // removed from the trial show up here.
        Groups = trial.MarkerGroups;
    }

    public ObservableCollection<MarkerGroupModel> Groups { get; }
    public bool AreSelectionsComplete => _selectedMarkerGroup != null;

    private MarkerGroupModel _selectedMarkerGroup;

    public MarkerGroupModel SelectedMarkerGroup 
    { 
        get => _selectedMarkerGroup;
        set
        {
            if (_selectedMarkerGroup != value)
            {
                // When changed, need to subscribe/unsubscribe because the group 
                // can be changed by the user after the selection is made
                if (_selectedMarkerGroup != null)
                    PropertyChangedEventManager.RemoveHandler(_selectedMarkerGroup, OnMarkerValidtyUpdating, nameof(MarkerGroupModel.IsValid));
                _selectedMarkerGroup = value;
                if (_selectedMarkerGroup != null)
                    PropertyChangedEventManager.AddHandler(_selectedMarkerGroup, OnMarkerValidtyUpdating, nameof(MarkerGroupModel.IsValid));
                RaisePropertyChanged(nameof(SelectedMarkerGroup));
                RaisePropertyChanged(nameof(AreSelectionsComplete));
                RaisePropertyChanged(nameof(Count));
            }
        }
    }

    /// <summary>
    /// Takes the larger of the markers count minus one and the pairs count. For example, 5 markers
    /// and 2 pairs give max(4, 2) = 4. An empty group gives max(-1, 0) = 0.
    /// </summary>
    public int Count => SelectedMarkerGroup is null ? 0 :
        Math.Max(SelectedMarkerGroup.Markers.Count - 1, SelectedMarkerGroup.Pairs.Count);

    public IReadOnlyList<(double start, double stop)> GetEventRegions()
    {
        if (SelectedMarkerGroup is null)
            throw new InvalidOperationException("Cannot get markers: event selections are incomplete");

        return SelectedMarkerGroup.GetMarkerTimes();
    }
    /// <summary>
    /// With no selection this passes a null guid and an empty list instead of throwing the way
    /// GetEventRegions does.
    /// </summary>
    public GroupSelector GetRegionSelector() =>
        new(SelectedMarkerGroup?.Group.GroupGuid, AreSelectionsComplete ? GetEventRegions() : []);

    public void LoadConfiguration(GroupSelector groupSelectorModel)
    {
        // If no group has the saved guid, the selection becomes null, which also detaches the old
        // listener.
        SelectedMarkerGroup = Groups.FirstOrDefault(g => g.Group.GroupGuid == groupSelectorModel.GroupGuid);
    }

    private void OnMarkerValidtyUpdating(object sender, PropertyChangedEventArgs e)
    {
        if (SelectedMarkerGroup is not null && !SelectedMarkerGroup.IsValid)
        {
            // Going through the setter unsubscribes and raises AreSelectionsComplete, so bound
            // views see the selection as incomplete.
            SelectedMarkerGroup = null;
            return;
        }
        RaisePropertyChanged(nameof(Count));
    }
}
