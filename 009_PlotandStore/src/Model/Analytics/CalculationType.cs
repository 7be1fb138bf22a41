/*
 * Lists the calculations a metric can apply within or between cycles.
 */
namespace Plot_and_Store.Model.Analytics
{
    public enum CalculationType
    {
        Min,
        Max,
        Average,
        StandardDeviation,
        PeakValueIndex,
        TimeToPeak,
        Integral,
        Sum,
        Threshold,
    }
}
