/*
 * Groups either loose event markers or start/stop marker pairs and turns them into time ranges
 * sorted by start for analysis. IsValid accepts only a group with one kind of child and enough
 * entries to form a range, and GetMarkerTimes throws for any other group. Validity is worked out
 * on each read, so code that changes the public lists must call UpdateValidity to make bound views
 * read IsValid again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldaDex.Models;
using IxdaVik.BaseClasses;

namespace Plot_and_Store.Model.Analytics;

public class MarkerGroupModel : PropertyChangedBase
{
    public MarkerGroupModel(MasterBridgeEventMarkerGroup group, List<MasterBridgeEventMarker> markers,
        List<MarkerPairModel> pairs)
    {
        Group = group;
        Markers = markers;
        Pairs = pairs;
    }

    public MasterBridgeEventMarkerGroup Group { get; }
    public List<MasterBridgeEventMarker> Markers { get; }
    public List<MarkerPairModel> Pairs { get; }

    public bool IsValid
    {
        get
        {
            if (HasMultipleChildTypes)
                return false;

            if (IsEmpty)
                return false;

            // If this group has only one child + no pairs we can't use it for computing marker times
            if (Pairs.Count == 0 && Markers.Count < 2)
                return false;

            return true;
        }
    }

    public void UpdateValidity()
    {
        RaisePropertyChanged(nameof(IsValid));
    }

    private bool IsEmpty => Markers.Count == 0 && Pairs.Count == 0;

    private bool HasMultipleChildTypes => Markers.Count > 0 && Pairs.Count > 0;

    /// <summary>
    /// Converts a group of EventMarkers into time ranges to send to the analysis engine
    /// </summary>
    public IReadOnlyList<(double StartTime, double StopTime)> GetMarkerTimes()
    {
        // Every group that fails IsValid throws here, whether it is empty, holds a single marker
        // or holds both kinds.
        if (!IsValid)
            throw new InvalidOperationException("Cannot get marker times for a group with both markers and pairs");

        if (Markers.Any())
            return GetMarkerTimes(Markers);

        if (Pairs.Any())
            return GetMarkerTimes(Pairs);
        
        throw new InvalidOperationException("Cannot get marker times for an empty group");
    }

    private static IReadOnlyList<(double StartTime, double StopTime)> GetMarkerTimes(
        IEnumerable<MasterBridgeEventMarker> markers)
    {
        // Adjacent sorted timestamps form ranges: markers at 5, 1 and 3 give (1, 3) and (3, 5), so
        // n markers yield n-1 ranges that share endpoints.
        var times = markers.Select(m => m.TimeStamp).OrderBy(t => t).ToArray();
        var pairs = new List<(double, double)>();

        for (var i = 0; i < times.Length - 1; ++i)
        {
            pairs.Add((times[i], times[i + 1]));
        }

        return pairs;
    }

    private static IReadOnlyList<(double StartTime, double StopTime)> GetMarkerTimes(
        IEnumerable<MarkerPairModel> pairs)
    {
        return pairs
            .Select(p =>
            {
                // A reversed pair is put in order, so a pair stamped 8 then 2 gives (2, 8); the
                // ranges are then sorted by start.
                var start = Math.Min(p.Start.TimeStamp, p.Stop.TimeStamp);
                var stop = Math.Max(p.Start.TimeStamp, p.Stop.TimeStamp);
                return (start, stop);
            })
            .OrderBy(p => p.start)
            .ToList();
    }
}
