/*
 * Computes X and Y visible ranges for a SciChart surface so that live data shows in fixed-width
 * pages, which jump forward as data grows. User zooming can resize the page or freeze scrolling.
 * On each call, OnCalculateNewXRange branches on the surface's ZoomState. The scrolling flag
 * persists between calls and remembers a frozen view. Y ranges come from the symmetric ranges
 * built in the constructors, picked by axis Id, unless YAxisLock is off.
 */
using SciChart.Charting.ViewportManagers;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals;
using static SciChart.Charting.Visuals.Axes.AutoRange;
using System;
using SciChart.Charting.Services;
using System.Linq;
using SciChart.Data.Model;
using SciChart.Charting.Model.DataSeries;
using System.Windows;
using static System.Windows.Forms.LinkLabel;

namespace Plotter.ViewModel 
{
    public class ScrollingViewportManager : DefaultViewportManager
    {
        public ISciChartSurface ParentSurface { get; private set; }

        /// <summary>
        /// Width of one page in X units; it also divides the data maximum to get the page index.
        /// </summary>
        public double _windowSize;

        public DoubleRange mainYRange;
        public DoubleRange accYRange;
        public DoubleRange gyroYRange;

        /// <summary>
        /// Index of the page being shown; page n covers n*_windowSize to (n+1)*_windowSize.
        /// </summary>
        public int _interval = 0;
        /// <summary>
        /// Cleared when a user zoom keeps the page width (a pan), so the view stays put until
        /// extents are restored.
        /// </summary>
        public bool scrolling = true;

        public bool YAxisLock = true;

        public bool collecting = true;

        public ScrollingViewportManager() { }

        public ScrollingViewportManager(double windowSize, int interval)
        {
            _windowSize = windowSize;
            _interval = interval;
        }
        /// <summary>
        /// Each range argument becomes a range from minus that value to plus it; for example, main
        /// 5 gives -5 to 5.
        /// </summary>
        public ScrollingViewportManager(double windowSize, int interval, double main)
        {
            _windowSize = windowSize;
            _interval = interval;
            mainYRange = new DoubleRange(-1*main, main);
        }

        public ScrollingViewportManager(double windowSize, int interval, double main, double acc)
        {
            _windowSize = windowSize;
            _interval = interval;
            mainYRange = new DoubleRange(-1 * main, main);
            accYRange = new DoubleRange(-1 * acc, acc);
        }

        public ScrollingViewportManager(double windowSize, int interval, double main, double acc, double gyro)
        {
            _windowSize = windowSize;
            _interval = interval;
            mainYRange = new DoubleRange(-1 * main, main);
            accYRange = new DoubleRange(-1 * acc, acc);
            gyroYRange = new DoubleRange(-1 * gyro, gyro);
        }

        public override void AttachSciChartSurface(ISciChartSurface scs)
        {
            base.AttachSciChartSurface(scs);
            // The surface is kept because OnCalculateNewXRange reads its ZoomState.
            this.ParentSurface = scs;
        }

        protected override IRange OnCalculateNewXRange(IAxis xAxis)
        {
            // once we have stopped collecting we need to stop the line from scrolling along, 
            // so we return a range from 0 to the fixed window size at that point
            if(!collecting)
            {
                return new DoubleRange(0, _windowSize);
            }

            DoubleRange visibleRange = xAxis.VisibleRange.AsDoubleRange();

            // At extents, scrolling resumes and the view jumps to the page holding the data
            // maximum. For example, a maximum of 25 with a window of 10 gives page 2, shown as 20
            // to 30.
            if (ParentSurface.ZoomState == ZoomStates.AtExtents) {
                this.scrolling = true;
                int newInterval = Convert.ToInt32(Math.Floor(xAxis.GetMaximumRange().AsDoubleRange().Max / _windowSize));
                _interval = newInterval;
                double windowStart = _interval * _windowSize;
                return new DoubleRange(windowStart, windowStart + _windowSize);
            }

            if (ParentSurface.ZoomState == ZoomStates.UserZooming) 
            {
                //prevents the x axis from reverting to old interval if not scrolling
                if (!scrolling)
                { 
                    return visibleRange;
                }

                double max = visibleRange.Max;
                double min = visibleRange.Min;
                double roundedWidth = Math.Round((max - min), 0);

                // The width is compared after rounding to whole units. With a window of 10, a pan
                // leaving width 10.3 freezes the view, while a zoom to 6.4 makes 6 the new window
                // size.
                if (roundedWidth == _windowSize)
                {
                    scrolling = false;
                    return visibleRange;
                }
                else
                {
                    // A width that rounds to 0 keeps the old size, so the page divisions below
                    // never divide by zero.
                    _windowSize = roundedWidth > 0 ? roundedWidth : _windowSize;
                    base.AnimateZoomExtents(TimeSpan.FromMilliseconds(10));
                }

            }

            // Reached only when the zoom state is neither AtExtents nor UserZooming, or just after
            // the window size changed while scrolling.
            if (!scrolling)
            {
                return visibleRange;
            }

            // The base range is kept unless the data has crossed into a new page. Only then is it
            // replaced by the whole new page.
            IRange newVisibleRange = base.OnCalculateNewXRange(xAxis);

            // Here we define the endpoint for the zoom state
            int newInterval_ = Convert.ToInt32(Math.Floor(xAxis.GetMaximumRange().AsDoubleRange().Max / _windowSize));
            if (newInterval_ != _interval)
            {
                _interval = newInterval_;
                double start = _interval * _windowSize;
                newVisibleRange = new DoubleRange(start, start + _windowSize);
            }

            return newVisibleRange;

        }

        protected override IRange OnCalculateNewYRange(IAxis yAxis, RenderPassInfo renderPassInfo)
        {
            if (YAxisLock)
            {
                // Axis Ids are matched by substring in this order, so an Id holding both "Row" and
                // "acc" gets the main range. An Id matching none gets null.
                if (yAxis.Id.Contains("Row") || yAxis.Id.Contains("analog"))
                {
                    return mainYRange;
                } else if (yAxis.Id.Contains("acc"))
                {
                    return accYRange;
                }
                else if (yAxis.Id.Contains("gyro"))
                {
                    return gyroYRange;
                }

                return null;

            } else
            {
                // Unlocked, each Y axis shows its full data range.
                return yAxis.GetMaximumRange().AsDoubleRange();
            }
        }
    }
}
