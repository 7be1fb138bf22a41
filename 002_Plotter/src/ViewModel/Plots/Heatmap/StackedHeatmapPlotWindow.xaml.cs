/*
 * Code-behind for a window that lays heatmap plots out in a grid. After each layout pass it sets
 * the grid's column count and the window size from the number of plots in the panel. On close it
 * calls UserClosedColorMap on the plotter view model held by the data context.
 */
using Plotter.ViewModel.CrossSectional.ColorMap;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.ViewModel.Plots.Heatmap
{
    public partial class StackedHeatmapPlotWindow : Window
    {
        /// <summary>
        /// Plot count the layout was last sized for. It starts at 0, so the first pass with at
        /// least one plot always sets the size.
        /// </summary>
        private int currentPlotCount;

        public StackedHeatmapPlotWindow()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (this.DataContext is HeatmapStackedPlotViewModel viewModel)
            {
                viewModel.PlotterViewModel.UserClosedColorMap();
            }
        }

        private void plotSurfacePanel_LayoutUpdated(object sender, EventArgs e)
        {
            int numPlots = plotSurfacePanel.Children.Count;
            // LayoutUpdated fires often, so sizing runs only when the count changes. This keeps
            // later passes from resetting the size again, and an empty panel is left alone.
            if (numPlots > 0 && numPlots != this.currentPlotCount)
            {
                this.currentPlotCount = numPlots;
                // Seven or more plots use 4 columns and maximize the window instead of setting a
                // fixed size.
                if (numPlots >= 7)
                {
                    this.plotSurfacePanel.Columns = 4;
                    heatmapWindow.WindowState = WindowState.Maximized;
                }
                else if (numPlots >= 5)
                {
                    this.plotSurfacePanel.Columns = 3;
                    heatmapWindow.Width = 1400;
                    heatmapWindow.Height = 975;
                }
                else if (numPlots <= 4)
                {
                    // Example: 3 plots give 2 columns at 1000 by 975, 2 plots give 2 columns at
                    // 1000 by 550, and 1 plot gives 1 column at 600 by 550.
                    this.plotSurfacePanel.Columns = (numPlots == 1) ? 1 : 2;
                    heatmapWindow.Width = (numPlots == 1) ? 600 : 1000;
                    heatmapWindow.Height = (numPlots <= 2) ? 550 : 975;
                }
            }
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
