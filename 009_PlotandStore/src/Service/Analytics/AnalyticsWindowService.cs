using SolmeLix.Bridge;
using EldaDex.FileManagement.WritingContexts;
using IxdaVik.MVVM.Overlay;
using Plot_and_Store.Utility;
using Plot_and_Store.View.UserControls.Analytics;
using Plot_and_Store.Utility.Factories.Analytics;
using Plot_and_Store.ViewModel.Analytics;
using System;
using System.Linq;
using System.Windows;

namespace Plot_and_Store.Service.Analytics
{
    public class AnalyticsWindowService
    {
        /// <summary>
        /// ViewModel for the analytics window. Should be uninitialized if the window is closed.
        /// </summary>
        private TrignoAnalyticsViewModel _analyticsWindowVM;
        /// <summary>
        /// View of the analytics window. Should be uninitialized if the window is closed.
        /// </summary>
        private TrignoAnalyticsView _analyticsWindow;
        /// <summary>
        /// Triggered when the analytics window is closed
        /// </summary>
        public event EventHandler OnAnalyticsWindowClose;

        #region _analyticsWindow functions

        /// <summary>
        /// Only one analytics window exists at a time. A second call restores and focuses the open
        /// window instead of building a new one.
        /// </summary>
        public void Open(StaticReviewTrialStorage trial)
        {
            // If the window is already open, focus it.
            if (_analyticsWindow != null && _analyticsWindow.IsOpen())
            {
                if (_analyticsWindow.WindowState == WindowState.Minimized)
                    _analyticsWindow.WindowState = WindowState.Normal;
                _analyticsWindow.Activate();
                return;
            }

            // Create the view model
            var trialViewModel = new AnalyticsTrialViewModel(trial);

            // A new set of services and view models is built for each opening, so no state carries
            // over from a window that was closed earlier.
            var plotService = new AnalyticsPlotService(MasterBridge.Instance.Plotter);
            var templateGeneratorFactory = new TemplateGeneratorFactory(plotService);
            var overlayViewModel = new OverlayViewModel();
            var reportService = new AnalyticsReportingService(overlayViewModel);
            var pageViewModelFactory = new PageViewModelFactory(templateGeneratorFactory, reportService);
            _analyticsWindowVM = new TrignoAnalyticsViewModel(pageViewModelFactory, trialViewModel, overlayViewModel, reportService, plotService);

            // Create the window
            _analyticsWindow = new TrignoAnalyticsView(_analyticsWindowVM);

            // Hookup any events from the view model and the window; every way of closing ends in
            // the window's Closed event.
            _analyticsWindowVM.OnCloseAnalyticsWindow += analyticsWindowVM_OnClose;
            _analyticsWindow.Closed += analyticsWindow_Closed;

            // Finally, show the window
            _analyticsWindow.Show();
        }

        public void Close()
        {
            // Closing does nothing unless the window is still listed in the application's windows.
            if (_analyticsWindow != null && _analyticsWindow.IsOpen())
            {
                _analyticsWindow.Close();
            }
        }

        #endregion

        #region _analyticsWindowVM events

        private void analyticsWindowVM_OnClose(object sender, EventArgs e)
        {
            _analyticsWindow?.Close();
        }

        /// <summary>
        /// Runs once for each window, however it was closed: the window's X buttons, its system
        /// close button, Alt+F4 or <see cref="Close"/>.
        /// </summary>
        private void analyticsWindow_Closed(object sender, EventArgs e)
        {
            _analyticsWindowVM.OnCloseAnalyticsWindow -= analyticsWindowVM_OnClose;
            _analyticsWindowVM.Close();
            OnAnalyticsWindowClose?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
