namespace Plotter.View.Plots.Heatmap;

using IxdaVik.Controls;
using Microsoft.Xaml.Behaviors;
using Plotter.ViewModel.CrossSectional.ColorMap;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.RenderableSeries;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

/// <summary>
/// Interaction logic for HeatmapPlot.xaml.
/// </summary>
/// <remarks>
/// Based on the V6 Heatmap Application Example
/// </remarks>
public partial class HeatmapPlot : DispatcherTimerUserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="HeatmapPlot"/> class.
    /// </summary>
    public HeatmapPlot(HeatmapPlotViewModel dataContext, int plotIndex = -1)
    {
        // InitializeComponent runs before DataContext is assigned, so the named parts exist before
        // bindings resolve.
        this.InitializeComponent();
        this.DataContext = dataContext;
    }

    /// <summary>
    /// This handler handles the Event when the plot container changes its size,
    /// where the PlotControl of Heatmap is adjusted to the Height and Width.
    /// </summary>
    /// <param name="sender">
    /// The element whose <see cref="FrameworkElement.SizeChanged"/> event was raised.
    /// </param>
    /// <param name="e">
    /// event Addiitonal parameter
    /// </param>
    private void Element_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The sender is expected to be a FrameworkElement; the handler is attached to
        // plotContainer.
        FrameworkElement element = sender as FrameworkElement;
        // Size is taken from the shorter side so the border stays square; when the container is
        // taller than wide, the width minus the legend width sets that side.
        if (element.ActualHeight > element.ActualWidth)
        {
            // Example: ActualWidth 400, legend 60, border 1 gives a plot side of 334 and a border
            // side of 335.
            this.plotSurface.Height = this.ActualWidth - this.HeatmapLegendView.ActualWidth - MaizeBorder.BorderThickness.Top - 5;
            this.plotSurface.Width = this.ActualWidth - this.HeatmapLegendView.ActualWidth - MaizeBorder.BorderThickness.Right - 5;
            this.MaizeBorder.Height = this.ActualWidth - this.HeatmapLegendView.ActualWidth - 5;
            this.MaizeBorder.Width = this.ActualWidth - this.HeatmapLegendView.ActualWidth - 5;
        }
        else
        {

            // When wide, the height sets the square side, and the legend sits in its own Auto
            // column.
            this.plotSurface.Width = this.ActualHeight - MaizeBorder.BorderThickness.Right - 5;
            this.plotSurface.Height = this.ActualHeight - MaizeBorder.BorderThickness.Top - 5;
            this.MaizeBorder.Height = this.ActualHeight - 5;
            this.MaizeBorder.Width = this.ActualHeight - 5;
        }
        // ActualHeight is read before layout applies the new Height, so the legend follows the
        // previous border height until the next pass.
        this.HeatmapLegendView.Height = MaizeBorder.ActualHeight;


    }




}
