using EldaDex.Models.Interfaces;
using IxdaVik.BaseClasses;
using FileReader.Interface;
using Plotter.Interface;
using System.Collections.ObjectModel;

namespace EldaDex.Models
{
    /// <summary>
    /// Represents a group of event markers in the MasterBridge application.
    /// </summary>
    public class MasterBridgeEventMarkerGroup : PropertyChangedBase, IMasterBridgeEventMarkerGroup
    {
        private string _name;
        private bool _isExpanded;

        /// <summary>
        /// Gets the unique identifier of the event marker group.
        /// </summary>
        public Guid GroupGuid { get; private set; }

        /// <summary>
        /// Gets or sets the name of the event marker group.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event marker group is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }

        /// <summary>
        /// The collection of markers in the group.
        /// </summary>
        public ObservableCollection<Guid> MarkersIdCollection { get; }

        /// <summary>
        /// Setting this replaces the contents but keeps the same collection instance, so bound
        /// views stay attached.
        /// </summary>
        public IEnumerable<Guid> MarkerIds
        {
            get => MarkersIdCollection;
            set
            {
                List<Guid> ids = new List<Guid>(value);
                MarkersIdCollection.Clear();
                foreach (Guid id in ids)
                {
                    MarkersIdCollection.Add(id);
                }
            }
        }

        IList<Guid> IPlotterEventMarkerGroup.MarkerIds { get => MarkersIdCollection; set => MarkerIds = value; }

        /// <summary>
        /// Initializes a new instance of the MasterBridgeEventMarkerGroup class with the specified name.
        /// </summary>
        /// <param name="name">The name of the event marker group.</param>
        public MasterBridgeEventMarkerGroup(string name) : this(Guid.NewGuid(), name, true, new List<Guid>()) { }

        /// <summary>
        /// Keeps the file's group id; the marker ids are copied into a new collection.
        /// </summary>
        public MasterBridgeEventMarkerGroup(IFileEventMarkerGroup fileEventMarkerGroup) : this(fileEventMarkerGroup.GroupGuid, fileEventMarkerGroup.Name, fileEventMarkerGroup.IsExpanded, fileEventMarkerGroup.MarkerIds) { }

        /// <summary>
        /// Initializes a new instance of the MasterBridgeEventMarkerGroup class with the specified properties.
        /// </summary>
        /// <param name="groupGuid">The unique identifier of the event marker group, or null to generate a new one.</param>
        /// <param name="name">The name of the event marker group.</param>
        /// <param name="isExpanded">A value indicating whether the event marker group is expanded.</param>
        /// <param name="markerIds">The collection of marker IDs in the group.</param>
        public MasterBridgeEventMarkerGroup(Guid? groupGuid, string name, bool isExpanded, IEnumerable<Guid> markerIds)
        {
            GroupGuid = groupGuid ?? Guid.NewGuid();
            Name = name;
            IsExpanded = isExpanded;
            // Copies the given ids, so later changes to the source sequence do not reach this
            // group.
            MarkersIdCollection = new ObservableCollection<Guid>(markerIds);
        }
    }
}
