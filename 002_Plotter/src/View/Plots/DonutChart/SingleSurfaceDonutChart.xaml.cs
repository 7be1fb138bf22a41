namespace Plotter.View.Plots.DonutChart;

using SciChart.Charting;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.RenderableSeries;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

/// <summary>
/// Interaction logic for SingleSurfaceDonutChart.xaml
/// </summary>
/// <remarks>
/// Based on the V6 Performance Charts- Donut Surface Chart
/// </remarks>
public partial class SingleSurfaceDonutChart : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SingleSurfaceDonutChart"/> class.
    /// </summary>
    public SingleSurfaceDonutChart()
    {
        // Builds the plotContainer grid declared in XAML; no series or axes are added in code.
        this.InitializeComponent();
    }
}
