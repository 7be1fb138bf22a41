/*
 * Holds a trial's event markers, marker pairs, marker groups and an ordered list of ids, and keeps
 * them in step with other parts of the program through events. Producers call the OnRequest
 * handlers, which add, remove or replace items in the four lists and then raise the matching
 * Changed event with an ActionType and the affected items. InitializeFromTrial fills the lists
 * from a trial's event marker file, preferring the tree-structure order when it names every id,
 * and InformTrial writes the lists back into a trial builder. All markers, pairs and groups are
 * appended through the private ...ToTrial methods, which also raise the Add events.
 */
using FileReader.EventMarker.Enums;
using EldaDex.Models;
using System;
using IxdaVik.Enums;
using System.Linq;
using System.Collections.Generic;

namespace EldaDex.Events.EventMarkers
{
    public class EventMarkerManager
    {
        /// <summary>
        /// Each of these four events is raised after the matching list has already changed, and the
        /// call is skipped when no handler is subscribed.
        /// </summary>
        public event EventHandler<EventMarkersChangedEventArgs> EventMarkersChanged;
        public event EventHandler<EventMarkerPairsChangedEventArgs> EventMarkerPairsChanged;
        public event EventHandler<EventMarkerGroupsChangedEventArgs> EventMarkerGroupsChanged;
        public event EventHandler<EventMarkerTreeStructureEventArgs> EventMarkerTreeStructureChanged;

        private readonly List<MasterBridgeEventMarker> _events = new();
        private readonly List<MasterBridgeEventMarkerPair> _eventMarkerPairs = new();
        private readonly List<MasterBridgeEventMarkerGroup> _eventMarkerGroups = new();
        /// <summary>
        /// Ordered ids as sent by a producer; the list is replaced as a whole on update and copied
        /// out by InformTrial.
        /// </summary>
        private readonly List<Guid> _eventMarkerTreeStructure = new();
        private readonly MasterBridgeEventMarkerFactory _eventMarkerFactory;

        public EventMarkerManager()
        {
            var userCreatedEventCount = _events.Where(e => e.Type == EventType.UserCreated).Count();
            _eventMarkerFactory = new MasterBridgeEventMarkerFactory(userCreatedEventCount);
        }

        /// <summary>
        /// Items are appended to whatever the manager already holds; nothing is cleared first.
        /// </summary>
        public void InitializeFromTrial(MasterBridgeTrial trial)
        {
            var eventMarkerFile = trial.EventMarkerFile;

            // Validation runs before any item is added, so when it returns false nothing has been
            // added yet and the fallback below cannot add an item twice.
            var result = AddToTrialByOrderIfValid(eventMarkerFile.EventMarkers,
                                                  eventMarkerFile.EventMarkerPairs,
                                                  eventMarkerFile.EventMarkerGroups,
                                                  eventMarkerFile.EventMarkerTreeStructure);

            if (!result)
            {
                // Fallback order when the tree structure does not match: all markers, then all
                // pairs, then all groups, each in file order and each raising one bulk Add event
                // if non-empty.
                AddEventMarkersToTrial(eventMarkerFile.EventMarkers);
                AddEventMarkerPairsToTrial(eventMarkerFile.EventMarkerPairs);
                AddEventMarkerGroupsToTrial(eventMarkerFile.EventMarkerGroups);
            }
        }

        public void InformTrial(MasterBridgeTrial.TrialBuilder builder)
        {
            var eventMarkerFile = builder.MbEventMarkerFile;

            // Clearing first means a second call after edits replaces the file's contents instead
            // of appending another copy.
            eventMarkerFile.Clear();

            eventMarkerFile.EventMarkers.AddRange(_events);
            eventMarkerFile.EventMarkerPairs.AddRange(_eventMarkerPairs);
            eventMarkerFile.EventMarkerGroups.AddRange(_eventMarkerGroups);
            eventMarkerFile.EventMarkerTreeStructure.AddRange(_eventMarkerTreeStructure);
        }


