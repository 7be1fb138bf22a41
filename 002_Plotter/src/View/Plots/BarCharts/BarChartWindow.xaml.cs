namespace Plotter.View.Plots.BarCharts;

using global::Plotter.ViewModel.Plots;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core;
using SciChart.Core.Extensions;
using SciChart.Data.Model;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for BarChartWindow.xaml.
/// </summary>
public partial class BarChartWindow : Window
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BarChartWindow"/> class.
    /// </summary>
    public BarChartWindow()
    {
        // Builds the DockPanel holding the Close button and the BarChartCollectionsView named
        // Collections.
        this.InitializeComponent();
    }

    /// <summary>
    /// This method handles the Event which is invoked when Close button is clicked.
    /// </summary>
    /// <param name="sender">
    /// sender of this event.
    /// </param>
    /// <param name="e">
    /// Routed Event Arguments.
    /// </param>
    private void OnCloseButtonClick(object sender, RoutedEventArgs e)
    {
        // Wired to the Close button's Click in XAML; closing the window also discards the hosted
        // collections view.
        this.Close();
    }
}
