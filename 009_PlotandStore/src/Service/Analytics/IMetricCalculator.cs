using System.Collections.Generic;
using System.Threading.Tasks;

using FileUtility.File_Writers.Csv.Csv_Grid;
using Plot_and_Store.Model.Analytics;

namespace Plot_and_Store.Service.Analytics;

/// <summary>
/// The object that holds the data related to calculations from reports
/// </summary>
public interface IMetricCalculator
{
    /// <summary>
    /// Calculates a metric over a cycle channel.
    /// </summary>
    /// <param name="channel">The cycle channel that's being calculated</param>
    /// <param name="type">The type of calculation to perform</param>
    /// <returns>a list of each cycle's value</returns>
    Task<CalculatedChannel> CalculateCycleChannelMetricAsync(ReportInputChannelModel channel, CalculationType type);

    /// <summary>
    /// Calculates a metric over a cycle channel's point channel.
    /// </summary>
    /// <param name="channel">The cycle channel that's being calculated</param>
    /// <param name="type">The type of calculation to perform</param>
    /// <returns>a list of each cycle's value</returns>
    Task<CalculatedChannel> CalculateCyclePointChannelMetricAsync(ReportInputChannelModel channel, CalculationType type);

    /// <summary>
    /// Calculates a metric over a channel
    /// </summary>
    /// <param name="channel">The already calculated channel that is being calculated</param>
    /// <param name="type">The type of calculation to perform</param>
    /// <returns>the calculated value</returns>
    Task<CalculatedValue> CalculateSingleCycleMetricAsync(CalculatedChannel channel, CalculationType type);

    /// <summary>
    /// Calculates the combined metric. Basically just calculates <paramref name="channel"/> from <paramref name="withinCycle"/>, and then
    /// sends that through <see cref="CalculateSingleCycleMetricAsync(CalculatedChannel, CalculationType)"/> using <paramref name="betweenCycles"/>
    /// </summary>
    /// <param name="channel">The cycle channel that's getting calculated</param>
    /// <param name="withinCycle">To get each cycle's calculated value</param>
    /// <param name="betweenCycles">To calcualte the overall value of all calculated cycle values</param>
    /// <returns>The values</returns>
    public async Task<CalculatedValue> CalculateCycleMetricAsync(ReportInputChannelModel channel, CalculationType withinCycle, CalculationType betweenCycles)
    {
        // The steps run in order. Each cycle is first reduced with withinCycle, then those
        // per-cycle values are reduced with betweenCycles.
        CalculatedChannel calc = await CalculateCycleChannelMetricAsync(channel, withinCycle);
        return await CalculateSingleCycleMetricAsync(calc, betweenCycles);
    }
    
    /// <summary>
    /// Calculates the combined metric. Basically just gets the point channel of <paramref name="channel"/> using <paramref name="betweenCycles"/>, and then
    /// sends that through <see cref="CalculateSingleCycleMetricAsync(CalculatedChannel, CalculationType)"/> using <paramref name="withinCycle"/>
    /// </summary>
    /// <param name="channel">The cycle channel that's getting calculated</param>
    /// <param name="withinCycle">To calculate the overall value of the point channel</param>
    /// <param name="betweenCycles">To get the point channel's calculated values</param>
    /// <returns>The values</returns>
    public async Task<CalculatedValue> CalculateCyclePointMetricAsync(ReportInputChannelModel channel, CalculationType withinCycle, CalculationType betweenCycles)
    {
        // This is the reverse of CalculateCycleMetricAsync. The point channel is chosen by
        // betweenCycles and then reduced with withinCycle, so swapping the arguments changes the
        // result.
        CalculatedChannel calc = await CalculateCyclePointChannelMetricAsync(channel, betweenCycles);
        return await CalculateSingleCycleMetricAsync(calc, withinCycle);
    }

    /// <summary>
    /// Hydrates an ICsvGrid with the data from the cycle channels
    /// </summary>
    /// <returns>An ICsvGrid of calculation data.</returns>
    ICsvGrid<string> GetCsvGrid(ICollection<ReportInputChannelModel> channels);
}
