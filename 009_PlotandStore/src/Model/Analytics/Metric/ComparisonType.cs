/*
 * Lists the ways two metric sources can be compared, including co-activation measures.
 */
namespace Plot_and_Store.Model.Analytics.Metric
{
    public enum ComparisonType
    {
        Subtraction,
        Division,
        PercentDifference,
        Asymmetry,
        PearsonCoActivation,
        AucCoActivation,
        CoActivationRatio
    }
}
