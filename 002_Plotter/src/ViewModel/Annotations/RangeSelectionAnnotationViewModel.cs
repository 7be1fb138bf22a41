/*
 * Manages a selectable time range on a chart as three annotations, a highlighted region and start
 * and end vertical lines, kept in step with StartTime and EndTime. The default range is derived
 * from PlotDataDepot's XMax at construction. GetAnnotations must run before the commands or drags
 * are used, because it creates the annotation objects and hooks their drag events. Dragging the
 * band or either line updates the times and then moves the other annotations, and both time
 * setters keep StartTime no greater than EndTime by swapping.
 */
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using Evrelix.Plotter.Utility.PlotData;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SciChart.Charting.Themes;
using Evrelix.Plotter.Properties;
using Evrelix.Plotter.ViewModel.Annotations;

namespace Plotter.ViewModel.Annotations
{
    public class RangeSelectionAnnotationViewModel : PropertyChangedBase
    {
        private VerticalLineViewModel _startLineAnnotation;
        private VerticalLineViewModel _endLineAnnotation;
        private IndicatorRegionHighlightViewModel _regionAnnotation;
        private double _startTime;
        private double _endTime;
        /// <summary>
        /// Captured once at construction, so it does not follow later changes to XMax.
        /// </summary>
        private readonly double _maxEndTime;
        private bool _rangeSelection;

        protected PlotDataDepot _dataDepot;

        public RangeSelectionAnnotationViewModel()
        {
            _dataDepot = PlotDataDepot.Instance;
            _maxEndTime = _dataDepot.XMax;
            // Insets the range by 15% on each side; for example, XMax 10 gives a start of 1.5 and
            // an end of 8.5.
            _startTime = Math.Round(_dataDepot.XMax * 0.15, 2);
            _endTime = Math.Round(_dataDepot.XMax - _startTime, 2);

            RangeSelectionChangedCommand = new DelegateCommand(OnRangeSelectionChanged);
            LostFocusCommand = new DelegateCommand(OnLostFocus);
        }

        public ICommand RangeSelectionChangedCommand { get; }
        public ICommand LostFocusCommand { get; }

        public double StartTime
        {
            get => _startTime;
            set
            {
                value = Math.Round(value, 2);
                // A start past the end swaps the two. With 2..5, setting 7 first makes EndTime 7
                // and then StartTime 5, giving 5..7.
                if (value > _endTime)
                {
                    var newStart = value;
                    var newEnd = _endTime;
                    EndTime = newStart; // Update EndTime via property setter
                    _startTime = newEnd;  // Set backing field directly
                }
                else
                {
                    _startTime = value;
                }
                RaisePropertyChanged(nameof(StartTime));
            }
        }

        public double EndTime
        {
            get => _endTime;
            set
            {
                value = Math.Round(value, 2);
                // Mirrors StartTime. With 2..5, setting EndTime to 1 makes StartTime 1 and then
                // EndTime 2, giving 1..2.
                if (value < _startTime)
                {
                    var newEnd = value;
                    var newStart = _startTime;
                    StartTime = newEnd; // Update StartTime via property setter
                    _endTime = newStart; // Set backing field directly
                }
                else
                {
                    _endTime = value;
                }
                RaisePropertyChanged(nameof(EndTime));
            }
        }

        public bool RangeSelection
        {
            get => _rangeSelection;
            set => base.SetProperty(ref _rangeSelection, value, nameof(RangeSelection));
        }

        public double MaxEndTime
        {
            get => _maxEndTime;
        }

        public IEnumerable<IAnnotationViewModel> GetAnnotations(string yAxisId, bool? rangeSelection = null)
        {
            // A null argument means false, which hides the annotations; the backing field is
            // written directly, so no RangeSelection change is raised.
            _rangeSelection = rangeSelection.GetValueOrDefault();
            InitializeAnnotations(yAxisId);

            return new List<IAnnotationViewModel>
            {
                _regionAnnotation,
                _startLineAnnotation,
                _endLineAnnotation,
            };
        }

        /// <summary>
        /// Each call replaces all three annotations with new ones placed at the current times; the
        /// handlers stay attached to the previous objects.
        /// </summary>
        private void InitializeAnnotations(string yAxisId)
        {
            _regionAnnotation = new IndicatorRegionHighlightViewModel(StartTime, EndTime)
            {
                YAxisId = yAxisId,
                IsHidden = !RangeSelection,
            };
            _startLineAnnotation = new VerticalLineViewModel(yAxisId, Resources.Start, StartTime)
            {
                ShowLabel = false,
                IsHidden = !RangeSelection,
            };
            _endLineAnnotation = new VerticalLineViewModel(yAxisId, Resources.End, EndTime)
            {
                ShowLabel = false,
                IsHidden = !RangeSelection,
            };

            _regionAnnotation.XValuesChangedEvent += HighlightDrag;
            _startLineAnnotation.DragDelta += VerticalLineDrag;
            _endLineAnnotation.DragDelta += VerticalLineDrag;
        }

        private void HighlightDrag(object sender, EventArgs args)
        {
            // When the band moves past the old EndTime, EndTime is set first so neither setter
            // swaps against a stale value.
            var bandX1 = (double)_regionAnnotation.X1;
            var bandX2 = (double)_regionAnnotation.X2;
            var bandStart = Math.Min(bandX1, bandX2);
            var bandEnd = Math.Max(bandX1, bandX2);
            // With 2..5 and the band dragged to 6..9, EndTime becomes 9 and then StartTime becomes
            // 6. Setting StartTime first would swap against the old end and leave 5..9.
            if (bandStart > EndTime)
            {
                EndTime = bandEnd;
                StartTime = bandStart;
            }
            else
            {
                StartTime = bandStart;
                EndTime = bandEnd;
            }

            // The lines snap to the rounded times that the setters stored.
            _startLineAnnotation.X1 = Math.Min(StartTime, EndTime);
            _endLineAnnotation.X1 = Math.Max(StartTime, EndTime);
        }

        private void OnRangeSelectionChanged(object arg)
        {
            // Visibility follows the current RangeSelection value; the command argument is not
            // used.
            _startLineAnnotation.IsHidden = !RangeSelection;
            _endLineAnnotation.IsHidden = !RangeSelection;
            _regionAnnotation.IsHidden = !_rangeSelection;
        }

        private void OnLostFocus(object args)
        {
            // Moves the lines and the region to the current StartTime and EndTime.
            UpdateVerticalLines();
        }

        private void VerticalLineDrag(object sender, AnnotationDragDeltaEventArgs e)
        {
            // Both line positions are read and ordered, so dragging the start line past the end
            // line still produces an ordered range; the region then follows.
            var startTime = (double)_startLineAnnotation.X1;
            var endTime = (double)_endLineAnnotation.X1;

            StartTime = Math.Min(startTime, endTime);
            EndTime = Math.Max(startTime, endTime);

            _regionAnnotation.X1 = StartTime;
            _regionAnnotation.X2 = EndTime;
        }

        private void UpdateVerticalLines()
        {
            // The lines take the minimum and maximum so they stay ordered, while the region takes
            // the times directly.
            _startLineAnnotation.X1 = Math.Min(StartTime, EndTime);
            _endLineAnnotation.X1 = Math.Max(StartTime, EndTime);

            _regionAnnotation.X1 = StartTime;
            _regionAnnotation.X2 = EndTime;
        }
    }
}
