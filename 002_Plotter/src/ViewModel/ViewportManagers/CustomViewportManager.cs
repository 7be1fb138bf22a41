/*
 * Shared X-range logic for SciChart viewport managers, with two modes chosen by IsCollecting. When
 * not collecting, it follows the base range and reports when that range leaves the data. When
 * collecting, it pages through data or keeps a user zoom, clamped to a maximum width. Subclasses
 * supply the at-extents live range. The first OnCalculateNewXRange call returns 0 to the window
 * size. Every later result is clamped between 0 and the data maximum (XMax if set), plus one
 * window while collecting. Width changes raise WindowIntervalChanged; zooms that leave live paging
 * raise CollectionModeChanged.
 */
using System;
using System.Collections.Generic;
using SciChart.Charting.Services;
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Extensions;
using SciChart.Data.Model;

namespace Plotter.ViewModel.ViewportManagers
{
	public abstract class CustomViewportManager : DefaultViewportManager
	{
		/// <summary>
		/// Widest window a user zoom may keep while collecting; wider zooms shrink around their
		/// centre.
		/// </summary>
		protected const double MAX_WINDOW_SIZE = 30;

		/// <summary>
		/// Starting values that Reset restores.
		/// </summary>
		protected readonly double _initialWindowSize;
		protected readonly int _initialIntervalIndex;

		protected bool _isWindowSizeInitialized;

		/// <summary>
		/// Set when a user zoom is kept as a fixed view; it stops the automatic return to AtExtents
		/// until GoToLiveTrace or Reset.
		/// </summary>
		protected bool _isStaticView;
		/// <summary>
		/// Set by SetWindowSize so that the next user-zoom pass resizes the visible range to the
		/// new width.
		/// </summary>
		protected bool _doOverwriteCurrentVisibleRange;

		protected double _windowSize;
		/// <summary>
		/// Window width that GoToLiveTrace restores.
		/// </summary>
		protected double _currentWindowPlaceholder;

		/// <summary>
		/// Bounds of the last at-extents range, stored by subclasses. A user-zoom pass seeing the
		/// same bounds returns to AtExtents.
		/// </summary>
		protected double _previousXMax;
		protected double _previousXMin;

		/// <summary>
		/// NaN means the bound comes from the axis data range instead.
		/// </summary>
		private double _xMax = double.NaN;

		protected int _intervalIndex;

		/// <summary>
		/// Y range stored while no surface is attached, for a subclass to apply later.
		/// </summary>
		protected DoubleRange _pendingYAxisRange;

		private Dictionary<string, IRange> _windowedYRangeArgs;

		public event EventHandler WindowIntervalChanged;
		public event EventHandler CollectionModeChanged;

		public CustomViewportManager(double windowSize, int interval)
		{
			_initialWindowSize = windowSize;
			_initialIntervalIndex = interval;

			_windowedYRangeArgs = new Dictionary<string, IRange>();
			IRange windowedYRangeArg = new DoubleRange();
			_windowedYRangeArgs.Add("windowed", windowedYRangeArg);

			// Reset runs here and sets WindowSize; no handlers can be attached yet, so the event
			// it raises reaches nobody.
			Reset();
		}

		//Properties
		public bool IsCollecting { get; set; }

		public double WindowSize
		{
			get => _windowSize;
			protected set
			{
				if (_windowSize != value)
				{
					_windowSize = value;

					OnWindowIntervalChanged(EventArgs.Empty);
				}
			}
		}

		public double XMax
		{
			get => _xMax;
			set
			{
				// Zero or a negative value throws.
				if (value <= 0)
					throw new ArgumentException("XMax must be greater than 0");

				_xMax = value;
			}
		}

		public ISciChartSurface ParentSurface { get; set; }
		public string XAxisGroup { get; set; }

		protected enum GroupTypes
		{
			Windowed,
			Expanding
		}

		public DoubleRange YAxisRange
		{
			// Null until a surface is attached.
			get => ParentSurface?.YAxis.VisibleRange.AsDoubleRange();
			set
			{
				if (ParentSurface != null)
				{
					ParentSurface.YAxis.VisibleRange = value;
					return;
				}

				// Without a surface, the range waits in _pendingYAxisRange.
				_pendingYAxisRange = value;
			}
		}

