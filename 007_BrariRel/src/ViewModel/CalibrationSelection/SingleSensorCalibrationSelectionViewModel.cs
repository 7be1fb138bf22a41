/*
 * View model for choosing among one sensor's stored calibrations. Setting the sensor clears the
 * selection and starts a background reload of its calibrations from the database. The delete, edit
 * and exit commands are enabled only while a calibration is selected. Create and edit hand a
 * calibration view model to the host through CloseView, while exit passes the selected
 * calibration's model out through CloseModule.
 */
using Evrelix.CalibrationModule.Utility.EventArguments;
using Evrelix.CalibrationModule.ViewModel;
using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility;
using BrariRel.ViewModel.Calibrations;
using BrariRel.ViewModel.Calibrations.Abstract;
using IxdaVik;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using IxdaVik.Resources;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Enums = IxdaVik.Enums;
using Evrelix.CalibrationModule.Properties;
using BrariRel.Service;
using Resources = Evrelix.CalibrationModule.Properties.Resources;

namespace BrariRel.ViewModel.CalibrationSelection
{
    internal class SingleSensorCalibrationSelectionViewModel : PropertyChangedBase, IContent, Evrelix.CalibrationModule.Utility.ICanCloseModule, IDialogContent
    {
        public event EventHandler<CloseViewEventArgs>? CloseView;
        public event EventHandler<CloseModuleEventArgs>? CloseModule;

        private readonly DelegateCommand _deleteCalibrationCommand;
        private readonly DelegateCommand _editCalibrationCommand;
        private readonly ContextFactory _contextFactory;
        private readonly ISolmeLixService _apiService;
        private ISensorModel _sensor;
        private CalibrationOverviewViewModel? _selectedCalibration;
        private NotifyTaskCompletion<CalibrationCollectionViewModel> _calibrations;
        private DelegateCommand? _exitCalibrationModuleCommand;



        public SingleSensorCalibrationSelectionViewModel(ContextFactory contextFactory , ISensorModel sensor, ISolmeLixService apiService)
        {
            _contextFactory = contextFactory;
            // Sensor is assigned after these commands exist, so the selection reset it triggers
            // refreshes commands that are already built. CreateNewCalibrationsViewModel is then
            // built from that same sensor.
            _deleteCalibrationCommand = new DelegateCommand(OnDeleteCalibration, CalibrationIsNotNull);
            _editCalibrationCommand = new DelegateCommand(OnEditCalibration, CalibrationIsNotNull);
            _exitCalibrationModuleCommand = new DelegateCommand(OnExitCalibration, CalibrationIsNotNull);
            _apiService = apiService;
            Sensor = sensor;

            _createCalibrationCommand = new DelegateCommand(OnCreateCalibration);
            CreateNewCalibrationsViewModel = new CreateNewCalibrationViewModel(_contextFactory, Sensor, apiService);
        }
        public ISensorModel Sensor
        {
            get => _sensor;
            set
            {
                // The calibrations are reloaded only when SetProperty reports that the sensor
                // changed.
                if (SetProperty(ref _sensor, value))
                {
                    ReloadCalibrations();
                }
            }
        }
        public CalibrationOverviewViewModel? SelectedCalibration
        {
            get => _selectedCalibration;
            set
            {
                // The commands' CanExecute reads this selection, so they are told to query it
                // again each time it changes.
                if (SetProperty(ref _selectedCalibration, value))
                {
                    _deleteCalibrationCommand?.InvokeCanExecuteChanged();
                    _editCalibrationCommand?.InvokeCanExecuteChanged();
                    _exitCalibrationModuleCommand?.InvokeCanExecuteChanged();
                }
            }
        }
        public NotifyTaskCompletion<CalibrationCollectionViewModel> Calibrations { get => _calibrations; private set => SetProperty(ref _calibrations, value); }

        public ICommand DeleteCalibrationCommand => _deleteCalibrationCommand;
        public ICommand EditCalibrationCommand => _editCalibrationCommand;

        public ICommand ExitCalibrationModuleCommand => _exitCalibrationModuleCommand;

        public void OnLoaded()
        {
            //do nothing
        }

        private void ReloadCalibrations()
        {
            // The old selection is cleared before the new load starts. The load task is then
            // wrapped so the view can bind to its result.
            SelectedCalibration = null;
            Calibrations = new NotifyTaskCompletion<CalibrationCollectionViewModel>(GetCalibrationCollectionViewModelAsync());
        }

        private static readonly CalibrationViewModelFactory _calibrationViewModelFactory = new CalibrationViewModelFactory();

