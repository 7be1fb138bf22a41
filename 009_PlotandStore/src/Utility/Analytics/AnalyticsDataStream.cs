/*
 * Wraps a trial's data stream and a region filter so that one channel's samples can be split into
 * the event regions the filter keeps, with the actual splitting done by DataPartitioner. The
 * constructor also works out the largest sample count that any single kept region can hold across
 * all the given channels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldaDex.FileManagement.Shpf;
using EldaDex.Models;
using Plot_and_Store.ViewModel.Analytics;
using Plot_and_Store.ViewModel.Analytics.MetricSettings;

namespace Plot_and_Store.Utility.Analytics;

public class AnalyticsDataStream : IAnalyticsDataStream
{
    private readonly YtDataStream _ytDataStream;
    private readonly IMetricSettings _regionFilter;
    
    public int MaxSamplesInAnyRep { get; }

    public AnalyticsDataStream(MasterBridgeTrial trial, IMetricSettings regionFilter, IEnumerable<AnalyticsChannelProperties> channelProperties)
    {
        _ytDataStream = new YtDataStream(trial);
        _regionFilter = regionFilter;

        // For each channel, this takes the longest filtered region (end minus start) times the
        // sample rate, then the maximum over channels, rounded up; for example, a 2.5 s region at
        // 100 Hz gives 250, and a channel with no selection counts as 0. An empty channel list or
        // region list makes Max throw.
        MaxSamplesInAnyRep = (int)Math.Ceiling(channelProperties.Select(c =>
            {
                return _regionFilter.FilterMetrics(c.EventRegionSelector.GetEventRegions()).Select(pair => pair.Item2 - pair.Item1).Max() * (c.SelectedChannel?.SampleRate ?? 0);
            }).Max());
    }

    // Returns the data for the channel represented by channelProperties, partitioned 
    // according to the event regions selected by the region filter.
    public List<List<double>> GetPartitionedData(AnalyticsChannelProperties channel)
    {
        ArgumentNullException.ThrowIfNull(channel.SelectedChannel, nameof(channel));
        
        MasterBridgeChannel mbc = channel.SelectedChannel;
        IEnumerable<(double startTime, double endTime)> partitionStartEndTime = _regionFilter.FilterMetrics(channel.EventRegionSelector.GetEventRegions());
        
        // Only one GUID is passed, so the returned dictionary has a single entry; indexing it
        // gives one sample list per kept region, in filter order.
        return DataPartitioner.Partition(_ytDataStream, partitionStartEndTime, [mbc.Guid])[mbc.Guid];
    }
}
