using System.Collections.Generic;
using Evrelix.FileReader.ReportLayout.Input;
using System.ComponentModel;

namespace Plot_and_Store.ViewModel.Analytics.EventMarkers
{
    /// <summary>
    /// This represents a single column of event markers.
    /// The end user can request a new column of event markers,
    /// removing a previous set if required.
    /// 
    /// In specific cases, one column (the left-most column) is required
    /// 
    /// </summary>
    public interface IEventRegionSelector : INotifyPropertyChanged
    {
        int Count { get; }

        /// <summary>
        /// Only true once every region in this column has its selections made.
        /// </summary>
        bool AreSelectionsComplete { get; }

        /// <summary>
        /// Each tuple is a start and end pair for one event region in this column.
        /// </summary>
        IReadOnlyList<(double start, double stop)> GetEventRegions();

        GroupSelector GetRegionSelector();
    }
}
