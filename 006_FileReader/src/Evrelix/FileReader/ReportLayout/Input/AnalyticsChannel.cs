/*
 * Pairs an optional linked channel id with a region selector and gives the pair value equality, so
 * two instances built from equal values compare equal and hash alike. Version is left out of both.
 */
using System;

namespace Evrelix.FileReader.ReportLayout.Input;

public class AnalyticsChannel
{
    public int Version { get; } = 1;

    public AnalyticsChannel(Guid? linkedChannel, GroupSelector regionSelector)
    {
        LinkedChannel = linkedChannel;
        RegionSelector = regionSelector;
    }

    public Guid? LinkedChannel { get; }

    public GroupSelector RegionSelector { get; }

    #region Equality Comparisons

    public override bool Equals(object obj)
    {
        // A null RegionSelector equals only another null one; otherwise GroupSelector.Equals
        // decides.
        return obj is AnalyticsChannel o
            && LinkedChannel == o.LinkedChannel
            && (RegionSelector?.Equals(o.RegionSelector) ?? o.RegionSelector == null);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(LinkedChannel, RegionSelector);
    }

    #endregion
}