		//Methods
		public void ClearEvents()
		{
			WindowIntervalChanged = null;
			CollectionModeChanged = null;
		}

		public override void AttachSciChartSurface(ISciChartSurface scs)
		{
			base.AttachSciChartSurface(scs);

			ParentSurface = scs;
		}

		public void GoToLiveTrace()
		{
			// Only acts during a user zoom: it restores the stored width, clears the fixed view,
			// and puts the surface back at extents.
			if (ParentSurface.ZoomState == ZoomStates.UserZooming)
			{
				WindowSize = _currentWindowPlaceholder;

				_isStaticView = false;

				ParentSurface.ZoomState = ZoomStates.AtExtents;
			}
		}

		public void Reset()
		{
			WindowSize = _initialWindowSize;
			_intervalIndex = _initialIntervalIndex;
			_currentWindowPlaceholder = _initialWindowSize;

			_isWindowSizeInitialized = false;
			_isStaticView = false;
			_doOverwriteCurrentVisibleRange = false;
			IsCollecting = false;
		}

		public void SetWindowSize(double windowSize)
		{
			// The flag must be set before the width changes, so the next live user-zoom pass
			// applies the new size.
			_doOverwriteCurrentVisibleRange = true;

			WindowSize = windowSize;
		}

		/// <summary>
		/// Moves a range that crosses a bound back inside, keeping WindowSize if it fits, otherwise
		/// shrinking it. With bounds 0 to 25 and a window of 10, -3 to 7 becomes 0 to 10, and 20 to
		/// 30 becomes 15 to 25. With bounds 0 to 6, -3 to 7 becomes 0 to 6, and WindowSize drops to
		/// 6.
		/// </summary>
		protected virtual DoubleRange AdjustRangeToBounds(double min, double max, DoubleRange range)
		{
			if (range.Min < min)
			{
				var newMax = min + WindowSize;
				if (newMax > max)
				{
					newMax = max;
					WindowSize = (newMax - min);
				}

				return new DoubleRange(min, newMax);
			}

			if (range.Max > max)
			{
				var newMin = max - WindowSize;
				if (newMin < min)
				{
					newMin = min;
					WindowSize = max - newMin;
				}

				return new DoubleRange(newMin, max);
			}

			return range;
		}

		/// <summary>
		/// Shrinks or grows the range evenly about its centre. For example, 2 to 8 resized to 4
		/// becomes 3 to 7.
		/// </summary>
		protected void AdjustRangeToWindowSize(double newWindowSize, ref DoubleRange range)
		{
			var difference = Math.Round(range.Diff, 2) - newWindowSize;

			range.Min += difference / 2;
			range.Max -= difference / 2;
		}

		protected abstract DoubleRange CalculateNewLiveXRangeAtExtents(
			IAxis xAxis,
			DoubleRange currentVisibleRange);

		protected virtual DoubleRange CalculateNewDefaultXRange(IAxis xAxis)
		{
			var range = base.OnCalculateNewXRange(xAxis);
			// A missing or NaN base range gives a default of 0 to 10.
			if (range == null || double.IsNaN((double)range.Min) || double.IsNaN((double)range.Max))
				return new DoubleRange(0, 10);

			var doubleRange = range.AsDoubleRange();
			// When not collecting, the window width follows whatever the base range is.
			WindowSize = Math.Round(doubleRange.Diff, 2);

			if (xAxis.DataRange == null)
				return doubleRange;

			var defaultMin = Math.Round(doubleRange.Min, 2);
			var defaultMax = Math.Round(doubleRange.Max, 2);
			// The 0.01 added to the data minimum gives a small tolerance before the start counts
			// as past the data.
			var dataMin = Math.Round(xAxis.DataRange.AsDoubleRange().Min + 0.01, 2);
			var dataMax = Math.Round(xAxis.DataRange.AsDoubleRange().Max, 2);

			// CollectionModeChanged is raised unless the range starts at 0 or later, no later than
			// the data start, and ends exactly at the data end.
			if (!(defaultMin >= 0 && defaultMin <= dataMin && defaultMax == dataMax))
				OnCollectionModeChanged(EventArgs.Empty);

			return doubleRange;
		}

