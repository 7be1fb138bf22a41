/*
 * Selects whether a threshold applies ascending, descending or in both directions.
 */
namespace Plotter.Enums;

public enum ThresholdDirection
{
    Ascending = 0,
    Descending,
    Both
}
