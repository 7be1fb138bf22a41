/*
 * Immutable pair of an optional threshold, null when none is set, and a region selector.
 */
namespace Evrelix.FileReader.ReportLayout.Input;

public class GlobalInput
{
    public int Version { get; } = 1;

    public GlobalInput(double? threshold, GroupSelector regionSelector)
    {
        Threshold = threshold;
        RegionSelector = regionSelector;
    }

    public double? Threshold { get; }

    public GroupSelector RegionSelector { get; }
}
