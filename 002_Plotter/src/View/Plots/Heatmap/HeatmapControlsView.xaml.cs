namespace Plotter.View.Plots.Heatmap;

using System.Windows.Controls;

/// <summary>
/// Interaction logic FOR HeatmapControlsView.xaml.
/// </summary>
public partial class HeatmapControlsView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="HeatmapControlsView"/> class.
    /// </summary>
    /// <remarks>
    /// No Manual Implementation.
    /// </remarks>
    public HeatmapControlsView()
    {
        // Builds the empty Grid declared in XAML.
        this.InitializeComponent();
    }
}
