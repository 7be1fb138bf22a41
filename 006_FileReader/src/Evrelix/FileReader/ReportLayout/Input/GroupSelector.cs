/*
 * Picks out a group by an optional id plus ordered (start, end) regions, and compares selectors by
 * value: same id, and the same regions in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrelix.FileReader.ReportLayout.Input;

public class GroupSelector
{
    public int Version { get; } = 1;

    public GroupSelector(Guid? groupGuid, IReadOnlyList<(double start, double end)> regions)
    {
        GroupGuid = groupGuid;
        Regions = regions;
    }

    public IReadOnlyList<(double start, double end)> Regions { get; }

    public Guid? GroupGuid { get; }

    #region Equality Comparisons

    public override bool Equals(object obj)
    {
        return obj is GroupSelector o
            && GroupGuid == o.GroupGuid
            && (Regions == null
                ? o.Regions == null
                : o.Regions != null && Regions.SequenceEqual(o.Regions));
    }

    public override int GetHashCode()
    {
        HashCode hash = new HashCode();
        hash.Add(GroupGuid);
        // Null and empty region lists both add nothing, so they hash alike; unequal objects are
        // allowed to share a hash.
        if (Regions != null)
        {
            foreach (var region in Regions)
            {
                hash.Add(region);
            }
        }

        return hash.ToHashCode();
    }

    #endregion
}
