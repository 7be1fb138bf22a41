/*
 * Backs a metrics table view that can pop out into its own window and back in. The toggle command
 * raises PopInOutWindowEvent and flips WindowOpen; it closes the window before raising the event
 * when popping in, and raises the event before opening the window when popping out. In both that
 * path and the close command, WindowOpen still holds its old value while handlers run, so they can
 * tell the direction from it. The refresh command only raises RefreshMetricsTableEvent.
 */
using System;
using System.Windows.Input;
using EldaDex.Plotter.View;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;

namespace EldaDex.Plotter.ViewModel
{
    public class MasterBridgeMetricsTableViewModel : PropertyChangedBase
    {
        #region Private Data members

        private bool _windowOpen;

        private MasterBridgeMetricsTableView _view;

        /// <summary>
        /// Null until OpenWindow first runs, so CloseWindow depends on a prior OpenWindow.
        /// </summary>
        private MasterBridgeMetricsTableWindow _window;

        private readonly DelegateCommand _closeWindowCommand;

        private readonly DelegateCommand _metricsTableVisibilityCommand;

        private readonly DelegateCommand _refreshTableCommand;

        #endregion

        #region Events

        /// <summary>
        /// Declared as public delegate fields rather than events, so any code holding this object
        /// can assign or invoke them.
        /// </summary>
        public EventHandler<EventArgs> PopInOutWindowEvent;

        public EventHandler<EventArgs> RefreshMetricsTableEvent;

        #endregion

        #region Construction and initialization

        public MasterBridgeMetricsTableViewModel()
        {
            _metricsTableVisibilityCommand = new DelegateCommand(OnMetricsTablesPopoutWindow);
            _closeWindowCommand = new DelegateCommand(OnCloseWindow);
            _refreshTableCommand = new DelegateCommand(OnRefreshTable);

            View = new MasterBridgeMetricsTableView { DataContext = this };
        }

        #endregion

        #region Properties

        public ICommand MetricsTablePopoutWindowCommand => _metricsTableVisibilityCommand;

        public ICommand RefreshTableCommand => _refreshTableCommand;

        #endregion

        #region Command event handlers

        private void OnMetricsTablesPopoutWindow(object commandParameter)
        {
            // The order differs between the two branches: the window is gone before handlers run
            // when popping in, and opens after they run when popping out.
            if (WindowOpen)
            {
                CloseWindow();
                PopInOutWindowEvent?.Invoke(this, new EventArgs());
            }
            else
            {
                PopInOutWindowEvent?.Invoke(this, new EventArgs());
                OpenWindow();
            }

            // Flipped only after the event, which is why handlers still see the old state.
            WindowOpen = !WindowOpen;
        }

        private void OnRefreshTable(object commandParameter)
        {
            RefreshMetricsTableEvent?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Properties binding to view

        public bool WindowOpen
        {
            get => _windowOpen;
            set => SetProperty(ref _windowOpen, value);
        }

        public MasterBridgeMetricsTableView View
        {
            get => _view;
            set => SetProperty(ref _view, value);
        }

        #endregion

        #region Commands

        public ICommand CloseWindowCommand => _closeWindowCommand;

        public void OpenWindow()
        {
            // A new window is created on each pop-out, using this view model as its data context.
            _window = new MasterBridgeMetricsTableWindow { DataContext = this };
            _window.Show();
        }

        public void CloseWindow()
        {
            _window.Content = null;
            _window.Close();
        }

        /// <summary>
        /// The close path ends with WindowOpen set to false rather than toggled.
        /// </summary>
        public void OnCloseWindow(object commandParameter)
        {
            CloseWindow();
            PopInOutWindowEvent?.Invoke(this, new EventArgs());
            WindowOpen = false;
        }

        #endregion
    }
}
