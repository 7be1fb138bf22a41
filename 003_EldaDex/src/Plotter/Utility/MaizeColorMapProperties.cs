/*
 * Color map settings for one component: sensor id, rotation angle and legend range. The
 * constructor sets them, and they stay changeable afterwards.
 */
using Plotter.Model;

namespace EldaDex.Plotter.Utility
{
    public class MaizeColorMapProperties : IColorMapProperties
    {
        #region IColorMapProperties Members

        public int ComponentSensorId { get; set; }
        public double RotationAngle { get; set; }
        public (double LowestValue, double HighestValue) LegendMinMax { get; set; }

        #endregion

        /// <summary>
        /// The legend tuple is stored as given; nothing checks that its first value is below its
        /// second.
        /// </summary>
        public MaizeColorMapProperties(int componentId, double rotationAngle, (double, double) legendMinMax)
        {
            ComponentSensorId = componentId;
            RotationAngle = rotationAngle;
            LegendMinMax = legendMinMax;
        }
    }
}