        public void OnRequestNewEventMarker(object sender, RequestNewEventMarkerEventArgs e)
        {
            // What gets stored are the factory's results built from the request's fields, not the
            // request's own objects.
            AddEventMarker(e.Markers);
        }

        public void OnRequestDeleteEventMarker(object sender, RequestDeleteEventMarkerEventArgs e)
        {
            var guids = e.EventMarkerGuids;


            // Sequential delete should produce the same result
            // as non-sequential delete in this code.
            // Decided to loop so that we can notify the producer
            // of the deleted event markers. 
            foreach (var eventMarkerId in guids)
            {
                // SingleOrDefault throws InvalidOperationException if two stored markers share
                // this EventId.
                var eventMarker = _events.SingleOrDefault(m => m.EventId == eventMarkerId);

                if (eventMarker == null)
                {
                    break;
                }

                // Pairs that point at the deleted marker stay in the list with the matching end
                // set to null; a pair whose start and end are both this marker gets both cleared.
                foreach (var pair in _eventMarkerPairs)
                {
                    if (pair.StartMarkerGuid == eventMarkerId)
                    {
                        pair.StartMarkerGuid = null;
                    }

                    if (pair.EndMarkerGuid == eventMarkerId)
                    {
                        pair.EndMarkerGuid = null;
                    }
                }

                // One Remove event is raised per deleted marker, after its pairs were cleared, so
                // a handler already sees those pairs detached.
                _events.Remove(eventMarker);
                EventMarkersChanged?.Invoke(this, new EventMarkersChangedEventArgs(ActionType.Remove, eventMarker));
            }
        }

        public void OnRequestNewEventMarkerPair(object sender, RequestNewEventMarkerPairEventArgs e)
        {
            var pairs = e.Pairs;
            AddEventMarkerPair(pairs);
        }

        public void OnRequestDeleteEventMarkerPair(object sender, RequestDeleteEventMarkerPairEventArgs e)
        {
            // Materialised into an array so RemoveAll and the event see the same fixed set; a lazy
            // query read by handlers after RemoveAll would find no matches.
            var deletedPairs = _eventMarkerPairs.Where(p => e.EventMarkerPairGuids.Contains(p.EventMarkerPairGuid)).ToArray();

            if (deletedPairs is null)
            {
                // Do nothing.
                return;
            }

            _eventMarkerPairs.RemoveAll(p => deletedPairs.Contains(p));

            EventMarkerPairsChanged?.Invoke(this, new EventMarkerPairsChangedEventArgs(ActionType.Remove, deletedPairs));
        }


        public void OnRequestNewEventMarkerGroup(object sender, RequestNewEventMarkerGroupEventArgs e)
        {
            var groups = e.Groups;
            AddEventMarkerGroup(groups);
        }

        public void OnRequestDeleteEventMarkerGroup(object sender, RequestDeleteEventMarkerGroupEventArgs e)
        {
            // As with pairs, the array fixes the removed set before the list changes, and the
            // event reports exactly those groups.
            var deletedGroups = _eventMarkerGroups.Where(g => e.EventMarkerGroupGuids.Contains(g.GroupGuid)).ToArray();

            if (deletedGroups is null)
            {
                // Do nothing.
                return;
            }

            _eventMarkerGroups.RemoveAll(p => deletedGroups.Contains(p));

            EventMarkerGroupsChanged?.Invoke(this, new EventMarkerGroupsChangedEventArgs(ActionType.Remove, deletedGroups));
        }


        public void OnRequestEventMarkerTreeStructureUpdate(object sender, EventMarkerTreeStructureEventArgs e)
        {
            // The whole order is replaced, not merged; ids absent from the new sequence drop out.
            _eventMarkerTreeStructure.Clear();
            _eventMarkerTreeStructure.AddRange(e.EventMarkerTreeStructure);

            // The event carries this manager's own list rather than a copy, so a handler that
            // keeps it sees any later replacement.
            EventMarkerTreeStructureChanged?.Invoke(this, new EventMarkerTreeStructureEventArgs(_eventMarkerTreeStructure));
        }


