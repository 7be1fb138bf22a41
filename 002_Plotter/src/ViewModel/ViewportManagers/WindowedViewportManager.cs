/*
 * A CustomViewportManager whose live at-extents range is the fixed-width page holding the axis
 * maximum. It also records the current bounds so the base class can spot an unchanged user zoom.
 */
using System;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Data.Model;

namespace Plotter.ViewModel.ViewportManagers
{
	public class WindowedViewportManager : CustomViewportManager
	{
		public WindowedViewportManager(double defaultWindowSize, int interval = 0) : base(defaultWindowSize, interval)
		{
			XAxisGroup = GroupTypes.Windowed.ToString();
		}

		protected override DoubleRange CalculateNewLiveXRangeAtExtents(IAxis xAxis,
			DoubleRange currentVisibleRange)
		{
			var xMax = xAxis.GetMaximumRange()?.AsDoubleRange()?.Max ?? 0;
			// For example, a maximum of 25 with a window of 10 gives page 2, shown as 20 to 30. A
			// missing maximum counts as 0 and gives the first page.
			_intervalIndex = Convert.ToInt32(Math.Floor(xMax / WindowSize));
			var max = _intervalIndex * WindowSize;

			// The base class compares these bounds on the next user-zoom pass to see whether the
			// view actually moved.
			_previousXMax = currentVisibleRange.Max;
			_previousXMin = currentVisibleRange.Min;

			return new DoubleRange(max, max + WindowSize);
		}
	}
}