        /// <summary>
        /// Opens its own context, eagerly loads the sensor with its calibrations and their
        /// channels, and disposes the context when done. SingleAsync throws if no sensor, or more
        /// than one, has this id.
        /// </summary>
        private async Task<CalibrationCollectionViewModel> GetCalibrationCollectionViewModelAsync()
        {
            using CalibrationContext context = _contextFactory.GetContext<CalibrationContext>();
            SensorModel sensor = await context
                    .Sensors
                    .Include(s => s.Calibrations)
                        .ThenInclude(c => c.Channels)
                    .SingleAsync(s => s.SensorId == Sensor.SensorId);
            // The collection gets the bound Sensor together with the calibrations loaded for its
            // database copy.
            return new CalibrationCollectionViewModel(Sensor, sensor.Calibrations);
        }

        #region Create Calibration
        private readonly DelegateCommand _createCalibrationCommand;
        public ICommand CreateCalibrationCommand => _createCalibrationCommand;

        public CreateNewCalibrationViewModel CreateNewCalibrationsViewModel { get; }

        /// <summary>
        /// The handler given to ExecuteSafeAsync rethrows any error, wrapped with a message saying
        /// that it came from creating a calibration.
        /// </summary>
        private void OnCreateCalibration(object args) => CreateCalibrationAsync().ExecuteSafeAsync(e => throw new InvalidOperationException("Exception thrown while creating calibration.", e));

        private async System.Threading.Tasks.Task CreateCalibrationAsync()
        {
            BaseCalibrationViewModel? createdCalibrationVM = await CreateNewCalibrationsViewModel.GetCalibrationViewModelAsync();
            // The created view model, which may be null, is handed to the host as the next view.
            CloseView!.Invoke(this, new CloseViewEventArgs(createdCalibrationVM));
        }

        #endregion

        #region Delete Calibration
        /// <summary>
        /// Shared CanExecute for delete, edit and exit; the argument is ignored.
        /// </summary>
        private bool CalibrationIsNotNull(object? arg) => _selectedCalibration != null;

        private void OnDeleteCalibration(object? arg) => DeleteSelectedCalibrationAsync().ExecuteSafeAsync(e => throw new InvalidOperationException("Exception thrown while deleting calibration.", e));

        private async System.Threading.Tasks.Task DeleteSelectedCalibrationAsync()
        {

            // Nothing is deleted unless the user answers Yes in the confirmation box.
            if (CustomMessageBox.Show( string.Format(Resources.AreYouSureYouWantToDelete0,SelectedCalibration!.Name),Resources.DeleteQuestion,MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                using CalibrationContext context = _contextFactory.GetContext<CalibrationContext>();

                // Attaching lets this short-lived context track a model loaded elsewhere. Remove
                // then marks it deleted, and SaveChangesAsync sends the delete.
                context.Calibrations.Attach(SelectedCalibration!.Model);
                context.Calibrations.Remove(SelectedCalibration.Model);

                await context.SaveChangesAsync();

                // The list is loaded again from the database afterwards, which also clears the
                // selection.
                ReloadCalibrations();
            }
        }
        #endregion

        #region Edit Calibration
        private void OnEditCalibration(object? arg)
        {
            // Unlike delete, this context is not disposed here. It is handed to the created view
            // model together with the attached calibration.
            CalibrationContext context = _contextFactory.GetContext<CalibrationContext>();
            context.Calibrations.Attach(SelectedCalibration!.Model);

            BaseCalibrationViewModel createdCalibrationVM = _calibrationViewModelFactory.CreateCalibrationViewModel(
                context, SelectedCalibration.Model,_apiService);

            // An edited calibration opens with its naming pop-up hidden.
            createdCalibrationVM.IsNamingPopUpVisible = false;
            SelectedCalibration = SelectedCalibration;
            CloseView?.Invoke(this, new CloseViewEventArgs(createdCalibrationVM));
        }
        #endregion

         #region Select Current Calibration

        private void OnExitCalibration(object? arg)
        {
       
            // Passes the selected calibration's model out of the module; the command can only run
            // while a calibration is selected.
            CloseModuleEventArgs e = new CloseModuleEventArgs(SelectedCalibration.Model);
            CloseModule?.Invoke(this, e);
        }
        #endregion


        /// <summary>
        /// Both close checks always allow closing, so nothing here stops the view or window from
        /// closing.
        /// </summary>
        public Task<bool> CanCloseViewAsync()
        {
            return Task.FromResult(true);
        }
        public Task<bool> CanCloseWindowAsync()
        {
            return Task.FromResult(true);
        }

    
    }
}
