namespace Plotter.View.Plots.BarCharts;

using global::Plotter.ViewModel.Plots;
using global::Plotter.ViewModel.RenderableSeries;
using IxdaVik.Controls;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core;
using SciChart.Data.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

/// <summary>
/// Interaction logic for BarChartCollectionsView.xaml.
/// </summary>
public partial class BarChartCollectionsView : DispatcherTimerUserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="BarChartCollectionsView"/> class.
    /// </summary>
    public BarChartCollectionsView()
    {
        // Builds the empty grid declared in XAML; timer behaviour comes from
        // DispatcherTimerUserControl.
        this.InitializeComponent();
    }
}
