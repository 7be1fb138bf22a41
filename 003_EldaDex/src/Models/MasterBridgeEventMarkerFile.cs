using EldaDex.Extensions;
using IxdaVik.BaseClasses;
using FileReader.Interface;
using SciChart.Core.Extensions;

namespace EldaDex.Models
{
    /// <summary>
    /// Represents a file containing event markers and their associated pairs, groups, and tree structure.
    /// </summary>
    public class MasterBridgeEventMarkerFile : IEventMarkerFile
    {
        /// <summary>
        /// Gets the list of event markers.
        /// </summary>
        public List<MasterBridgeEventMarker> EventMarkers { get; } = new();

        /// <summary>
        /// Gets the list of event marker pairs.
        /// </summary>
        public List<MasterBridgeEventMarkerPair> EventMarkerPairs { get; } = new();

        /// <summary>
        /// Gets the list of event marker groups.
        /// </summary>
        public List<MasterBridgeEventMarkerGroup> EventMarkerGroups { get; } = new();

        /// <summary>
        /// Gets the tree structure of event markers.
        /// </summary>
        public List<Guid> EventMarkerTreeStructure { get; } = new();

        IEnumerable<IFileEventMarker> IEventMarkerFile.EventMarkers => this.EventMarkers;
        IEnumerable<IFileEventMarkerPair> IEventMarkerFile.EventMarkerPairs => this.EventMarkerPairs;
        IEnumerable<IFileEventMarkerGroup> IEventMarkerFile.EventMarkerGroups => this.EventMarkerGroups;
        IEnumerable<Guid> IEventMarkerFile.EventMarkerTreeStructure => this.EventMarkerTreeStructure;

        /// <summary>
        /// A deep copy for markers, pairs and groups, built through their copy constructors; the
        /// tree ids are Guid values.
        /// </summary>
        public MasterBridgeEventMarkerFile Clone()
        {
            MasterBridgeEventMarkerFile clone = new MasterBridgeEventMarkerFile();
            clone.Convert(this);

            return clone;
        }

        /// <summary>
        /// Clears all collections in the <see cref="MasterBridgeEventMarkerFile"/>.
        /// </summary>
        public void Clear()
        {
            EventMarkers.Clear();
            EventMarkerPairs.Clear();
            EventMarkerGroups.Clear();
            EventMarkerTreeStructure.Clear();
        }

        /// <summary>
        /// Converts the specified <see cref="IEventMarkerFile"/> to a <see cref="MasterBridgeEventMarkerFile"/>.
        /// </summary>
        /// <param name="eventMarkerFile">The event marker file to convert.</param>
        /// <returns>The converted <see cref="MasterBridgeEventMarkerFile"/>.</returns>
        public MasterBridgeEventMarkerFile Convert(IEventMarkerFile eventMarkerFile)
        {
            // The first item with a given id wins, and later duplicates are dropped. Each kind of
            // item is deduplicated on its own.
            var addedSet = new HashSet<Guid>();
            List<MasterBridgeEventMarker> eventMarkers = new();
            foreach (var eventMarker in eventMarkerFile.EventMarkers)
            {
                if (!addedSet.Contains(eventMarker.EventId))
                {
                    eventMarkers.Add(new(eventMarker));
                    addedSet.Add(eventMarker.EventId);
                }
            }

            addedSet = new HashSet<Guid>();
            List<MasterBridgeEventMarkerPair> eventMarkerPairs = new();
            foreach (var eventMarkerPair in eventMarkerFile.EventMarkerPairs)
            {
                if (!addedSet.Contains(eventMarkerPair.EventMarkerPairGuid))
                {
                    eventMarkerPairs.Add(new(eventMarkerPair));
                    addedSet.Add(eventMarkerPair.EventMarkerPairGuid);
                }
            }

            addedSet = new HashSet<Guid>();
            List<MasterBridgeEventMarkerGroup> eventMarkerGroups = new();
            foreach (var eventMarkerGroup in eventMarkerFile.EventMarkerGroups)
            {
                if (!addedSet.Contains(eventMarkerGroup.GroupGuid))
                {
                    eventMarkerGroups.Add(new(eventMarkerGroup));
                    addedSet.Add(eventMarkerGroup.GroupGuid);
                }
            }

            // Clearing comes after every new item is built, so converting this file from itself,
            // or an exception during building, leaves no half-filled lists.
            this.Clear();

            this.EventMarkers.AddRange(eventMarkers);
            this.EventMarkerPairs.AddRange(eventMarkerPairs);
            this.EventMarkerGroups.AddRange(eventMarkerGroups);
            // Tree ids are copied as they are, with no duplicate removal.
            this.EventMarkerTreeStructure.AddRange(eventMarkerFile.EventMarkerTreeStructure);

            return this;
        }


