/*
 * View model for the heatmap controls that starts from the stacked plot's legend and channel-name
 * state and forwards legend and channel-name changes to it through ToggleLegend and
 * ToggleChannelNames. The palette and the shared-legend-possible flag are only stored and notified
 * here and are not forwarded to the plot.
 */
using IxdaVik.BaseClasses;

namespace Plotter.ViewModel.CrossSectional.ColorMap
{
    /// <summary>
    /// The heatmap window's controls: palette, shared legend and channel names. A change made in
    /// the controls is handed on to the stacked heatmap.
    /// </summary>
    public class HeatmapControlsViewModel : PropertyChangedBase
    {
        private readonly HeatmapStackedPlotViewModel _stackedPlot;
        /// <summary>
        /// Not read from the plot, so it starts at the enum's default value.
        /// </summary>
        private ColorMapColorPaletteType _colorPaletteType;
        private bool _isSharedLegend;
        private bool _isSharedLegendPossible;
        private bool _showChannelNames;

        public HeatmapControlsViewModel(HeatmapStackedPlotViewModel stackedPlot)
        {
            _stackedPlot = stackedPlot;
            // These values are read once; later changes made directly on the stacked plot are not
            // read back into this view model.
            _isSharedLegend = stackedPlot.IsLegendEnabled;
            _isSharedLegendPossible = stackedPlot.IsLegendPossible;
            _showChannelNames = stackedPlot.ShowChannelNames;
        }

        public ColorMapColorPaletteType ColorPaletteType
        {
            get => _colorPaletteType;
            set => SetProperty(ref _colorPaletteType, value);
        }

        public bool IsSharedLegend
        {
            get => _isSharedLegend;
            set
            {
                // The plot is toggled only when SetProperty reports a change, so assigning the
                // current value again leaves the plot alone.
                if (SetProperty(ref _isSharedLegend, value))
                    _stackedPlot.ToggleLegend(value);
            }
        }

        public bool IsSharedLegendPossible
        {
            get => _isSharedLegendPossible;
            set => SetProperty(ref _isSharedLegendPossible, value);
        }

        public bool ShowChannelNames
        {
            get => _showChannelNames;
            set
            {
                // As with the legend, the plot is told only when SetProperty reports a change.
                if (SetProperty(ref _showChannelNames, value))
                    _stackedPlot.ToggleChannelNames(value);
            }
        }
    }
}
