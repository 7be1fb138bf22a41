/*
 * Computes and memoizes analytics metrics for report channels. There are per-cycle metrics,
 * per-point profiles across resampled cycles, and single values reduced from a per-cycle channel.
 * Each public entry point asks a lazily filled cache, and each cache calls one of the private
 * factory methods on a miss. Some factories call other caches. Time-to-peak reads the cached
 * peak-index result, and point metrics read the cached uniform-length cycles, so results are
 * shared across calls until Reset clears all four caches. The cached contents can be exported as
 * dictionaries keyed by channel Id and calculation type, for serialization or a CSV grid.
 */
using SolmeLix.Utils;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Utility.Analytics;
using static Signals.Features.CyclicDomain;
using static Signals.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using CalculationType = Plot_and_Store.Model.Analytics.CalculationType;
namespace Plot_and_Store.Service.Analytics;
public class MetricCalculator : IMetricCalculator
{
    #region implementation
    
    private static readonly MetricCalculatorService _service = new();
    private static readonly DiscoverToSignalsCalculationTypeEnumConverter _converter = new();

    /// <summary>
    /// Keyed by the report channel itself and the calculation type. Every key selector except the
    /// single-cycle one returns the channel unchanged.
    /// </summary>
    private readonly Cache<ReportInputChannelModel, ReportInputChannelModel, UniformLengthCycles> _uniformLengthCycleCache;
    private readonly Cache<ReportInputChannelModel, ReportInputChannelModel, CalculatedChannel> _cycleMetricCache;
    private readonly Cache<Guid, CalculatedChannel, CalculatedValue> _singleCycleMetricCache;
    private readonly Cache<ReportInputChannelModel, ReportInputChannelModel, CalculatedChannel> _cyclePointMetricCache;
    public MetricCalculator(IAnalyticsDataStream stream)
    {
        // The stream is captured by the factory lambdas, so every cache miss reads from the stream
        // given at construction.
        _uniformLengthCycleCache = new(
            chan => chan,
            async (chan, type) => await GetUniformLengthCycleAsync(stream, chan, type));
        _cycleMetricCache = new(
            chan => chan,
            async (chan, type) => await GetCycleMetricAsync(stream, chan, type));
        // Keyed by the calculated channel's Id rather than the instance, so any channel object
        // with the same Id shares cached single values.
        _singleCycleMetricCache = new(
            chan => chan.Id,
            GetSingleCycleMetricAsync);
        _cyclePointMetricCache = new(
            chan => chan,
            GetCyclePointMetricAsync);
    }

    private record UniformLengthCycles(List<List<double>> Cycles)
    {
        public Guid Id { get; init; } = Guid.NewGuid();
    }

    /// <summary>
    /// Splits the linked channel's data into cycles and resamples each one linearly to the stream's
    /// longest repetition length, so cycles can be compared point by point.
    /// </summary>
    private static async Task<UniformLengthCycles> GetUniformLengthCycleAsync(IAnalyticsDataStream stream, ReportInputChannelModel channel, CalculationType type)
    {
        List<List<double>> data = stream.GetPartitionedData(channel.LinkedChannel!);
        return new(await _service.GetUniformLengthCyclesAsync(data, stream.MaxSamplesInAnyRep, ResampleType.Linear));
    }

