/*
 * Holds the state for an overview strip: a series drawn with a transparent trace style, an X axis,
 * and a selected X range, with an Overview control bound to this instance. Ranges set through
 * SelectedRange raise SelectedRangeChanged. Ranges pushed in from the plots through
 * HandleVisibleRangeChanged update the selection without raising it, so the two sides do not feed
 * each other. Visible range changes on the X axis go to the callback given at construction, and
 * added vertical line annotations are restyled.
 */
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Plotter.ViewModel.Utility;
using System.ComponentModel;
using System.Windows;
using Plotter.ViewModel.Plots;
using System.Windows.Controls;
using Evrelix.Plotter.Utility.Data;
using Plotter.View;
using Plotter.View.Plots.XAxes;
using Plotter.Events;
using SciChart.Charting.Visuals.Events;
using Plotter.View.Plots.YAxes;
using SciChart.Charting.Visuals.Annotations;
using System.Collections.Specialized;

namespace Plotter.ViewModel.PlotControls
{
	class OverviewViewModel : PropertyChangedBase, IHandleVisibleRangeChanges
    {
        public event EventHandler<PlotVisibleRangeChangedEventArgs> SelectedRangeChanged;

        const string TRACE_STYLE_KEY = "TransparentTraceStyle";

        readonly Action<DoubleRange> _updateXRange;

        SingleSurfacePlotXAxis _xaxis;

        /// <summary>
        /// True only while HandleVisibleRangeChanged writes SelectedRange, so a range coming from
        /// the plots is not echoed back as SelectedRangeChanged.
        /// </summary>
        bool isSettingRangeFromPlots = false;
      
      
        public OverviewViewModel(IRenderableSeriesViewModel rsvm, double min, double max,
            Action<DoubleRange> updateXRange)
        {
            _updateXRange = updateXRange;

            XRangeSeries = rsvm;
            // This sets the style key on the series object that was passed in, so the caller's
            // series view model takes this style too.
            XRangeSeries.StyleKey = TRACE_STYLE_KEY;

            OverviewControl = new Overview() { DataContext = this };
        }

        public IRenderableSeriesViewModel XRangeSeries { get; }

        public Color TraceColor { get; }


        public SingleSurfacePlotXAxis XAxis { 
            get => _xaxis; set 
            {
                SetProperty(ref _xaxis, value);
            } 
        }

        public Overview OverviewControl { get; }

        DoubleRange _selectedRange;
        public DoubleRange SelectedRange
        {
            get => _selectedRange;
            set
            {
                SetProperty(ref _selectedRange, value);
                
                if (!isSettingRangeFromPlots)
                {
                    SelectedRangeChanged?.Invoke(this, new PlotVisibleRangeChangedEventArgs(value));
                }
            }
        }

        private void SetAnnotationsStyle(IEnumerable<IAnnotationViewModel> annotations)
        {
            foreach (var annotation in annotations)
            {
                // Only vertical lines are restyled, to a thickness of 2 without a label; other
                // annotation kinds keep their style.
                if (annotation is VerticalLineAnnotationViewModel verticalLine)
                {
                    SetVerticalLineAnnotationStyle(verticalLine);
                }
            }
        }
        private void SetVerticalLineAnnotationStyle(VerticalLineAnnotationViewModel verticalLineAnnotation)
        {
            verticalLineAnnotation.StrokeThickness = 2;
            verticalLineAnnotation.ShowLabel = false;
        }

        private void OnAnnotationsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are styled, so replaced or reset items keep their style. The cast
            // throws if NewItems holds anything that is not an IAnnotationViewModel.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var annotations = e.NewItems.Cast<IAnnotationViewModel>().ToArray();
                SetAnnotationsStyle(annotations);
            }
        }

        public void OnPlotterViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        public void HandleVisibleRangeChanged(double start, double end)
        {
            var range = new DoubleRange(start, end);
            isSettingRangeFromPlots = true;
            SelectedRange = range;
            isSettingRangeFromPlots = false;
        }

        public void OnXAxisVisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
        {
            // A range that is not a DoubleRange reaches the callback as null.
            _updateXRange(e.NewVisibleRange as DoubleRange);
        }
    }
}
