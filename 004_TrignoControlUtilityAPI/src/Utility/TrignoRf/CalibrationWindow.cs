/*
 * Shows a calibration module view as a modal dialog over the main window and reports the outcome
 * through one Closed event. The event carries the view model's selected calibration when the
 * module closes itself, or null when the window is closed directly. Both source events are
 * unsubscribed on the first close, so Closed is raised once.
 */
using System;
using TrignoControlUtility_API.Utility.TrignoRf.EventArguments;
using TrignoControlUtility_API.View.TrignoRf;
using BrariRel.Model;
using BrariRel.ViewModel;

namespace TrignoControlUtility_API.Utility.TrignoRf
{
    internal class CalibrationWindow
    {
        private readonly CalibrationModuleView _view;
        private readonly CalibrationModuleViewModel _viewModel;

        public event EventHandler<CalibrationWindowClosedEventArgs> Closed;

        
        public CalibrationWindow(CalibrationModuleViewModel viewModel)
        {
            _view = new CalibrationModuleView
            {
                DataContext = viewModel
            };

            _viewModel = viewModel;
            _view.Closed += OnWindowClosed;
            _viewModel.OnClosed += OnModuleClosed;
        }

        public void ShowDialog()
        {
            _view.Owner = System.Windows.Application.Current.MainWindow;
            _view.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            _view.ShowDialog();
        }

        #region Helpers

        private void InvokeClosed(CalibrationModel selectedCalibration)
        {
            _view.Closed -= OnWindowClosed;
            _viewModel.OnClosed -= OnModuleClosed;

            Closed?.Invoke(this, new CalibrationWindowClosedEventArgs(selectedCalibration));
        }

        #endregion


        #region Event Handlers
        private void OnModuleClosed(object sender, EventArgs e)
        {
            // Raising Closed first detaches OnWindowClosed, so the Close that follows does not
            // raise Closed a second time with null.
            InvokeClosed(_viewModel.SelectedCalibration);
            _view.Close();
        }
        private void OnWindowClosed(object sender, EventArgs e)
        {
            InvokeClosed(null);
        }
        #endregion
    }
}