    /// <summary>
    /// Returns one value per cycle. The unit depends on the metric: seconds for time to peak,
    /// percent for threshold, otherwise whatever the service reports.
    /// </summary>
    private async Task<CalculatedChannel> GetCycleMetricAsync(IAnalyticsDataStream stream, ReportInputChannelModel chan, CalculationType type)
    {
        List<List<double>> data = stream.GetPartitionedData(chan.LinkedChannel!);
        EldaDex.Models.MasterBridgeChannel? mbChannel = chan.LinkedChannel!.SelectedChannel;

        if (type == CalculationType.TimeToPeak)
        {
            // Goes back through the cache for PeakValueIndex, so the peak indices are computed
            // once and reused. Each index is divided by the sample rate, so index 250 at 1000 Hz
            // becomes 0.25 s.
            List<double> indices = [.. (await _cycleMetricCache.GetAsync(chan, CalculationType.PeakValueIndex)).Values.Select(i=>(double)i / mbChannel.SampleRate)];
            return new CalculatedChannel(indices,Units.Second);
        }
        else if(type == CalculationType.Threshold)
        {
            List<double> normalizedTimes = new();
            foreach (List<double> cycle in data)
            {
                // The check sits inside the loop, so a channel with no cycles returns an empty
                // list instead of throwing.
                if (!chan.LinkedChannel.Threshold.HasValue)
                {
                    throw new InvalidOperationException("Threshold must be set to calculate co-activation metric");
                }
                // Turns the cycle into an on/off signal against the channel's threshold.
                List<double> onOff = await _service.CalculateStaticTransform(new SolmeLix.Transforms.TransformOnOffThreshold((double)chan.LinkedChannel.Threshold.Value, 0.0), chan.LinkedChannel.SelectedChannel.SampleRate, cycle);
                // Integer arithmetic truncates the percentage of samples that are on. For example,
                // 37 of 120 samples gives 3700 / 120 = 30.
                int time = onOff.Count(t => t == 1.0) * 100 / onOff.Count;
                normalizedTimes.Add(time);
            }
            return new CalculatedChannel(normalizedTimes,Units.Percent);
        }
        (List<double> Values, Units unitsOut) = await _service.CalculateCycleMetric(data, _converter.ToOther(type), chan.LinkedChannel.SelectedChannel.Units, mbChannel.SampleRate);
        return new CalculatedChannel(Values, unitsOut);
    }

    /// <summary>
    /// Reduces a per-cycle channel to one value, passing a sample rate of 0. The number of input
    /// values is recorded alongside the result.
    /// </summary>
    private static async Task<CalculatedValue> GetSingleCycleMetricAsync(CalculatedChannel chan, CalculationType type)
    {
        (double singleValue, Units unitsOut) = await _service.CalculateCycleMetric(chan.Values,_converter.ToOther(type),chan.Unit,0);
        return new CalculatedValue(singleValue, unitsOut, chan.Values.Count);
    }

    /// <summary>
    /// Produces one value per resampled sample position across all cycles.
    /// </summary>
    private async Task<CalculatedChannel> GetCyclePointMetricAsync(ReportInputChannelModel chan, CalculationType type)
    {
        // The uniform cycles are cached under the same channel and type pair used here.
        UniformLengthCycles uniformCycles = await _uniformLengthCycleCache.GetAsync(chan, type);

        (List<double> pointMetrics, Units unitsOut) = await _service.CalculateCyclePointMetric(uniformCycles.Cycles, _converter.ToOther(type), chan.LinkedChannel!.SelectedChannel.Units);
        // For Threshold, the first result is replaced: the cycles are averaged point by point, and
        // that average profile is passed through the on/off threshold transform.
        if(type == CalculationType.Threshold)
        {
            if (!chan.LinkedChannel.Threshold.HasValue)
            {
                throw new InvalidOperationException("Threshold must be set to calculate co-activation metric");
            }
            (pointMetrics, unitsOut) = await _service.CalculateCyclePointMetric(uniformCycles.Cycles, Signals.Features.CyclicDomain.CalculationType.Average, chan.LinkedChannel.SelectedChannel.Units);
            pointMetrics = await _service.CalculateStaticTransform(new SolmeLix.Transforms.TransformOnOffThreshold((double)chan.LinkedChannel.Threshold.Value, 0.0), chan.LinkedChannel.SelectedChannel.SampleRate, pointMetrics);
        }
        return new CalculatedChannel(pointMetrics,unitsOut);
    }

    /// <summary>
    /// Clears every cache, so the next request recomputes from the stream. Call this whenever
    /// channel data or settings change.
    /// </summary>
    public void Reset()
    {
        _uniformLengthCycleCache.Reset();
        _cycleMetricCache.Reset();
        _singleCycleMetricCache.Reset();
        _cyclePointMetricCache.Reset();
    }

    /// <summary>
    /// The null checks run before the cache lookup, so the factories' null-forgiving accesses to
    /// LinkedChannel and SelectedChannel are covered for calls made through here.
    /// </summary>
    public async Task<CalculatedChannel> CalculateCycleChannelMetricAsync(ReportInputChannelModel channel, CalculationType type)
    {
        ArgumentNullException.ThrowIfNull(channel.LinkedChannel, nameof(channel));
        ArgumentNullException.ThrowIfNull(channel.LinkedChannel.SelectedChannel, nameof(channel));
        return await _cycleMetricCache.GetAsync(channel, type);
    }

