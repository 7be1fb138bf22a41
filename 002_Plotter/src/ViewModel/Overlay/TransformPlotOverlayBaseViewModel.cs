/*
 * Base overlay that lets the user pick a component and one of its channels, then plots that
 * channel with a legend, a title and optional range-selection and horizontal-line annotations.
 * Control flows as a chain: the constructor selects the first component; the SelectedComponent
 * setter refills PlotterChannels and selects the first channel; the SelectedChannel setter sets
 * Units and rebuilds the plot through PopulatePlot. Subclasses adapt it by overriding the two
 * filter methods, the two Should flags or PopulatePlot. Plot data comes from the shared
 * PlotDataDepot instance.
 */
using Evrelix.Plotter.Utility.PlotData;
using Evrelix.Plotter.ViewModel.Annotations;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.MVVM.Overlay;
using Plotter.Model;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.Plots;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Plotter.ViewModel.Overlay
{
	public class TransformPlotOverlayBaseViewModel : PropertyChangedBase, IOverlayContent
	{
		private string _units;
		private IPlotterComponent _selectedComponent;
		private IPlotterChannel _selectedChannel;
		private DefaultLinePlotViewModel _plotViewModel;
		/// <summary>
		/// The shared depot instance, exposed to subclasses for their own data lookups.
		/// </summary>
		protected PlotDataDepot _dataDepot;
        /// <summary>
        /// These flags are read on every PopulatePlot call, so overrides take effect on the next
        /// rebuild.
        /// </summary>
        public virtual bool ShouldAddRangeAnnotations { get; set; } = true;
        public virtual bool ShouldAddHorizontalLineAnnotation { get; set; } = true;

        public TransformPlotOverlayBaseViewModel(List<IPlotterComponent> plotterComponents)
        {
			_dataDepot = PlotDataDepot.Instance;

			// This virtual call runs from the base constructor, before any derived constructor
			// body, so an override cannot rely on fields that the derived class sets there.
			PlotterComponents = FilterPlotterComponents(plotterComponents);
			PlotterChannels = new ObservableCollection<IPlotterChannel>();
			RangeSelectionViewModel = new RangeSelectionAnnotationViewModel();
			HorizontalLineViewModel = new HorizontalLineViewModel();
            
            // An empty component list yields null, which the setter ignores, so no channel is
            // selected and no plot is built.
            SelectedComponent = System.Linq.Enumerable.FirstOrDefault<IPlotterComponent>(PlotterComponents);
            CloseCommand = new DelegateCommand(OnClose);
        }

        public List<IPlotterComponent> PlotterComponents { get; }
        public ObservableCollection<IPlotterChannel> PlotterChannels { get; }
        public IPlotterComponent SelectedComponent
        {
            get => _selectedComponent;
            set
            {
                // Null and the current value are ignored, so reselecting the same component does
                // not clear or rebuild anything.
                if (value != null && _selectedComponent != value)
                {
                    _selectedComponent = value;
                    // If the new component has null Channels, the previous channel list is left in
                    // place.
                    if (_selectedComponent?.Channels != null)
                    {
                        PlotterChannels.Clear();
                        var filteredComponentChannels = FilterComponentChannels(_selectedComponent.Channels);
                        foreach (var channel in filteredComponentChannels)
                        {
                            PlotterChannels.Add(channel);
                        }
                    }
                    // Selecting the first channel triggers the plot rebuild. If it equals the
                    // current channel or the list is empty, the setter ignores it and the old plot
                    // stays.
                    SelectedChannel = System.Linq.Enumerable.FirstOrDefault<IPlotterChannel>(PlotterChannels);
                    RaisePropertyChanged("SelectedComponent");
                }
            }
        }


        public IPlotterChannel SelectedChannel
        {
            get => _selectedChannel;
            set
            {
                // The same guard applies here, so the plot is rebuilt only when a different,
                // non-null channel is chosen.
                if (value != null && _selectedChannel != value)
                {
                    _selectedChannel = value;
                    Units = _selectedChannel.Unit;
                    PopulatePlot();
                    RaisePropertyChanged("SelectedChannel");
                }
            }
        }

        public string Units
        {
            get => _units;
            set => SetProperty(ref _units, value);
        }

        public DefaultLinePlotViewModel PlotViewModel
        {
            get => _plotViewModel;
            set => SetProperty(ref _plotViewModel, value);
        }

        public RangeSelectionAnnotationViewModel RangeSelectionViewModel { get; }
		public HorizontalLineViewModel HorizontalLineViewModel { get; }

		protected virtual List<IPlotterComponent> FilterPlotterComponents(List<IPlotterComponent> allPlotterComponents)
		{
			return allPlotterComponents;
		}

		protected virtual List<IPlotterChannel> FilterComponentChannels(List<IPlotterChannel> allComponentChannels)
		{
			return allComponentChannels;
		}

        public virtual void PopulatePlot()
        {
            // A fresh plot view model replaces the old one on each call, so annotations from the
            // previous channel do not accumulate.
            PlotViewModel = new DefaultLinePlotViewModel(_dataDepot.XMax) { YAxisTitle = _selectedChannel.Unit };

            // A theme of "LightMode" gets LM_COLOR; any other theme value gets DM_COLOR.
            String themeStr = (String)Application.Current.Resources["Theme"];
            var channelRenderableSeries = new TrignoChannelRenderableSeriesViewModel
            {
                ChannelGuid = _selectedChannel.Guid,
                YAxisId = PlotViewModel.YAxisId,
                StrokeThickness = 1,
                Stroke = (Color)ColorConverter.ConvertFromString(themeStr == "LightMode" ? LM_COLOR : DM_COLOR),
                DataSeries = _dataDepot.GetDataSeries(_selectedChannel.Guid),
            };

            // The series must be added before the legend, because AddTitleLegendAnnotations reads
            // RenderableSeriesViewModels[0].Stroke.
            PlotViewModel.RenderableSeriesViewModels.Add(channelRenderableSeries);
            AddTitleLegendAnnotations();

            if (ShouldAddRangeAnnotations)
            {
                AddRangeAnnotations();
            }

            if (ShouldAddHorizontalLineAnnotation)
            {
                AddHorizontalLineAnnotation();
            }
        }

        private const string DM_COLOR = "#67ff90";
        private const string LM_COLOR = "#008223";

        private void AddTitleLegendAnnotations()
        {
            var titleLegendAnnotationVm = new PlotLegendViewModel
            {
                YAxisId = PlotViewModel.YAxisId,
                Y1 = 0
            };

            // The legend swatch is built from the series' own stroke, so it matches the plotted
            // line colour.
            titleLegendAnnotationVm.LegendLabels.Add(
                new PlotLegendChannelLabelViewModel(_selectedChannel.Guid, _selectedChannel.Name, new SolidColorBrush(PlotViewModel.RenderableSeriesViewModels[0].Stroke.Value), PlotViewModel.RenderableSeriesViewModels[0])
            );

            PlotViewModel.Annotations.Add(titleLegendAnnotationVm);

            // The title shows the selected component's name.
            PlotViewModel.Annotations.Add(new PlotTitleViewModel(_selectedComponent.Name)
            {
                YAxisId = PlotViewModel.YAxisId
            });
        }

        private void AddRangeAnnotations()
        {
            // Passes the current RangeSelection, so a range chosen before the rebuild is drawn
            // again on the new plot.
            var rangeAnnotations = RangeSelectionViewModel.GetAnnotations(PlotViewModel.YAxisId, RangeSelectionViewModel?.RangeSelection);
            foreach (var annotation in rangeAnnotations)
            {
                PlotViewModel.Annotations.Add(annotation);
            }
        }

        private void AddHorizontalLineAnnotation()
        {
            // The line is placed at the middle Y value that the depot reports for the selected
            // channel.
            var middleYValue = _dataDepot.GetMiddleYValue(SelectedChannel.Guid);
            PlotViewModel.Annotations.Add(HorizontalLineViewModel.GetAnnotation(PlotViewModel.YAxisId, middleYValue));

        }

        public ICommand CloseCommand { get; }
        /// <summary>
        /// Lets subclasses dismiss the overlay the same way CloseCommand does.
        /// </summary>
        protected void RequestClose()
        {
            CloseRequested?.Invoke(this, new OverlayCloseRequestedEventArgs());
        }
        private void OnClose(object arg)
        {
            RequestClose();
        }

        public event EventHandler<OverlayCloseRequestedEventArgs> CloseRequested;

        public void Load()
        {

        }
    }
}
