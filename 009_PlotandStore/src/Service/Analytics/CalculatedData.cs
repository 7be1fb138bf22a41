using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SolmeLix.Utils;
using EldaDex.FileManagement.EnumConverters;
using IxdaVik.Enums;
using Evrelix.FileReader.ReportLayout.Metrics;
using FileUtility.File_Writers.Csv.Csv_Grid;
using FileReader.Shpf.Enums;

using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.Service.Analytics;

/// <summary>
/// Holds all the data related to calculations from reports
/// </summary>
/// <remarks>
/// The methods in this class (other than the class methods) can
/// seems excessive, but this allows us to define code in only the
/// interface that is often duplicated, and mostly because it could
/// prevent later, more complicated code from having an <see cref="IMetricCalculator"/>
/// as the parameter. If it only needs <see cref="IMetricCalculator"/>,
/// then we wouldn't have to do any changing to pass in <see cref="IMetricCalculator"/>
/// part of the implementing object - but we just pass in the object itself.
/// </remarks>
public class CalculatedData : IMetricCalculator
{
    /// <summary>
    /// Converters and the metric service are static and shared by every instance, so they must not
    /// carry per-instance state.
    /// </summary>
    private static readonly FileUtilityCalculationTypeEnumConverter _fileCalcTypeConverter = new();
    private static readonly MetricCalculatorService _service = new();
    private static readonly DiscoverToSignalsCalculationTypeEnumConverter _signalsCalcTypeConverter = new();
    private static readonly UnitConverter _unitConverter = new();
    
    /// <summary>
    /// Cached values are keyed by the channel's Id plus the calculation type, so two channels with
    /// the same Id share cached results.
    /// </summary>
    private readonly Cache<Guid, CalculatedChannel, CalculatedValue> _singleCycleMetricCache; // key: Guid channel id, CalculatedChannel channel
    private readonly IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> _cycleMetrics;
    private readonly IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> _cyclePointMetrics;

    /// <param name="cycleMetrics">The "withinCycle" per cycle calculations that were calculated from <see cref="FileReader.FileStructure.Cycle.GetData" />.
    /// The key is the <see cref="Guid" /> of the <see cref="ReportInputChannelModel.Id" /> and the calculationType.
    /// This is probably coming from a <see cref="Evrelix.FileReader.ReportLayout.Metrics.MetricCalculator" /> file object.</param>
    /// <param name="cyclePointMetrics">The per cycle point calculations that were calcualted from <see cref="FileReader.FileStructure.Cycle.GetCyclePointDataAndInterpolateData(int, int)" />.
    /// The key is the <see cref="Guid" /> of the <see cref="ReportInputChannelModel.Id" /> and the calculationType.
    /// This is probably coming from a <see cref="Evrelix.FileReader.ReportLayout.Metrics.MetricCalculator" /> file object.</param>
    public CalculatedData(IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> cycleMetrics, IReadOnlyDictionary<(Guid, CalculationType), CalculatedChannel> cyclePointMetrics)
    {
        // The dictionaries are stored by reference, not copied, so later changes by the caller
        // show through here.
        _cycleMetrics = cycleMetrics;
        _cyclePointMetrics = cyclePointMetrics;

        // The cache calls GetSingleCycleMetricAsync only on a miss, so each channel and type pair
        // is computed at most once per cache entry.
        _singleCycleMetricCache = new(chan => chan.Id, GetSingleCycleMetricAsync);
    }

    /// <inheritdoc />
    // simply grab the value from the previously calculated value
    public Task<CalculatedChannel> CalculateCycleChannelMetricAsync(ReportInputChannelModel channel, CalculationType type)
        => Task.FromResult(_cycleMetrics[(channel.Id, type)]);

    /// <inheritdoc />
    // simply grab the value from the previously calculated value
    public Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(ReportInputChannelModel channel, CalculationType type)
        => Task.FromResult(_cyclePointMetrics[(channel.Id, type)]);

    /// <inheritdoc />
    public async Task<CalculatedValue> CalculateSingleCycleMetricAsync(CalculatedChannel channel, CalculationType type)
        => await _singleCycleMetricCache.GetAsync(channel, type);

    /// <summary>
    /// This reduces a channel's per-cycle values to one value, and the result also records how many
    /// values went into it.
    /// </summary>
    private static async Task<CalculatedValue> GetSingleCycleMetricAsync(CalculatedChannel chan, CalculationType type)
    {
        // Percent MVC is passed as 0, so any calculation type that depends on it gets no real
        // reference value.
        var (val, units) = await _service.CalculateCycleMetric( // otherwise specified, pass percent mvc as 0 as that's not supported yet
            chan.Values,
            _signalsCalcTypeConverter.ToOther(type),
            chan.Unit,
            0);

        // The count is taken from the input values, so an empty channel gives a count of 0 with
        // whatever value the service returns.
        return new CalculatedValue(val, units, chan.Values.Count);
    }

    /// <summary>
    /// Cycle and cycle-point metrics go to separate lists so that ToDiscover can rebuild both
    /// dictionaries from them.
    /// </summary>
    public Evrelix.FileReader.ReportLayout.Metrics.MetricCalculator ToFileFormat()
        => new Evrelix.FileReader.ReportLayout.Metrics.MetricCalculator(
            _cycleMetrics.Select(ToFileFormat).ToList(),
            _cyclePointMetrics.Select(ToFileFormat).ToList());

    /// <summary>
    /// The key's calculation type and unit are converted to the file enums here, and ToDiscover
    /// reverses both conversions.
    /// </summary>
    public MetricCalculation ToFileFormat(KeyValuePair<(Guid ChanId, CalculationType CalcType), CalculatedChannel> calculation)
    => new MetricCalculation(
            calculation.Key.Item1,
            _fileCalcTypeConverter.ToEnum(calculation.Key.Item2),
            calculation.Value.Values,
            _unitConverter.ToEnum(calculation.Value.Unit));

    /// <summary>
    /// This is the reverse of ToFileFormat. A round trip keeps the keys as long as both converters
    /// map each value back to itself.
    /// </summary>
    public static CalculatedData ToDiscover(Evrelix.FileReader.ReportLayout.Metrics.MetricCalculator mcalc)
        => new(
        ToDiscover(mcalc.CycleMetrics),
        ToDiscover(mcalc.CyclePointMetrics)
            );

    /// <summary>
    /// ToDictionary throws on a duplicate channel id and type pair, so a file holding the same
    /// calculation twice fails to load.
    /// </summary>
    public static Dictionary<(Guid, CalculationType), CalculatedChannel> ToDiscover(IEnumerable<MetricCalculation> calculations)
        => calculations.ToDictionary(
            calc => ((Guid ChanId, CalculationType CalcType))(calc.ReportChannelId, _fileCalcTypeConverter.ToOther(calc.CalculationType)),
            calc => new CalculatedChannel(calc.Data, _unitConverter.ToOther(calc.Unit)));

    /// <summary>
    /// Only single-cycle values that have already been computed and cached are exported, so the
    /// grid depends on which metrics were requested before this call.
    /// </summary>
    public ICsvGrid<string> GetCsvGrid(ICollection<ReportInputChannelModel> channels)
        => ReportCsvUtility.GetCsvGrid(channels, _cycleMetrics, _singleCycleMetricCache.CalculatedValues, _cyclePointMetrics);
}
