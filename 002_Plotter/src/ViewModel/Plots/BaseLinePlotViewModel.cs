using System.Collections.ObjectModel;
using Plotter.ViewModel.RenderableSeries;
using SciChart.Charting.Model.ChartSeries;

namespace Plotter.ViewModel.Plots;

/// <summary>
/// Applied for plots that have a line display
/// </summary>
public class BaseLinePlotViewModel: BaseSinglePlotViewModel
{
    /// <summary>
    /// Subclasses fill this collection. The constructor shown here leaves it null.
    /// </summary>
    public ObservableCollection<TrignoChannelRenderableSeriesViewModel>RenderableSeriesViewModels { get; protected set; }
    
    /// <summary>
    /// Initializes members for a line plot.
    /// </summary>
    /// <param name="plotIndex">The index of a plot inside the <see cref="Plotter.ViewModel.Line.AnimatedLinePlotViewModel"/>.</param>
    /// <param name="upperBorderVisibility"> The visibility of the plot's upper border.</param>
    public BaseLinePlotViewModel(int plotIndex = 0, bool upperBorderVisibility = true): base(plotIndex, Guid.NewGuid(), upperBorderVisibility){
        // The base constructor already creates Annotations, so this replaces that collection with
        // another empty one.
        Annotations = new ObservableCollection<IAnnotationViewModel>();
    }
}
