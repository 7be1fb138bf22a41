/*
 * Lays out several single-surface plots as rows of a grid inside a MultiSurfaceStackedPlot view,
 * with a grid splitter in each plot's row when there is more than one plot. Setting NumberOfCharts
 * creates a Y axis and a plot for each index, hosts each plot's view in a new container, shows the
 * X axis only on the last plot, and rebuilds the grid rows. SetRowDefinitions gives rows equal
 * height, except that the last row is taller when its X axis shows; when a plot is expanded, it
 * uses a single full-height row instead. Annotations and renderable series are routed to Plots by
 * index.
 */
using Plotter.Events;
using Plotter.View.Plots;
using Plotter.View.Plots.YAxes;
using Plotter.View.UserControls.Splitters;
using Plotter.ViewModel.Annotations;
using Plotter.ViewModel.CrossSectional.BigNumber;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting.Model.ChartSeries;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.ViewModel.Plots
{
    public class MultiSurfaceStackedPlotViewModel : BaseStackedPlotViewModel
    {
        /// <summary>
        /// Plain backing field; the setter does the layout work and raises no change notification.
        /// </summary>
        private int _numberOfCharts;

        public MultiSurfaceStackedPlotViewModel(string name, string plotTitle, CustomViewportManager viewportManager, PlotFactory plotFactory) : base(name, plotTitle, viewportManager, plotFactory)
        {
            View = new MultiSurfaceStackedPlot()
            {
                DataContext = this
            };

        }


        public event EventHandler<PlotterPlotConfigurationChangedEventArgs> PlotConfigurationChanged;

        public override int NumberOfCharts
        {
            get { return _numberOfCharts; }
            set
            {
                _numberOfCharts = value;

                // Now update the plot surface
                for (int i = 0; i < _numberOfCharts; i++)
                {
                    // Axis, plot and container are created per index from 0 to value - 1.
                    // AddPlotToStack(i) comes from the base class, and the overload taking a view
                    // model hosts its result.
                    SingleSurfacePlotYAxis yAxis = CreateNewYAxis(i);

                    SingleSurfacePlotViewModel yPlot = AddPlotToStack(i);
                    yPlot.AddYAxis(yAxis);

                    AddPlotToStack(yPlot);
                }

                // With several plots, every X axis is collapsed and expanding is enabled, then
                // only the last X axis is shown; a single plot just shows its X axis.
                if (Plots.Count > 0)
                {
                    // Reset visibility for all
                    if (Plots.Count > 1)
                    {
                        for (int i = 0; i < Plots.Count; i++)
                        {
                            Plots[i].XAxisVisibility = Visibility.Collapsed;
                            Plots[i].IsExpandEnabled = true;
                        }

                        // Set last chart to be visible
                        Plots.Last().XAxisVisibility = Visibility.Visible;
                    }
                    else
                    {
                        Plots[0].XAxisVisibility = Visibility.Visible;
                    }
                }
                // Runs after visibility is final, because SetRowDefinitions sizes the last row
                // from the last plot's XAxisVisibility.
                SetRowDefinitions();
            }
        }

        public ObservableCollection<BigNumberViewModel> BigNumberPlots { get; }

        /// <summary>
        /// Rebuilds the panel's children from Plots in order, putting each plot in a new container.
        /// </summary>
        public override void AddAllPlotsToStack()
        {
            (View as MultiSurfaceStackedPlot).plotSurfacePanel.Children.Clear();
            foreach (SingleSurfacePlotViewModel p in Plots)
            {
                AddPlotToStack(p);
                SetRowDefinitions();
            }
        }

        /// <summary>
        /// The grid row comes from PlotIndex, so each plot lands in its own row whatever the order
        /// of calls.
        /// </summary>
        private void AddPlotToStack(SingleSurfacePlotViewModel viewModel)
        {
            var container = new PlotContainer();

            container.SetValue(Grid.RowProperty, viewModel.PlotIndex);

            // A WPF element can have only one parent, so the view is removed from its previous
            // container before it is added to the new one.
            if (viewModel.Container != null)
            {
                viewModel.Container.plotContainerContainer.Children.Clear();
            }
            container.plotContainerContainer.Children.Clear();
            container.plotContainerContainer.Children.Add(viewModel.View);
            viewModel.Container = container;

            (View as MultiSurfaceStackedPlot).plotSurfacePanel.Children.Add(container);

            // Counts Plots at call time; the splitter shares the container's row.
            if (Plots.Count > 1)
            {
                PlotContainerRowsGridSplitter gridSplitter = new PlotContainerRowsGridSplitter();
                gridSplitter.SetValue(Grid.RowProperty, viewModel.PlotIndex);
                (View as MultiSurfaceStackedPlot).plotSurfacePanel.Children.Add(gridSplitter);
            }
        }


        /// <summary>
        /// Relays a plot configuration change to this class's subscribers, keeping the original
        /// sender.
        /// </summary>
        private void OnPlotConfigurationChanged(object sender, PlotterPlotConfigurationChangedEventArgs e)
        {
            PlotConfigurationChanged?.Invoke(sender, e);
        }

        protected override void AddAnnotationToPlot(int plotIndex, IAnnotationViewModel annotation)
        {
            Plots[plotIndex].Annotations.Add(annotation);
        }

        /// <summary>
        /// The callback receives the plot's annotations and picks one; returning null removes
        /// nothing.
        /// </summary>
        public override void RemoveAnnotationFromPlot(int plotIndex, Func<IEnumerable<IAnnotationViewModel>, IAnnotationViewModel?> getAnnotationToRemove)
        {
            var annotationViewModels = Plots[plotIndex].Annotations;
            var annotationToRemove = getAnnotationToRemove(annotationViewModels);
            if (annotationToRemove != null)
            {
                annotationViewModels.Remove(annotationToRemove);
            }
        }

        /// <summary>
        /// Appends to the plot's existing series without clearing them.
        /// </summary>
        protected override void ApplyRenderableSeriesToPlot(int plotIndex, List<IRenderableSeriesViewModel> renderableSeriesList)
        {
            foreach (IRenderableSeriesViewModel rs in renderableSeriesList)
            {
                Plots[plotIndex].RenderableSeriesViewModels.Add(rs);
            }
        }

        protected override PlotLegendViewModel CreateNewPlotLegend(int rowIndex)
        {
            return new PlotLegendViewModel()
            {
                PlotIndex = rowIndex,
                Y1 = 0
            };
        }

        /// <summary>
        /// Example: three charts with the last X axis visible give heights 1*, 1* and 1.25*, with a
        /// minimum of 45 on the last row, so the last row takes 1.25 / 3.25 of the space. With
        /// NumberOfCharts at 0 and no plot expanded, the existing rows are left untouched.
        /// </summary>
        public override void SetRowDefinitions()
        {
            // Only one plot should be visible
            if (IsPlotExpanded)
            {
                (View as MultiSurfaceStackedPlot).plotSurfacePanel.RowDefinitions.Clear();
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                (View as MultiSurfaceStackedPlot).plotSurfacePanel.RowDefinitions.Add(rowDefinition);
                return;
            }


            if (NumberOfCharts > 0)
            {
                (View as MultiSurfaceStackedPlot).plotSurfacePanel.RowDefinitions.Clear();
                
                for (int i = 0; i < NumberOfCharts; i++)
                {
                    RowDefinition rowDefinition = new RowDefinition();
                    bool addedXAxis = false;

                    // Check last surface = should always have XAxis
                    if (i == NumberOfCharts - 1)
                    {
                        // Reads the last entry of Plots, not Plots[NumberOfCharts - 1], and sets
                        // its ShowXAxis to match its visibility.
                        SingleSurfacePlotViewModel lastPlot = Plots[Plots.Count - 1];
                        if (lastPlot.XAxisVisibility == Visibility.Visible)
                        {
                            addedXAxis = true;
                            lastPlot.ShowXAxis = true;
                            rowDefinition.Height = new GridLength(1.25d, GridUnitType.Star);
                        }
                        else
                        {
                            lastPlot.ShowXAxis = false;
                        }
                    }

                    if (!addedXAxis)
                    {
                        rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                        (View as MultiSurfaceStackedPlot).plotSurfacePanel.RowDefinitions.Add(rowDefinition);
                    }
                    else
                    {
                        // Add the x axis height
                        rowDefinition.MinHeight = 45;
                        (View as MultiSurfaceStackedPlot).plotSurfacePanel.RowDefinitions.Add(rowDefinition);
                    }
                }
            }
        }
    }

}
