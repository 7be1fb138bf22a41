/*
 * Runs a floating window that stacks heatmap plots in a grid and can drive them all from one
 * shared color legend. Plots join through AddPlotToView. When at least two plots report the same
 * unit, a shared legend becomes possible and is switched on, which turns off each plot's own
 * legend and pushes the common MinMax to every plot. A MinMax change, set directly or from the
 * legend's event while sharing, clamps a negative minimum to zero and reaches every plot, the
 * legend, Minimum and Maximum. Closing discards the window; reopening builds a new window and
 * legend and re-adds the stored plots.
 */
using Plotter.ViewModel.Plots.Heatmap;
using Plotter.Model;
using Plotter.ViewModel.Annotations;
using SciChart.Charting;
using SciChart.Charting.Model.ChartData;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Extensions;
using SciChart.Data.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using UserControl = System.Windows.Controls.UserControl;

namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    public class HeatmapStackedPlotViewModel : IxdaVik.BaseClasses.PropertyChangedBase
    {
        #region PROPERTIES

        public List<HeatmapPlotViewModel> PlotViewModels { get; protected set; }

        List<double[,]> colorMaps;
        private ObservableCollection<GradientStop> _gradientStops;

        //Window with heatmap that pops up
        private StackedHeatmapPlotWindow _view;
        private bool _isWindowOpen;
        private bool _isLegendEnabled;
        private bool _isLegendPossible;
        private PlotterViewModel _plotterViewModel;

        public int Height { get; set; }
        public int Width { get; set; }

        public bool ShowChannelNames { 
            get; 
            set; 
        }

        public SciChart.Data.Model.DoubleRange MinMax
        {
            get { return _minMax; }
            set
            {
                // A negative minimum is clamped, so (-2, 5) becomes (0, 5); a range with Min 0 or
                // more is used as given.
                DoubleRange newRange;
                if (value.Min < 0)
                {
                    newRange = new DoubleRange(0, value.Max);
                } else
                {
                    newRange = value;
                }

                // Only a different range is applied, and LegendViewModel and PlotViewModels must
                // already exist, which the constructor order ensures.
                if (newRange != _minMax)
                {
                    SetProperty(ref _minMax, newRange, nameof(MinMax));
                    Minimum = newRange.Min;
                    Maximum = newRange.Max;

                    foreach(HeatmapPlotViewModel plotVM in PlotViewModels)
                    {
                        plotVM.MinMax = newRange;
                    }

                    LegendViewModel.SetMinMax(newRange); //update legend on a change
                }
            }
        }

        public bool IsLegendPossible
        {
            get
            {
                return _isLegendPossible;
            }
            set
            {
                // Setting this also forces IsLegendEnabled to the same value, so each
                // AddPlotToView that recomputes it can switch sharing on or off regardless of an
                // earlier ToggleLegend.
                SetProperty(ref _isLegendPossible, value, nameof(IsLegendPossible));
                if (ControlsViewModel != null)
                {
                    ControlsViewModel.IsSharedLegendPossible = value;
                }
                IsLegendEnabled = _isLegendPossible;
            }
        }

        /// <summary>
        /// Turn shared legend on or off
        /// </summary>
        public bool IsLegendEnabled
        {
            get
            {
                return _isLegendEnabled;

            }
            set
            {
                // Sharing turns off every plot's own legend and resets each plot to the shared
                // MinMax; turning sharing off shows each plot's own legend and leaves its range as
                // it is.
                SetProperty(ref _isLegendEnabled, value, nameof(IsLegendEnabled));
                LegendViewModel.IsLegendVisible = value;

                foreach(HeatmapPlotViewModel plotVM in PlotViewModels)
                {
                    plotVM.IsLegendEnabled = !value;

                    //if were off, we need to reset the plot we turn off
                    if (!plotVM.IsLegendEnabled)
                    {
                        plotVM.SetMinMaxWithoutChangingLegend(MinMax);
                    }
                }
                if (ControlsViewModel != null)
                {
                    ControlsViewModel.IsSharedLegend = value;
                }

            }
        }

        public PlotterViewModel PlotterViewModel
        {
            get
            {
                return _plotterViewModel;
            }
            private set
            {
                _plotterViewModel = value;
            }
        }

        /// <summary>
        /// Turn heatmap window (floating) on or off
        /// </summary>
        public bool IsWindowOpen
        {
            get
            {
                return _isWindowOpen;
            }

            set
            {
                // Only the flag and the plotter view model change here; ToggleWindowVisibility
                // does the actual opening and closing.
                _isWindowOpen = value;
                _plotterViewModel.IsHeatmapVisible = value;
            }
        }

        private double _maximum = 0;
        public double Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                SetProperty(ref _maximum, value, nameof(Maximum));
            }
        }

        private double _minimum = 0;
        public double Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                SetProperty(ref _minimum, value, nameof(Minimum));
            }
        }

        private double _workingMax = 0;
        public double WorkingMax
        {
            get
            {
                return _workingMax;
            }
            set
            {
                SetProperty(ref _workingMax, value, nameof(WorkingMax));
            }
        }

        private double _workingMin = 0;
        public double WorkingMin
        {
            get
            {
                return _workingMin;
            }
            set
            {
                SetProperty(ref _workingMin, value, nameof(WorkingMin));
            }
        }

        private DoubleRange _minMax;
        public ColorMapColorPaletteType ColorPaletteType
        {
            get
            {
                // Nothing is stored here; this forwards to ControlsViewModel, which is null until
                // the end of the constructor.
                return ControlsViewModel.ColorPaletteType;
            }
            set
            {
                if (value != ControlsViewModel.ColorPaletteType)
                {
                    ControlsViewModel.ColorPaletteType = value;
                }

            }
        }

        private HeatmapLegendViewModel _legendViewModel;

        public HeatmapLegendViewModel LegendViewModel
        {
            get
            {
                return _legendViewModel;

            } set
            {
                SetProperty(ref _legendViewModel, value, nameof(LegendViewModel));
            }
        }

        private HeatmapControlsViewModel _controlsViewModel;

        public HeatmapControlsViewModel ControlsViewModel
        {
            get
            {
                return _controlsViewModel;
            }
            set
            {
                SetProperty(ref _controlsViewModel, value, nameof(ControlsViewModel));
            }
        }

        #endregion

        #region CTOR 

        public HeatmapStackedPlotViewModel(bool openView, PlotterViewModel vm)
        {
            // The lists come first because the MinMax and IsLegendEnabled setters loop over
            // PlotViewModels, and InitUI must run before MinMax so that LegendViewModel exists;
            // ControlsViewModel comes last, and the earlier setters null-check it. openView is
            // only recorded, and the window is not shown here.
            _gradientStops = new ObservableCollection<GradientStop>();
            colorMaps = new List<double[,]>();
            PlotViewModels = new List<HeatmapPlotViewModel>();
            InitUI();
            _plotterViewModel = vm;
            _isWindowOpen = openView;
            MinMax = new SciChart.Data.Model.DoubleRange(0, 1);
            IsLegendEnabled = true;
            Maximum = 1;
            Minimum = 0;
            ShowChannelNames = false;
            ControlsViewModel = new HeatmapControlsViewModel(this);

        }

        private void InitHeatmapLegend()
        {
            // The legend wraps the current window's legend control, so it is rebuilt whenever the
            // window is.
            LegendViewModel = new HeatmapLegendViewModel(_view.HeatmapLegendView);
            LegendViewModel.OnMinMaxChanged += HeatmapLegend_MinMaxChanged;
        }
        #endregion

        public int NumberOfCharts
        {
            get
            {
                return PlotViewModels.Count;
            }

        }

        private void InitUI()
        {
            // A new window and legend are made on every call, from the constructor and on each
            // reopen; the DataContext is set synchronously on the window's dispatcher.
            _view = new StackedHeatmapPlotWindow();
            InitHeatmapLegend();
            _view.Dispatcher.Invoke(() =>
            {
                _view.DataContext = this;
                return this;
            });
        }

        public void ShowView()
        {
            // Owning the window by the main window centers it over that window, keeps it above it
            // and closes it when the main window closes.
            _view.Owner = System.Windows.Application.Current.MainWindow;
            _view.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            _view.Show();
        }

        public void ToggleWindowVisibility()
        {
            // The flag flips first, and the branch acts on the new value; a closed WPF window
            // cannot be shown again, so reopening builds a new one and re-adds the plots.
            IsWindowOpen = !IsWindowOpen;

            if (_isWindowOpen)
            {
                InitUI();
                AddPlotsToViewAfterClose();

                ShowView();
            }
            else
            {
                _view.Close();
                _plotterViewModel.SetHeatmapButtonToOpenText();
            }
        }

        public void AddPlotToView(HeatmapPlotViewModel plot)
        {
            // Each added plot recomputes whether sharing is possible, which may toggle sharing;
            // the legend takes the newest plot's unit.
            PlotViewModels.Add(plot);

            IsLegendPossible = GetSharedLegendPossiblity();
            LegendViewModel.Units = plot.GetUnit();

            if (PlotViewModels.Count > 1)
            {
                // A second plot switches the grid to two columns, and later plots keep two.
                _view.plotSurfacePanel.Columns = 2;
            }

            _view.plotSurfacePanel.Children.Add(plot.View);
        }

        /// <summary>
        /// One a shared legend is not possible if there are at least
        /// two plots and they are not the same units
        /// </summary>
        private bool GetSharedLegendPossiblity()
        {
            // Units "mV", "mV", "V" return false at the third plot, and a single plot always
            // returns false.
            if (PlotViewModels.Count < 2)
            {
                return false;
            }

            string unit = "";
            foreach (HeatmapPlotViewModel plot in PlotViewModels)
            {
                if (unit == "")
                {
                    unit = plot.GetUnit();
                } else
                {
                    if (plot.GetUnit() != unit)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void AddPlotsToViewAfterClose()
        {
            foreach (HeatmapPlotViewModel plot in PlotViewModels)
            {
                // Each stored plot's view is put into the new window after ResetViewOnClose; the
                // legend's colors and unit are set once per plot, so the last plot's values
                // remain.
                plot.ResetViewOnClose();
                _view.plotSurfacePanel.Children.Add(plot.View);

                //adjust legend colormap
                SetLegendColorMap(new LinearGradientBrush(new GradientStopCollection(plot.ColorPalette.GradientStops)));
                LegendViewModel.Units = plot.GetUnit();
                LegendViewModel.IsLegendVisible = IsLegendEnabled;

                // While sharing, the new shared legend gets the common range; otherwise each
                // plot's own legend gets that plot's range.
                if(IsLegendEnabled)
                {
                    LegendViewModel.MinMax = MinMax;
                } else
                {
                    plot.LegendViewModel.MinMax = plot.MinMax;
                }
            }
        }

        public void SetLegendColorMap(Brush brush)
        {
            // One brush goes to the shared legend and to every per-plot legend, so all of them
            // show the same palette.
            LegendViewModel.SetColorMap(brush);

            foreach (HeatmapPlotViewModel plot in PlotViewModels)
            {
                plot.LegendViewModel.SetColorMap(brush);
            }
        }

        /// <summary>
        /// Make it so either each plot has legend, or turn one shared legend on and off plots, 
        /// off is for when we open floater 
        /// </summary>
        /// <param name="isShared"></param>
        public void ToggleLegend(bool isShared)
        {
            // This routes through IsLegendEnabled, so plots and controls follow; a later
            // AddPlotToView can override it.
            IsLegendEnabled = isShared;
        }

        /// <summary>
        /// Make it so either each floater has shared channel, or not
        /// </summary>
        /// <param name="val"></param>
        public void ToggleChannelNames(bool val)
        {
            // An unchanged value does nothing; otherwise each plot's info flag and channel label
            // annotations follow, and other annotation types are left alone.
            if (val != ShowChannelNames)
            {
                ShowChannelNames = val;

                foreach (HeatmapPlotViewModel plot in PlotViewModels)
                {
                    plot.ChannelInfoOn = ShowChannelNames;
                    foreach(IAnnotationViewModel annoView in plot.Annotations)
                    {
                        if (annoView is HeatmapChannelLabelViewModel)
                        {
                            (annoView as HeatmapChannelLabelViewModel).IsHidden = !ShowChannelNames;

                        }
                    }
                }

                if (ControlsViewModel != null)
                {
                    ControlsViewModel.ShowChannelNames = val;
                }
            }

        }

        /// <summary>
        /// On backend changes update the shared legend
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HeatmapLegend_MinMaxChanged(object sender, HeatmapLegendOnMinMaxChangeEventArgs e)
        {
            // While sharing, legend edits go through MinMax, which clamps the range and passes it
            // to every plot; with sharing off the event is ignored.
            if (IsLegendEnabled)
            {
                MinMax = e.newMinMax;
            }
        }
    }
}
