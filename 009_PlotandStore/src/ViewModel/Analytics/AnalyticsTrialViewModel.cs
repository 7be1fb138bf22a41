/*
 * Shows a trial's event markers two ways for binding. The first is marker groups, with each group
 * resolved into its markers and complete start/end pairs. The second is markers bucketed by shared
 * label. Both views are rebuilt by reconciling the existing observable collections against freshly
 * built items by key: items whose key remains are kept and updated in place, missing ones are
 * removed and new ones appended. A rebuild follows any property change on the trial storage, a
 * label change on any marker, or any change to a group's member IDs. Close detaches all of these
 * handlers.
 */
using EldaDex.FileManagement.WritingContexts;
using EldaDex.Models;
using IxdaVik.BaseClasses;
using FileReader.Other.Tags;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.ViewModel.Analytics.EventMarkers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plot_and_Store.ViewModel.Analytics
{
    public class AnalyticsTrialViewModel : PropertyChangedBase
    {
        //MARK: private vars

        private StaticReviewTrialStorage _staticReviewTrial;
        private string _trialName;
        private string _subject;
        /// <summary>
        /// The marker and group objects currently subscribed to, kept so that handlers come off the
        /// same objects before these lists are replaced and in Close.
        /// </summary>
        private List<MasterBridgeEventMarker> _allEventMarkers = new List<MasterBridgeEventMarker>();
        private List<MasterBridgeEventMarkerGroup> _allMarkerGroups = new List<MasterBridgeEventMarkerGroup>();

        //MARK: init

        public AnalyticsTrialViewModel(StaticReviewTrialStorage trial)
        {
            _staticReviewTrial = trial;
            _staticReviewTrial.PropertyChanged += StaticReviewTrialPropertyChanged;

            _trialName = _staticReviewTrial.Trial.TrialName;

            // Subject is the name of the first Subject-type tag, or an empty string when the trial
            // has no such tag.
            _subject = _staticReviewTrial.Trial.TagInfo.Tags.FirstOrDefault(tag => tag.Type == TagType.Subject)?.Name ?? "";


            _staticReviewTrial = trial;
            // The collections must exist before UpdateTrial, because the refresh steps reconcile
            // against them and append to them.
            MarkerGroups = new System.Collections.ObjectModel.ObservableCollection<MarkerGroupModel>();
            SharedNameMarkers = new(); 
            // Sensors is filled once from the trial's components here, and UpdateTrial does not
            // refresh it.
            Sensors = new(Trial.Components);
            UpdateTrial();
        }

        //MARK: public properties

        public MasterBridgeTrial Trial => _staticReviewTrial.Trial;


        public System.Collections.ObjectModel.ObservableCollection<MasterBridgeComponent> Sensors { get; }
        public System.Collections.ObjectModel.ObservableCollection<MarkerGroupModel> MarkerGroups { get; }

        public string TrialName { 
            get => _trialName; 
            set {
                _trialName = value;
            }
        }

        public string Subject { 
            get => _subject; 
            set {
                _subject = value;
            } 
        }

        public System.Collections.ObjectModel.ObservableCollection<SharedNameEventMarkersViewModel> SharedNameMarkers { get; }

        //MARK: public methods

        public void Close()
        {
            _staticReviewTrial.RefreshTrialInfo();

            // Detaching here stops the storage, markers and groups from keeping this view model
            // reachable through their events and from triggering refreshes after it is closed.
            _staticReviewTrial.PropertyChanged -= StaticReviewTrialPropertyChanged;
            foreach (var marker in _allEventMarkers)
            {
                marker.PropertyChanged -= MarkerPropertyChanged;
            }
            
            foreach(var group in _allMarkerGroups)
            {
                group.MarkersIdCollection.CollectionChanged -= GroupMarkersChanged;
            }
        }

        public void UpdateReportConfiguration(Evrelix.FileReader.ReportLayout.Input.ReportInput input)
        {
            _staticReviewTrial.GenericFileCollection.UpdateReportInput(input);
        }

        //MARK: static review trial

        private void StaticReviewTrialPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on the storage, whatever its name, rebuilds both groups and
            // markers.
            UpdateTrial();
        }

        private void UpdateTrial()
        {
            RefreshGroups();
            RefreshMarkers();
        }

        //MARK: groups

        private void RefreshGroups()
        {
            // Handlers come off the old group objects before the list is replaced and go back on
            // the new ones at the end, so no group holds a stale or doubled subscription.
            foreach (var group in _allMarkerGroups)
            {
                group.MarkersIdCollection.CollectionChanged -= GroupMarkersChanged;
            }
  
            _allMarkerGroups = Trial.EventMarkerFile.EventMarkerGroups.ToList();
            // Groups are matched by GroupGuid. Building the dictionary enumerates GetGroups, so an
            // unresolvable member or two groups sharing a GUID throws here.
            var updated = UpdateSameType<MarkerGroupModel, Guid>(MarkerGroups, GetGroups(Trial), group => group.Group.GroupGuid);

            foreach (var added in updated.added)
            {
                MarkerGroups.Add(added);
            }

            foreach ((var old, var updatedGroup) in updated.updated)
            {
                // A kept group model keeps its identity for bindings; only its marker and pair
                // lists are reconciled, by EventId and by pair GUID.
                UpdateAndAdd(old.Markers, updatedGroup.Markers, marker => marker.EventId);
                UpdateAndAdd(old.Pairs, updatedGroup.Pairs, pair => pair.Pair.EventMarkerPairGuid);
            }

            foreach (var group in _allMarkerGroups)
            {
                group.MarkersIdCollection.CollectionChanged += GroupMarkersChanged;
            }

            // Validity is recomputed for every group, because a kept group's members may have
            // changed in place.
            RefreshGroupValidity();
            RaisePropertyChanged(nameof(MarkerGroups));
        }

        private void RefreshGroupValidity()
        {
            foreach (var group in MarkerGroups)
            {
                group.UpdateValidity();
            }
        }

        //MARK: markers

        private void RefreshMarkers()
        {
            foreach (var marker in _allEventMarkers)
            {
                marker.PropertyChanged -= MarkerPropertyChanged;
            }

            _allEventMarkers = Trial.EventMarkerFile.EventMarkers.ToList();
            // Markers are bucketed by Label, and each bucket is matched to a view model by its
            // Name. For example, labels Heel, Heel, Toe give a Heel bucket of two and a Toe bucket
            // of one.
            var groups = _allEventMarkers.GroupBy(m => m.Label).ToDictionary(g => g.Key);

            var updated = GetUpdate<SharedNameEventMarkersViewModel, IGrouping<string, MasterBridgeEventMarker>, string>(SharedNameMarkers, groups, group => group.Name);

            foreach (var added in updated.added)
            {
                SharedNameMarkers.Add(new SharedNameEventMarkersViewModel(added.Key, added));
            }

            foreach ((var old, var update) in updated.updated)
            {
                // Within a kept label, markers whose EventId has left the bucket are removed and
                // newly labelled ones are appended.
                UpdateAndAdd(old.EventMarkers, update, marker => marker.EventId);
            }

            foreach (var marker in _allEventMarkers)
            {
                marker.PropertyChanged += MarkerPropertyChanged;
            }

            RaisePropertyChanged(nameof(SharedNameMarkers));
        }

        private void MarkerPropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only label changes matter, since the label decides a marker's bucket; the rebuild
            // also re-subscribes every marker.
            if(e.PropertyName == nameof(MasterBridgeEventMarker.Label))
            {
                RefreshMarkers();
            }
        }

        //MARK: helpers

        private void GroupMarkersChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or replace among a group's member IDs rebuilds all groups.
            RefreshGroups();
        }

        private static IEnumerable<MarkerGroupModel> GetGroups(MasterBridgeTrial trial)
        {
            var pairs = GetCompletePairs(trial);

            foreach(var group in trial.EventMarkerFile.EventMarkerGroups)
            {
                var markers = new List<MasterBridgeEventMarker>();
                var pairModels = new List<MarkerPairModel>();

                // Each member ID is tried first as a marker, then as a complete pair. An ID
                // matching neither throws, and this includes a pair lacking a start or end, since
                // GetCompletePairs leaves those out.
                foreach (var memberId in group.MarkerIds)
                {
                    var marker = GetMarker(memberId, trial);
                    if(marker != null)
                    {
                        markers.Add(marker);
                        continue;
                    }

                    var pair = GetPair(memberId, pairs);
                    if(pair != null)
                    {
                        pairModels.Add(pair);
                        continue;
                    }

                    throw new InvalidOperationException($"Could not get node for group node '{memberId}'");
                }

                // The items are yielded lazily, so these lookups and exceptions happen when the
                // caller enumerates.
                yield return new MarkerGroupModel(group, markers, pairModels);
            }
        }

        private static IReadOnlyList<MarkerPairModel> GetCompletePairs(MasterBridgeTrial trial)
        {
            var pairs = new List<MarkerPairModel>();
            foreach (var pair in trial.EventMarkerFile.EventMarkerPairs)
            {
                // Pairs missing either end are skipped, but a pair naming a marker absent from the
                // file throws.
                if (pair.StartMarkerGuid == null) continue;
                if (pair.EndMarkerGuid == null) continue;


                var start = GetMarker(pair.StartMarkerGuid.Value, trial);
                var end = GetMarker(pair.EndMarkerGuid.Value, trial);

                if (start == null || end == null)
                {
                    throw new InvalidOperationException($"Could not find markers for pair '{pair.EventMarkerPairGuid}'");
                }

                pairs.Add(new MarkerPairModel(
                    pair,
                    start,
                    end));
            }

            return pairs;
        }

        private static MarkerPairModel? GetPair(Guid pairGuid, IEnumerable<MarkerPairModel> pairs)
        {
            // Returns null when nothing matches, and throws if more than one pair shares the GUID.
            return pairs.SingleOrDefault(p => p.Pair.EventMarkerPairGuid == pairGuid);
        }

        private static MasterBridgeEventMarker? GetMarker(Guid markerGuid, MasterBridgeTrial trial)
        {
            // Returns null when nothing matches, and throws if two markers share the EventId.
            return trial.EventMarkerFile.EventMarkers.SingleOrDefault(m => m.EventId == markerGuid);
        }

        /// <summary>
        /// Reconciles oldList in place, appending the new items, and returns the kept (old, new)
        /// pairs.
        /// </summary>
        private static IEnumerable<(TItem, TItem)> UpdateAndAdd<TItem, TKey>(IList<TItem> oldList, IEnumerable<TItem> newList, Func<TItem, TKey> getKey) where TKey : notnull
        {
            var updated = UpdateSameType(oldList, newList, getKey);
            foreach (var added in updated.added)
            {
                oldList.Add(added);
            }
            return updated.updated;
        }

        private static (IEnumerable<(TItem, TItem)> updated, IEnumerable<TItem> added) UpdateSameType<TItem, TKey>(IList<TItem> oldList, IEnumerable<TItem> newList, Func<TItem, TKey> getKey) where TKey : notnull
        {
            // The new items are keyed with the same function as the old ones, and duplicate keys
            // in newList make ToDictionary throw.
            return GetUpdate(oldList, newList.ToDictionary(getKey), getKey);
        }

        private static (IEnumerable<(TOldItem, TNewITem)> updated, IEnumerable<TNewITem> added) GetUpdate<TOldItem, TNewITem, TKey>(IList<TOldItem> oldList, IReadOnlyDictionary<TKey, TNewITem> newList, Func<TOldItem, TKey> getKey)
            where TKey : notnull
        {
            var updated = new List<(TOldItem old, TNewITem updated)>();
            var keys = new HashSet<TKey>();

            // The loop walks backward so that RemoveAt does not shift items not yet visited. For
            // example, old keys A,B,C and new keys B,C,D remove A, pair C and then B with their
            // new items, and report D as added.
            for (int i = oldList.Count - 1; i >= 0; i--)
            {
                var key = getKey(oldList[i]);
                keys.Add(key);
                if (newList.TryGetValue(key, out var updatedItem))
                {
                    updated.Add((oldList[i], updatedItem));
                }
                else
                {
                    oldList.RemoveAt(i);
                }
            }

            // The added sequence is lazy and reads keys only when enumerated, which is after the
            // loop has filled that set.
            return (updated, newList.Where(pair => !keys.Contains(pair.Key)).Select(pair => pair.Value));
            
        }

    }
}
