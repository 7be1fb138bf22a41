/*
 * Version 1 JSON shape for a repetition range filter, whose start and end reps become a
 * RepsFilter.
 */
using Evrelix.FileReader.ReportLayout.Input;
using FileReader.Json;

namespace Evrelix.FileReader.ReportLayout.Models.MetricSourceVersions.SingleChannelVersions;

public class RepsFilterV1 : VersionedPolymorphicJsonModel<ITimeFilter>
{
    public RepsFilterV1() : base(1, 1) { }

    public int StartRep { get; set; }
    public int EndRep { get; set; }

    internal override ITimeFilter ConvertToLatestModelVersion()
    {
        return new RepsFilter(StartRep, EndRep);
    }
}
