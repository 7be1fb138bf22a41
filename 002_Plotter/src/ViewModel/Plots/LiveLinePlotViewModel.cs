/*
 * Configures a line plot for live streaming. It uses the same zoom and pan settings as the static
 * line plot, but its windowed viewport is collecting from the start, with an initial X range from
 * 0 to initialWindowX (10 by default).
 */
using Plotter.ViewModel.RenderableSeries;
using Plotter.ViewModel.ViewportManagers;
using SciChart.Charting;
using SciChart.Charting.ChartModifiers;
using SciChart.Data.Model;
using System.Collections.ObjectModel;
using System.Windows;

namespace Plotter.ViewModel.Plots
{
    public class LiveLinePlotViewModel : BaseLinePlotViewModel
    {
        public LiveLinePlotViewModel(double initialWindowX=10) : base(0, true)
        {
            IsCursorModifierEnabled = false;
            IsMouseWheelZoomEnabled = true;
            IsRubberZoomEnabled = true;
            IsRubberZoomXAxisOnly = false;
            IsYDragEnabled = true;
            IsYPanEnabled = false;
            IsZoomExtentsEnabled = true;
            IsZoomPanEnabled = true;
            MouseWheelZoomActionType = ActionType.Zoom;
            MouseWheelZoomXyDirection = XyDirection.XDirection;
            ViewportManager = new WindowedViewportManager(initialWindowX);
            ViewportManager.IsCollecting = true;
            RenderableSeriesViewModels = new ObservableCollection<TrignoChannelRenderableSeriesViewModel>();
            XAxisVisibleRange = new DoubleRange(0.0, initialWindowX);
            XAxisVisibility = Visibility.Visible;
            ZoomPanExecuteOn = ExecuteOn.MouseLeftButton;
            ZoomPanXyDirection = XyDirection.XyDirection;
            // A fixed id, so every instance uses the same Y axis id.
            YAxisId = "dfID";
            ContextMenuVisibility = false;
         }
        /// <summary>
        /// Delegates to the viewport manager created in the constructor.
        /// </summary>
        public void GoToLiveTrace()
        {
            ViewportManager.GoToLiveTrace();
        }
        
    }
}
