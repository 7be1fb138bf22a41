namespace Plotter.View.Plots.DonutChart;

using System.Windows.Controls;

/// <summary>
/// Interaction logic for DonutAxisView.xaml.
/// </summary>
public partial class DonutAxisView : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DonutAxisView"/> class.
    /// </summary>
    /// <remarks>
    /// No Manual Implementation.
    /// </remarks>
    public DonutAxisView()
    {
        // Builds the axisLineGrid declared in XAML.
        this.InitializeComponent();
    }
}
