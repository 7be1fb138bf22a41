namespace Plotter.View.Plots.DonutChart;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for StackedDonutChart.xaml.
/// </summary>
public partial class StackedDonutChart : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="StackedDonutChart"/> class.
    /// </summary>
    public StackedDonutChart()
    {
        // Builds the donutsGrid declared in XAML.
        this.InitializeComponent();
    }
}