    /// <summary>
    /// No validation is done here; the Id key decides whether a cached value is reused.
    /// </summary>
    public async Task<CalculatedValue> CalculateSingleCycleMetricAsync(CalculatedChannel channel, CalculationType type)
    {
        return await _singleCycleMetricCache.GetAsync(channel, type);
    }

    public async Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(ReportInputChannelModel channel, CalculationType type)
    {
        ArgumentNullException.ThrowIfNull(channel.LinkedChannel, nameof(channel));
        ArgumentNullException.ThrowIfNull(channel.LinkedChannel.SelectedChannel, nameof(channel));
        return await _cyclePointMetricCache.GetAsync(channel, type);
    }

    /// <summary>
    /// Flattens cache keys to (channel Id, type) pairs. ToDictionary throws if two cached channels
    /// share an Id for the same type.
    /// </summary>
    public CalculatedData ToSerializiableMetrics()
    {
        return new CalculatedData(
            _cycleMetricCache.Data.ToDictionary(pair=>(pair.Key.Item1.Id,pair.Key.Item2),pair=>pair.Value),
            _cyclePointMetricCache.Data.ToDictionary(pair => (pair.Key.Item1.Id, pair.Key.Item2), pair => pair.Value));
    }

    /// <summary>
    /// The single-cycle values already use Guid keys, so only the two channel-keyed caches need
    /// re-keying.
    /// </summary>
    public FileUtility.File_Writers.Csv.Csv_Grid.ICsvGrid<string> GetCsvGrid(ICollection<ReportInputChannelModel> channels)
    {
        return ReportCsvUtility.GetCsvGrid(channels,
            _cycleMetricCache.CalculatedValues.ToDictionary(pair=>(pair.Key.Item1.Id,pair.Key.Item2),pair=>pair.Value),
            _singleCycleMetricCache.CalculatedValues,
            _cyclePointMetricCache.CalculatedValues.ToDictionary(pair => (pair.Key.Item1.Id, pair.Key.Item2), pair => pair.Value));
    }

    /// <summary>
    /// Value key for a channel: two keys are equal when they refer to the same selected channel
    /// Guid and hold equal event regions in the same order.
    /// </summary>
    private class ChannelKey : IEquatable<ChannelKey>
    {
        private readonly Guid _channelId;
        private readonly IReadOnlyList<(double, double)> _markerRegions;

        public ChannelKey(ReportInputChannelModel channel)
        {
            ArgumentNullException.ThrowIfNull(channel.LinkedChannel,nameof(channel));
            ArgumentNullException.ThrowIfNull(channel.LinkedChannel.SelectedChannel,nameof(channel));
            _channelId = channel.LinkedChannel.SelectedChannel.Guid;
            // Holds the list returned by GetEventRegions when the key is built, and compares it
            // element by element in order.
            _markerRegions = channel.LinkedChannel.EventRegionSelector.GetEventRegions();
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as ChannelKey);
        }

        /// <summary>
        /// A null argument, or a non-ChannelKey passed through Equals(object), compares unequal.
        /// </summary>
        public bool Equals(ChannelKey? other)
        {
            return other is not null &&
                   _channelId.Equals(other._channelId) &&
                   _markerRegions.SequenceEqual(other._markerRegions);
        }

        /// <summary>
        /// Combines the Guid with each region in sequence order, matching the order-sensitive
        /// SequenceEqual in Equals. Equal keys therefore always hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hash = new();
            hash.Add(_channelId);
            foreach ((double,double) region in _markerRegions)
            {
                hash.Add(region);
            }
            return hash.ToHashCode();
        }

        /// <summary>
        /// Goes through the default comparer so that two null operands compare equal and a single
        /// null compares unequal, without dereferencing.
        /// </summary>
        public static bool operator ==(ChannelKey? left, ChannelKey? right)
        {
            return EqualityComparer<ChannelKey>.Default.Equals(left, right);
        }

        public static bool operator !=(ChannelKey? left, ChannelKey? right)
        {
            return !(left == right);
        }
    }
    #endregion
}