        public IEnumerable<MasterBridgeEventMarker> AddEventMarker(IEnumerable<MasterBridgeEventMarker> newMarkers)
        {
            // Create copy to protect the caller from changes to the passed in list of event markers.
            var eventMarkers = newMarkers
                .Select(e => _eventMarkerFactory.GetMasterBridgeEventMarker(e.TimeStamp, e.EventId, e.Name, e.Label, e.Type, e.Description, e.Editable, e.IsHidden, e.IsGlobal, e.Color, e.Channels))
                .ToList();

            // ToList above ran the factory exactly once per marker, so the objects stored here are
            // the same ones returned to the caller; a lazy query would build new objects on every
            // enumeration.
            AddEventMarkersToTrial(eventMarkers);
            return eventMarkers;
        }

        public IEnumerable<MasterBridgeEventMarkerPair> AddEventMarkerPair(IEnumerable<MasterBridgeEventMarkerPair> newPairs)
        {
            // Create copy to protect the caller from changes to the passed in list of event markers.
            var eventMarkerPairs = newPairs
                .Select(p => _eventMarkerFactory.GetMasterBridgeEventMarkerPair(p.StartMarkerGuid, p.EndMarkerGuid, p.EventMarkerPairGuid, p.Name, p.Description, p.IsExpanded))
                .ToList();

            // Same as for markers: the pairs returned are the ones just stored.
            AddEventMarkerPairsToTrial(eventMarkerPairs);
            return eventMarkerPairs;
        }

        /// <summary>
        /// Groups skip the factory: the caller's own objects are stored and the same sequence is
        /// returned.
        /// </summary>
        public IEnumerable<MasterBridgeEventMarkerGroup> AddEventMarkerGroup(IEnumerable<MasterBridgeEventMarkerGroup> newGroups)
        {
            AddEventMarkerGroupsToTrial(newGroups);
            return newGroups;
        }




        /// <summary>
        /// The single-item adders are called only by the ordered load, so each item raises its own
        /// Add event in tree-structure order.
        /// </summary>
        private void AddEventMarkerToTrial(MasterBridgeEventMarker eventMarker)
        {
            _events.Add(eventMarker);
            EventMarkersChanged?.Invoke(this, new EventMarkersChangedEventArgs(ActionType.Add, eventMarker));
        }
        private void AddEventMarkersToTrial(IEnumerable<MasterBridgeEventMarker> eventMarkers)
        {
            // Empty input returns without raising anything, so consumers never get an Add event
            // with no markers.
            if (eventMarkers.Count() == 0)
            {
                return;
            }

            _events.AddRange(eventMarkers);
            EventMarkersChanged?.Invoke(this, new EventMarkersChangedEventArgs(ActionType.Add, eventMarkers));
        }


        private void AddEventMarkerPairToTrial(MasterBridgeEventMarkerPair eventMarkerPair)
        {
            _eventMarkerPairs.Add(eventMarkerPair);
            EventMarkerPairsChanged?.Invoke(this, new EventMarkerPairsChangedEventArgs(ActionType.Add, eventMarkerPair));
        }
        private void AddEventMarkerPairsToTrial(IEnumerable<MasterBridgeEventMarkerPair> eventMarkerPairs)
        {
            // Same empty-input rule as for markers.
            if (eventMarkerPairs.Count() == 0)
            {
                return;
            }

            _eventMarkerPairs.AddRange(eventMarkerPairs);
            EventMarkerPairsChanged?.Invoke(this, new EventMarkerPairsChangedEventArgs(ActionType.Add, eventMarkerPairs));
        }


