/*
 * Ways to annotate a marker on a plot; None is 3, so a default value is AxisLine.
 */
namespace EldaDex.Models.Enums;

public enum MarkerPlotAnnotationType
{
    AxisLine,
    Axis,
    Line,
    None
}