        public void ApplyGlobalChannels(IEnumerable<Guid> channelGuids)
        {
            var channelSet = channelGuids.ToHashSet();
            foreach(var marker in EventMarkers)
            {
                // A marker is rewritten only when it lacks one of the given channels; extra
                // channels alone do not trigger the reset, but any reset drops them.
                if(marker.IsGlobal && !channelSet.IsSubsetOf(marker.Channels))
                {
                    // Relies on Channels being a List, which the constructors ensure whenever the
                    // channels passed in were null.
                    var currentChannels = marker.Channels as List<Guid>;
                    currentChannels.Clear();
                    currentChannels.AddRange(channelSet);
                }
            }
        }

        /// <summary>
        /// Trims the event markers, pairs, and groups based on the specified start and end times.
        /// Optionally, it can also change the timestamps of the event markers.
        /// </summary>
        /// <param name="startTime">The start time for trimming.</param>
        /// <param name="endTime">The end time for trimming.</param>
        /// <param name="changeTimeStamps">Indicates whether to change the timestamps of the event markers.</param>
        /// <returns>The modified <see cref="MasterBridgeEventMarkerFile"/> instance.</returns>
        public MasterBridgeEventMarkerFile TrimMarkers(double startTime, double endTime, bool changeTimeStamps = false)
        {
            // get the set of event marker ids that are within the new time range
            HashSet<Guid> keptEventMarkers = EventMarkers.Where(marker => startTime <= marker.TimeStamp && marker.TimeStamp < endTime)
                                                         .Select(marker => marker.EventId)
                                                         .ToHashSet();

            // if only one of the two markers created from an event marker pair are removed, they need to both be removed
            foreach (var pair in EventMarkerPairs)
            {
                // A pair with a missing guid counts as out of range for that end.
                bool startMarkerInRange = pair.StartMarkerGuid.HasValue && keptEventMarkers.Contains(pair.StartMarkerGuid.Value);
                bool endMarkerInRange = pair.EndMarkerGuid.HasValue && keptEventMarkers.Contains(pair.EndMarkerGuid.Value);

                if (startMarkerInRange && !endMarkerInRange)
                    keptEventMarkers.Remove(pair.StartMarkerGuid.Value);

                if (!startMarkerInRange && endMarkerInRange)
                    keptEventMarkers.Remove(pair.EndMarkerGuid.Value);
            }

            // discard event markers not in the range
            EventMarkers.RemoveAll(marker => !keptEventMarkers.Contains(marker.EventId));

            // if required change their timestamps to start at 0s
            if (changeTimeStamps)
            {
                // Runs after the removal, so only kept markers are shifted; a marker at 12.5
                // trimmed from 10 becomes 2.5.
                EventMarkers.ForEach(marker => marker.TimeStamp -= startTime);
            }

            // get the set of remaining event markers that weren't removed from the trim
            HashSet<Guid> remainingMarkerIds = EventMarkers.Select(em => em.EventId).ToHashSet();

            // remove pairs that don't have both a start and an end marker remaining
            EventMarkerPairs.RemoveAll(emp =>
                !(emp.StartMarkerGuid.HasValue && remainingMarkerIds.Contains(emp.StartMarkerGuid.Value) && emp.EndMarkerGuid.HasValue && remainingMarkerIds.Contains(emp.EndMarkerGuid.Value)));

            // Groups can hold both marker ids and pair ids, so both kinds are kept.
            HashSet<Guid> remainingIds = EventMarkerPairs.Select(emp => emp.EventMarkerPairGuid).Concat(remainingMarkerIds).ToHashSet();

            // remove ids in the groups that are not within the remainingIds set
            EventMarkerGroups.ForEach(group => group.MarkersIdCollection.RemoveWhere(id => !remainingIds.Contains(id)));
            // remove groups that are empty
            EventMarkerGroups.RemoveAll(group => group.MarkersIdCollection.Count == 0);

            // remove ids in the treestructure that aren't in the remainingMarkerIds set
            EventMarkerTreeStructure.RemoveAll(id => !remainingMarkerIds.Contains(id));

            return this;
        }
    }
}
