/*
 * Base for timeline plots that turns each channel's samples of (position, active flag) into a list
 * of (start, end) spans. The constructor stores the names and unit label, reverses the colors, and
 * then calls SetData. SetData rebuilds the spans and calls the subclass's
 * SetPlotDataFromTimelineData, so that override runs before the subclass constructor body.
 */
using Plotter.Enums;
using Plotter.ViewModel.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Plotter.ViewModel.Plots
{
    public abstract class TimelinePlotViewModel : GenericPlot
    {
        /// <summary>
        /// Keyed by channel Guid. PopulateTimelineData adds channels in reverse of their input
        /// order.
        /// </summary>
        protected Dictionary<Guid, List<(double Item1, double Item2)>> _timelineData = new Dictionary<Guid, List<(double, double)>>();
        protected List<Color> _timelineColors = new List<Color>();
        protected Dictionary<Guid, String> _names = new Dictionary<Guid, String>();
        private const bool TIMELINE_STACKS_DOWN = true;

        protected string _unitLabel;

        public TimelinePlotViewModel(Dictionary<Guid, List<(double on, bool active)>> data, IEnumerable<Color> colors, Dictionary<Guid, string> chanNames, string unitLabel) : base(Guid.NewGuid(), PlotType.TimelineStripeChart)
        {
            this._names = chanNames;
            _unitLabel = unitLabel;
            SetColors(colors);
            SetData(data);
        }

        public abstract void SetPlotDataFromTimelineData();

        public virtual void SetColors(IEnumerable<Color> colors)
        {
            // Index 0 takes the last supplied color, in line with channels being added last to
            // first.
            _timelineColors = colors
                .Reverse()
                .ToList();
        }

        public void SetData(Dictionary<Guid, List<(double on, bool active)>> data)
        {
            PopulateTimelineData(data);
            SetPlotDataFromTimelineData();
        }

        protected Color GetColorByIndex(int index)
        {
            // Wraps around the list, so with 3 colors index 4 uses color 1. At least one color is
            // needed.
            return _timelineColors[index % _timelineColors.Count];
        }

        /// <summary>
        /// Gives 0 when there are no spans. NaN spans are skipped, because Math.Max with NaN gives
        /// NaN.
        /// </summary>
        public double GetMaxTime()
        {
            var max = 0.0;
            foreach (var list in _timelineData.Values)
            {
                foreach (var item in list)
                {
                    var start = item.Item1;
                    var end = item.Item2;
                    if (double.IsNaN(start) || double.IsNaN(end)) continue;
                    max = Math.Max(Math.Max(start, end), max);
                }
            }
            return max;
        }

        protected void PopulateTimelineData(Dictionary<Guid, List<(double on, bool active)>> data)
        {
            _timelineData.Clear();
            // Channels are taken from last to first, and each gets a fresh span list even when it
            // has no spans.
            foreach (var (guid, dataSet) in data.Reverse())
            {
                _timelineData.Add(guid, new List<(double start, double end)>());
                // A channel with no samples, or with none active, gets one (NaN, NaN) span, which
                // GetMaxTime skips.
                if (dataSet.Count > 0 && dataSet.Any(s => s.active))
                {
                    var activating = false;
                    var start = 0.0;

                    // Samples (1,on),(2,on),(3,off),(4,on),(5,on) give (1,3) and then (4,5). The
                    // first active sample opens a span and the next inactive one closes it;
                    // repeats in between are ignored.
                    foreach (var (width, active) in dataSet)
                    {
                        if (!activating && active) //not already activating and we find start
                        {
                            start = width;
                            activating = true;
                        }
                        else if (activating && !active) //already activating and we find end
                        {
                            _timelineData[guid].Add((start, width));
                            activating = false;
                        }
                    }
                    // A span still open after the last sample is closed at that sample's position.
                    if (activating) //channel is still going but data ended
                    {
                        _timelineData[guid].Add((start, dataSet.Last().on));
                    }
                }
                else
                {
                    _timelineData[guid].Add((double.NaN, double.NaN));
                }
            }
        }
    }
}
