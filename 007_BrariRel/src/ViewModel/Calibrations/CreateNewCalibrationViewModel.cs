using BrariRel.Context;
using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;
using BrariRel.ViewModel.Calibrations.Abstract;
using BrariRel.ViewModel.Channels;
using BrariRel.ViewModel.Streaming;
using BrariRel.ViewModel.Streaming.Behaviors;
using IxdaVik.Commands;
using IxdaVik.MVVM;
using IxdaVik.MVVM.EventArguments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using BrariRel.Service;
using System.Windows;
using System.Windows.Threading;
using BrariRel.Utility.Instructions;

namespace BrariRel.ViewModel.Calibrations
{
    /// <summary>
    /// View Model used in "Create Calibration" window. Encapsulates name and type of calibration used by the Data Model (<see cref="CalibrationModel"/>).
    /// </summary>
    internal class CreateNewCalibrationViewModel : IxdaVik.BaseClasses.PropertyChangedBase
    {
        private readonly ISensorModel _sensor;
        private readonly CalibrationContext _context;
        private readonly DelegateCommand _cancelCommand;
        private readonly Task<SensorModel> _getSensorModelTask;
        private readonly ISolmeLixService _apiService;
        private CalibrationTypeViewModel _selectedCalibrationType;

        /// <summary>
        /// Occurs when <see cref="CreateNewCalibrationViewModel"/> needs to close its view.
        /// </summary>
        public event EventHandler<CloseViewEventArgs> CloseView;

        private static readonly CalibrationViewModelFactory _calibrationViewModelFactory = new();


        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateNewCalibrationViewModel(ContextFactory contextFactory, ISensorModel sensor, ISolmeLixService apiService)
        {
            _sensor = sensor;
            _context = contextFactory.GetContext<CalibrationContext>();
            _cancelCommand = new DelegateCommand(OnCancel);

            var calibrationTypeHelper = new CalibrationTypeHelper();
            // MVC is offered only when every channel is EMG or every channel is RMS; a sensor
            // mixing the two, or holding any other channel type, gets every other choice but MVC.
            var types = ContainsAllEMGChannels(sensor)
                ? calibrationTypeHelper.PossibleChoices.ToArray()
                : calibrationTypeHelper.PossibleChoices.Except(new[] { CalibrationType.MVC }).ToArray();
                
            CalibrationTypes = types.Select(t => new CalibrationTypeViewModel(t)).ToArray();
            // Single throws unless Collected is among the possible choices, so it must never be
            // filtered out above.
            SelectedCalibrationType = CalibrationTypes.Single(c => c.Type == CalibrationType.Collected);
            // The sensor lookup starts here so it runs while the user picks a type and name; it is
            // awaited only when the calibration view model is requested.
            _getSensorModelTask = _context.Sensors.FindAsync(_sensor.SensorId).AsTask();
            _apiService = apiService;
        }

        /// <summary>
        /// The calibration type of the new calibration.
        /// </summary>
        public CalibrationTypeViewModel SelectedCalibrationType
        {
            get => _selectedCalibrationType;
            set => SetProperty(ref _selectedCalibrationType, value);
        }

        /// <summary>
        /// All possible types for the new calibration.
        /// </summary>
        public IEnumerable<CalibrationTypeViewModel> CalibrationTypes { get; }

        /// <summary>
        /// Returns the command that will let the User Cancel this child View.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand;


        /// <summary>
        /// Performs logic that needs to occur when the View related View is loaded.
        /// </summary>
        public void OnLoaded()
        {
            return;
        }

        /// <summary>
        /// Command for cancel button. Occurs when User selects to cancel the current view.
        /// </summary>
        /// <param name="obj"></param>
        private void OnCancel(object obj)
        {
            CloseView?.Invoke(this, new CloseViewEventArgs());
        }

        public Task<bool> CanCloseViewAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Passes relevant <see cref="CalibrationModel"/> and sensor data to the <see cref="CalibrationViewModelFactory"/>.
        /// </summary>
        /// <returns>A task that represents the amount of work done, in this case awaiting the asynchronous query for a <see cref="SensorModel"/>.</returns>
        public async Task<BaseCalibrationViewModel> GetCalibrationViewModelAsync()
        {
            // When the sensor has no stored row, a new SensorModel is built from the DTO so the
            // calibration still has a sensor to attach to.
            SensorModel sensorModel = await _getSensorModelTask ?? new SensorModel(_sensor);
            // DateCreated uses local time, matching DateEdited set on save.
            var model = new CalibrationModel(_sensor, sensorModel, SelectedCalibrationType.Type)
                            { DateCreated = DateTime.Now };
            // The same context goes to the new calibration view model, which disposes it on close,
            // so this view model must not use it afterwards.
            return _calibrationViewModelFactory.CreateCalibrationViewModel(_context, model, _apiService);
        }

        /// <summary>
        /// An empty channel list counts as all EMG, since All returns true on an empty sequence, so
        /// MVC stays selectable for it.
        /// </summary>
        private static bool ContainsAllEMGChannels(ISensorModel sensor)
        {
            if (sensor.Channels.All(c => c.ChannelType == ChannelType.EMG))
                return true;
            if(sensor.Channels.All(c => c.ChannelType == ChannelType.RMS))
                return true;
            return false;
        }
    }
}
