/*
 * Wraps a stacked plot view model in a CustomStackedPlot view built around that plot's own view,
 * and owns an overlay used to show or hide an in-stream calibration overlay. The view is created
 * once in the constructor; after ClearView, GetView returns null.
 */
using IxdaVik.MVVM.Overlay;
using Plotter.Model;
using Plotter.View.Plots;
using Plotter.ViewModel.Overlay;
using Plotter.ViewModel.Utility;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Plotter.ViewModel.Plots
{
    public class CustomStackedPlotViewModel : Utility.PropertyChangedBase
    {
        protected CustomStackedPlot _view;
        
        public CustomStackedPlotViewModel(BaseStackedPlotViewModel plotViewModel)
        {
            PlotViewModel = plotViewModel;
            OverlayViewModel = new OverlayViewModel();
            _view = new CustomStackedPlot(plotViewModel.View)
            {
                DataContext = this
            };
        }

        public BaseStackedPlotViewModel PlotViewModel { get; }
        public List<IPlotterChannel> InStreamCalibrationChannels { get; set; }

        public OverlayViewModel OverlayViewModel { get; set; }

        public Guid StackedPlotGuid { get; set; }
        
        public CustomStackedPlot GetView()
        {
            return _view;
        }

        /// <summary>
        /// Unbinds the view and empties its plot container, so the hosted plot view no longer has
        /// this parent and can be placed in another container.
        /// </summary>
        public void ClearView()
        {
            if(_view != null)
            {
                _view.DataContext = null;
                _view.plotContainer.Children.Clear();
            }

            _view = null;
        }

        public void SetInStreamCalibrationChannel(List<IPlotterChannel> channelGuid)
        {
            InStreamCalibrationChannels = channelGuid;
        }

        public void ShowInStreamCalibrationOverlay()
        {
            // Each call passes a new overlay view model; HideInStreamCalibrationOverlay hides
            // whatever is shown.
            OverlayViewModel.Show(new InStreamCalibrationOverlayViewModel());
        }

        public void HideInStreamCalibrationOverlay()
        {
            OverlayViewModel.Hide();
        }
    }
}
