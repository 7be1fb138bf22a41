/*
 * Backs the heatmap's color legend. It holds units, visibility and a value range, and pushes the
 * range and color map onto the legend control through that control's dispatcher. Range changes
 * made through MinMax are reported by OnMinMaxChanged, which HeatmapPlotViewModel subscribes to
 * and turns into its own range change.
 */
using Plotter.View.Plots.Heatmap;
using SciChart.Data.Model;
using System;
using System.Windows.Media;
using System.Windows.Threading;

namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public class HeatmapLegendOnMinMaxChangeEventArgs : EventArgs
    {
        public DoubleRange newMinMax { get; set; }
    }

    public class HeatmapLegendViewModel : IxdaVik.BaseClasses.PropertyChangedBase
    {
        private HeatmapLegendView _view;
        private string _units;
        private DoubleRange _minMax;
        private double _min;
        private double _max;
        private bool _visibility;


        public HeatmapLegendViewModel(HeatmapLegendView view)
        { 
            View = view; 
        }

        public HeatmapLegendView View
        {
            get => _view;
            set
            {
                _view = value;
            }
        }

        public string Units 
        {
            get => _units;
            set => SetProperty(ref _units, value);
        }

        public DoubleRange MinMax
        {
            get => _minMax;
            set
            {
                // Equal ranges and empty ranges (Min == Max) are dropped without raising the
                // event; for example, (10, 10) leaves the stored range as it was.
                if (_minMax == value) return;
                
                DoubleRange setVal;
                if (value.Min == value.Max) return;
                else if (value.Min < 0) setVal = new DoubleRange(0, value.Max); // we must cap the minimum at zero
                else setVal = value;

                SetProperty(ref _minMax, setVal);
                // The event carries the stored range, so a capped (-5, 40) is reported as (0, 40).
                OnMinMaxChanged.Invoke(this, new HeatmapLegendOnMinMaxChangeEventArgs() { newMinMax = MinMax });
            }
        }

        public double Minimum
        {
            get => _min;
            set => SetProperty(ref _min, value);
        }

        public double Maximum
        {
            get => _max;
            set => SetProperty(ref _max, value);
        }

        public void SetColorMap(Brush brush)
        {
            _view.Dispatcher.Invoke(() => _view.HeatmapLegend.ColorMap = brush);
        }

        public bool IsLegendVisible 
        {
            get => _visibility;
            set => SetProperty(ref _visibility, value);
        }

        public event EventHandler<HeatmapLegendOnMinMaxChangeEventArgs> OnMinMaxChanged;

        public void SetMinMax(DoubleRange range) {
            // The control is updated synchronously on its own thread before the bound properties
            // are set. Minimum and Maximum copy the raw range, so they can differ from MinMax when
            // MinMax capped or dropped it.
            _view.Dispatcher.Invoke(() => _view.HeatmapLegend.MinimumMaximum = range);
            MinMax = range;
            Minimum = range.Min;
            Maximum = range.Max;
        }
    }
}
