using Evrelix.Plotter.Utility.PlotData;
using SciChart.Charting.Model.DataSeries;
using System.Collections.Generic;

namespace Evrelix.Plotter.Extensions
{
    static class DataSeriesExtensions
    {
        /// <summary>
        /// Finds the values of the data series between two X values
        /// </summary>
        /// <param name="xStart"></param>
        /// <param name="xEnd"></param>
        /// <returns></returns>
        public static List<double> GetYRange(this XyDataSeries<double, double> series, double xStart, double xEnd)
        {
            // Both bounds are turned into sample indices of XValues, so the range is taken between
            // stored samples rather than the exact X values passed in.
            int startx = series.XValues.FindIndexOfClosestValue(xStart);
            int endx = series.XValues.FindIndexOfClosestValue(xEnd);
            
            return series.YValues.GetRange(startx, endx);
        }

        /// <summary>
        /// Gets the amount of time between the first data point in the data series and
        /// the given xStart value.
        /// </summary>
        /// <param name="series"></param>
        /// <param name="xStart"></param>
        /// <returns></returns>
        public static double GetTimeDifferenceToFirstDataPoint(this XyDataSeries<double, double> series, double xStart)
        {
            // The result is the X of the sample found for xStart minus xStart. For example, a
            // sample at 2.5 found for xStart 2.3 gives 0.2.
            int startx = series.XValues.FindIndexOfNextValue(xStart);
            return series.XValues[startx] - xStart;
        }
    }
}
