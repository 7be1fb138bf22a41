namespace Plotter.View.Plots.Heatmap;

using SciChart.Charting.Visuals.RenderableSeries;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for HeatmapLegendView.xaml
/// </summary>
public partial class HeatmapLegendView : UserControl
{
    /// <summary>
    /// Hosts the heatmap colour map inside an expander.
    /// </summary>
    public HeatmapLegendView()
    {
        InitializeComponent();

    }

    /// <summary>
    /// Invoked only once when the <see cref="UserControl"/> is <see cref="UserControl.Loaded"/>
    /// View Model is obtained only once
    /// </summary>
    /// <param name="sender">
    /// the UserControl sending the Loaded event.
    /// </param>
    /// <param name="e">
    /// Event Handler passed <see cref="RoutedEventArgs"/>.
    /// </param>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {

        // Reads the data context once on Loaded; nothing else depends on it here.
        var dc = this.DataContext;

    }

}