		protected virtual DoubleRange CalculateNewLiveXRange(IAxis xAxis)
		{
			if (xAxis.VisibleRange != null)
			{
				var currentVisibleRange = xAxis.VisibleRange.AsDoubleRange();

				// At extents, the subclass decides the range.
				if (ParentSurface.ZoomState == ZoomStates.AtExtents)
					return CalculateNewLiveXRangeAtExtents(xAxis, currentVisibleRange);

				if (ParentSurface.ZoomState == ZoomStates.UserZooming)
				{
					var visibleWindowSize = Math.Round(currentVisibleRange.Diff, 2);

					// Bounds identical to the last at-extents pass mean nothing moved, so the
					// surface goes back to AtExtents.
					if (currentVisibleRange.Max == _previousXMax && currentVisibleRange.Min == _previousXMin)
					{
						ParentSurface.ZoomState = ZoomStates.AtExtents;
						return currentVisibleRange;
					}

					// An unchanged width means the user panned, so the view is kept fixed.
					if (visibleWindowSize == WindowSize)
					{
						_currentWindowPlaceholder = visibleWindowSize;
						_isStaticView = true;

						OnCollectionModeChanged(EventArgs.Empty);

						return currentVisibleRange;
					}

					if (_doOverwriteCurrentVisibleRange)
					{
						AdjustRangeToWindowSize(WindowSize, ref currentVisibleRange);

						visibleWindowSize = WindowSize;
						_doOverwriteCurrentVisibleRange = false;
					}

					// Widths under 0.05 are kept as a fixed view rather than becoming the window
					// size.
					if (visibleWindowSize < 0.05)
					{
						_currentWindowPlaceholder = visibleWindowSize;
						_isStaticView = true;

						OnCollectionModeChanged(EventArgs.Empty);

						return currentVisibleRange;
					}
					else if (visibleWindowSize > MAX_WINDOW_SIZE)
					{
						AdjustRangeToWindowSize(MAX_WINDOW_SIZE, ref currentVisibleRange);

						visibleWindowSize = MAX_WINDOW_SIZE;
					}

					WindowSize = visibleWindowSize;

					// Unless the view is fixed, the new width becomes live again at extents.
					if (!_isStaticView)
					{
						ParentSurface.ZoomState = ZoomStates.AtExtents;
					}

					return currentVisibleRange;
				}
			}

			// The fallback path, for no visible range or another zoom state, pages like
			// ScrollingViewportManager, with the new page replacing the base range only when the
			// page index changes.
			var newVisibleRange = base.OnCalculateNewXRange(xAxis);

			var newInterval = Convert.ToInt32(Math.Floor(xAxis.GetMaximumRange().AsDoubleRange().Max / WindowSize));
			if (newInterval != _intervalIndex)
			{
				_intervalIndex = newInterval;

				var start = _intervalIndex * WindowSize;
				newVisibleRange = new DoubleRange(start, start + WindowSize);
			}

			return newVisibleRange.AsDoubleRange();
		}

		protected override IRange OnCalculateNewXRange(IAxis xAxis)
		{
			// The first pass always shows 0 to the current window size.
			if (!_isWindowSizeInitialized)
			{
				_isWindowSizeInitialized = true;
				return new DoubleRange(0, _windowSize);
			}

			var newVisibleRange = IsCollecting ? CalculateNewLiveXRange(xAxis) : CalculateNewDefaultXRange(xAxis);

			var maxDataRange = double.IsNaN(XMax)
							   ? (xAxis.DataRange?.AsDoubleRange().Max ?? double.MaxValue)
							   : XMax;

			// While collecting, the upper bound is one window past the data, so the current page
			// can reach beyond the newest point.
			if (IsCollecting)
				maxDataRange += WindowSize;

			return AdjustRangeToBounds(0, maxDataRange, newVisibleRange);
		}

		//Events
		protected virtual void OnCollectionModeChanged(EventArgs e)
		{
			CollectionModeChanged?.Invoke(this, e);
		}

		protected virtual void OnWindowIntervalChanged(EventArgs e)
		{
			WindowIntervalChanged?.Invoke(this, e);
		}
	}
}
