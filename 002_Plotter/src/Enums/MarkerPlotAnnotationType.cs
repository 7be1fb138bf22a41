/*
 * Enumerates four marker annotation choices, from AxisLine at 0 to None at 3.
 */
namespace Plotter.Enums;

public enum MarkerPlotAnnotationType
{
    AxisLine = 0,
    Axis,
    Line,
    None
}
