/*
 * A user control whose constructor only loads the layout defined in its XAML markup.
 */
namespace Plotter.View.Plots.BarCharts;

using global::Plotter.ViewModel.Plots;
using global::Plotter.ViewModel.RenderableSeries;
using SciChart.Charting;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core.Extensions;
using SciChart.Data.Model;
using System.Runtime;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for TimelineStripeChart.xaml.
/// </summary>
public partial class TimelineStripeChart : UserControl
{
    /// <summary>
    /// Parameterless, so the control can be created directly from XAML markup.
    /// </summary>
    public TimelineStripeChart()
    {
        // Builds the elements declared in the markup; fields for named elements stay null until
        // this call runs.
        this.InitializeComponent();
    }
}
