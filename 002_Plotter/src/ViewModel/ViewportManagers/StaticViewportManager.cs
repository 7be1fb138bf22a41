/*
 * Viewport manager that pins X to a fixed range given at construction, overriding every X
 * calculation so the range never pages or clamps. Y starts at 0. Its top comes from auto-ranging,
 * a pending range applied once, a running maximum of the data, or the user's zoom, chosen by the
 * public flags.
 */
using System;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Services;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Extensions;
using SciChart.Data.Model;

namespace Plotter.ViewModel.ViewportManagers
{
	public class StaticViewportManager : CustomViewportManager
	{
		DoubleRange staticRange;
		/// <summary>
		/// Largest Y data maximum seen so far, used as the fixed top when IsStaticY is set.
		/// </summary>
		double max;

		public bool IsStaticY = false;

		public bool DisableUserZoom = false;

		public double StaticYUpperLimit = 10;

		private StaticViewportManager(double windowSize, int interval) : base(windowSize, interval)
		{
		}

		/// <summary>
		/// Window width is the absolute span, so xMin and xMax may come in either order.
		/// </summary>
		public StaticViewportManager(double xMin, double xMax) : this(Math.Abs(xMax - xMin), 0)
		{
			staticRange = new DoubleRange(xMin, xMax);
		}

		protected override DoubleRange CalculateNewLiveXRangeAtExtents(IAxis xAxis,
			DoubleRange currentVisibleRange)
		{
			if (staticRange == null) return currentVisibleRange;

			return staticRange;
		}

		private DoubleRange GetStaticRange(DoubleRange fallbackValue)
		{
			if (staticRange == null) return fallbackValue;

			return staticRange;
		}

		protected override DoubleRange CalculateNewDefaultXRange(IAxis xAxis)
		{
			return GetStaticRange(xAxis.VisibleRange.AsDoubleRange());
		}

		protected override DoubleRange AdjustRangeToBounds(double min, double max, DoubleRange range)
		{
			return GetStaticRange(range.AsDoubleRange());
		}

		protected override DoubleRange CalculateNewLiveXRange(IAxis xAxis)
		{
			return GetStaticRange(xAxis.VisibleRange.AsDoubleRange());
		}

		protected override SciChart.Data.Model.IRange OnCalculateNewXRange(IAxis xAxis)
		{
			return GetStaticRange(xAxis.VisibleRange.AsDoubleRange());
		}

		protected override SciChart.Data.Model.IRange OnCalculateNewYRange(IAxis yAxis,
				RenderPassInfo renderPassInfo)
		{
			// With DisableUserZoom, the axis is switched to always auto-range and the base result
			// is used.
			if (DisableUserZoom)
			{
				yAxis.AutoRange = AutoRange.Always;
				return (base.OnCalculateNewYRange(yAxis, renderPassInfo));
			}

			// A pending range from YAxisRange is applied once, then cleared, and auto-ranging is
			// turned off so it stays.
			if (_pendingYAxisRange != null)
			{
				var range = _pendingYAxisRange;
				_pendingYAxisRange = null;
				yAxis.AutoRange = AutoRange.Never;

				return range;
			}


			// The top only ever grows: for maxima 5, then 3, then 8, the ranges are 0 to 5, 0 to
			// 5, then 0 to 8.
			if (IsStaticY == true)
			{
				try 
				{
					var maxCheck = (double)yAxis.DataRange.Max;
					if(maxCheck > max)
					{
						max = maxCheck;
						return new DoubleRange(0, maxCheck);
					}
					else
					{
						return new DoubleRange(0, max);
					}
				} catch
				{
					// If reading the data maximum fails, the last known top is kept.
					return new DoubleRange(0, max);
				}

			} 

			else
			{
				// During a user zoom, the zoomed top is kept, but the bottom stays at 0.
				if (ParentSurface.ZoomState == ZoomStates.UserZooming)
				{
					return new DoubleRange(0, yAxis.VisibleRange.AsDoubleRange().Max);
				}

				return new DoubleRange(0, (base.OnCalculateNewYRange(yAxis, renderPassInfo).Max).ToDouble());
			}
		}

		public void EndUserZooming()
		{
			// Any exception, such as when no surface is attached, is ignored.
			try
			{
				ParentSurface.ZoomState = ZoomStates.AtExtents;
				ParentSurface.InvalidateElement();
			} catch
			{ }
		}

	}
}