        private void AddEventMarkerGroupToTrial(MasterBridgeEventMarkerGroup eventMarkerGroup)
        {
            _eventMarkerGroups.Add(eventMarkerGroup);
            EventMarkerGroupsChanged?.Invoke(this, new EventMarkerGroupsChangedEventArgs(ActionType.Add, eventMarkerGroup));
        }
        private void AddEventMarkerGroupsToTrial(IEnumerable<MasterBridgeEventMarkerGroup> eventMarkerGroups)
        {
            if (eventMarkerGroups.Count() == 0)
            {
                return;
            }

            _eventMarkerGroups.AddRange(eventMarkerGroups);
            EventMarkerGroupsChanged?.Invoke(this, new EventMarkerGroupsChangedEventArgs(ActionType.Add, eventMarkerGroups));
        }


        /// <summary>
        /// Returns false without adding anything unless the tree structure names every marker, pair
        /// and group id exactly as often as it occurs among them, and no other id.
        /// </summary>
        private bool AddToTrialByOrderIfValid(
            IEnumerable<MasterBridgeEventMarker> markers,
            IEnumerable<MasterBridgeEventMarkerPair> pairs,
            IEnumerable<MasterBridgeEventMarkerGroup> groups,
            IEnumerable<Guid> treeStructure)
        {
            // ToDictionary throws ArgumentException when two markers share an EventId, and
            // likewise for pairs and groups, so such a file ends in an exception rather than
            // false.
            var eventMarkerDictionary = markers.ToDictionary(x => x.EventId);
            var eventMarkerPairDictionary = pairs.ToDictionary(x => x.EventMarkerPairGuid);
            var eventMarkerGroupDictionary = groups.ToDictionary(x => x.GroupGuid);

            var allIdKeys = eventMarkerDictionary.Keys.Concat(eventMarkerPairDictionary.Keys)
                                                      .Concat(eventMarkerGroupDictionary.Keys);

            // Number of unique Guids should match.
            static Dictionary<Guid, int> CountOccurrences(IEnumerable<Guid> xs)
            {
                // Maps each id to how often it appears, e.g. [A, B, A] gives {A: 2, B: 1}.
                return xs.GroupBy(id => id).ToDictionary(x => x.Key, x => x.Count());
            }
            
            var guidDictionary = CountOccurrences(allIdKeys);
            var treeStructureDictionary = CountOccurrences(treeStructure);

            // The "Except" function looks like it takes any distinct values from the left operand...
            // which from my interpretation is:
            // Take the number of instances from the difference.
            var missingInTreeStructure = guidDictionary.Except(treeStructureDictionary);
            var notNecessaryInTreeStructure = treeStructureDictionary.Except(guidDictionary);

            // Example: markers {A}, pairs {B}, tree [B, A, A] gives {A: 1, B: 1} against {B: 1, A:
            // 2}; KeyValuePair equality compares id and count, so (A, 1) is missing and (A, 2) is
            // extra, and the result is false, while tree [B, A] passes.
            if (guidDictionary.Count != treeStructureDictionary.Count || 
                missingInTreeStructure.Any() || 
                notNecessaryInTreeStructure.Any())
            {
                return false;
            }

            // Look up the appropriate event marker/pair/group and add to trial. 
            foreach (var id in treeStructure)
            {
                // Markers are tried before pairs and pairs before groups; for tree [B, A] the pair
                // B is added first, then marker A, each with its own Add event.
                if (eventMarkerDictionary.TryGetValue(id, out var marker))
                {
                    AddEventMarkerToTrial(marker);
                }
                else if (eventMarkerPairDictionary.TryGetValue(id, out var pair))
                {
                    AddEventMarkerPairToTrial(pair);
                }
                else if (eventMarkerGroupDictionary.TryGetValue(id, out var group))
                {
                    AddEventMarkerGroupToTrial(group);
                }
            }

            return true;
        }
    }
}
