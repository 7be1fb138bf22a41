/*
 * Exposes a color map's sensor id, rotation angle and legend value range.
 */
using System.Windows.Controls.Primitives;

namespace Plotter.Model
{
    public interface IColorMapProperties
    {
        int ComponentSensorId { get; }
        double RotationAngle { get; }
        (double LowestValue, double HighestValue) LegendMinMax { get; }
    }
}
