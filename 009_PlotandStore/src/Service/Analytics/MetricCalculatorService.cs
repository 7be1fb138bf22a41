/*
 * Moves cycle-metric, resampling, co-activation and single-transform calculations off the calling
 * thread by wrapping each call to a StaticTransform method in Task.Run and awaiting it. Each
 * method passes its arguments straight through and returns that method's result unchanged, except
 * where a one-item list is wrapped or unwrapped. The class holds no fields, so calls share no
 * state and need no set order.
 */
using SolmeLix.Transforms;
using SolmeLix.Utils;
using static Signals.Features.CyclicDomain;
using static Signals.Utilities;


namespace Plot_and_Store.Service.Analytics;

public class MetricCalculatorService
{
    public async Task<(double value, Units units)> CalculateCycleMetric(List<double> cycle, CalculationType type, Units unit, double sampleRate = 0)
    {
        // Reuses the list overload by wrapping the single cycle in a one-element list; Single()
        // then throws unless exactly one value comes back.
        var values = await CalculateCycleMetric(new List<List<double>> { cycle }, type, unit, sampleRate);
        return (values.Item1.Single(), values.Item2);
    }

    public async Task<(List<double> value, Units units)> CalculateCycleMetric(List<List<double>> cycles, CalculationType type, Units unit, double sampleRate = 0)
    {
        return await Task.Run(() =>
        {
            // sampleRate defaults to 0 and is passed on unchanged.
            return StaticTransform.RunCycleMetricTransform(cycles, type, unit, sampleRate);
        });
    }

    public async Task<(List<double> value, Units units)> CalculateCyclePointMetric(List<List<double>> cycles, CalculationType type, Units unit)
    {
        return await Task.Run(() =>
        {
            return StaticTransform.RunCyclePointTransform(cycles, type, unit);
        });
    }

    public async Task<List<List<double>>> GetUniformLengthCyclesAsync(List<List<double>> cycles, int resampleTo, ResampleType type = default)
    {
        return await Task.Run(() =>
        {
            // With no type given, ResampleType's default (zero) value is used.
            return StaticTransform.RunCyclicStandardizationTransform(cycles, resampleTo, type);
        });
    }

    public async Task<List<double>> CalculateStaticTransform(Transform transform, double sampleRate, List<double> cycle)
    {
        return await Task.Run(() =>
        {
            // The transform goes in a one-element list, and Single() then takes the one result,
            // throwing if the count differs.
            List<Transform> t = [transform];
            var metricCalculation = StaticTransform.RunStaticTransforms(t, sampleRate, cycle);
            return metricCalculation.Single();
        });

    }

    /// <summary>
    /// Static, unlike the methods above, so it is called on the class rather than on an instance.
    /// </summary>
    public static async Task<(double value, Units units)> CalculateCoactivationTransform(List<double> cycle1, List<double> cycle2, CalculationType calculationType)
    {
        return await Task.Run(() =>
        {
            return StaticTransform.RunCoActivationTransform(cycle1, cycle2, calculationType);
        });
    }

    public static async Task<(double value, Units units)> RunCoactivationRatio(List<double> values1, List<double> values2)
    {
        return await Task.Run(() =>
        {
            return StaticTransform.RunCoActivationRatio(values1, values2);
        });
    }
}
