using BrariRel.Model;
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;
using IxdaVik;
using IxdaVik.BaseClasses;
using IxdaVik.Commands;
using IxdaVik.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Bridge.TrignoRf.Calibration;
using TrignoControlUtility_API.Model;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Service.TrignoRf;
using TrignoControlUtility_API.Utility;
using TrignoControlUtility_API.Utility.Enums;
using TrignoControlUtility_API.Utility.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.EventArguments;

namespace TrignoControlUtility_API.ViewModel.TrignoRf.Calibration
{
    /// <summary>
    /// A ViewModel that is bound to the CalibrationSelectionView, which provides options for selecting and opening CalibrationWindows.
    /// </summary>
    internal class CalibrationSelectionViewModel
        : PropertyChangedBase, ICalibrationSelectionViewModel
    {
        /// <summary>
        /// An event invoked when a CalibrationWindow is opened and then closed for this view model.
        /// </summary>
        public event Action? CalibrationServiceClosed;

        private readonly ApplicationStateModel _applicationState;
        private readonly ConfigurationService _configurationService;
        private readonly CalibrationService _calibrationService;
        private readonly TrignoRfSensorModel _sensorModel;
        private readonly List<CalibrationModel> MasterCalibrationsList = [];
        private IEnumerable<ISensorChannelBridge> _channels;
        private CalibrationModel _selectedCalibration;
        private NotifyTaskCompletion? _loadCalibrationsTask;

        public CalibrationSelectionViewModel(
            ApplicationStateModel applicationState,
            ConfigurationService configurationService,
            CalibrationService calibrationService,
            TrignoRfSensorModel sensorModel)
        {
            _applicationState = applicationState;
            _calibrationService = calibrationService;
            _configurationService = configurationService;
            _sensorModel = sensorModel;

            OpenCalibrationCommand = new DelegateCommand(OnOpenCalibration);
            ReloadCalibrationsCommand = new DelegateCommand((_) => ReloadCalibrations());
            // Placeholder holding only the stored id; ReloadCalibrations reads this id and swaps
            // in the matching loaded model once the list arrives.
            SelectedCalibration = new CalibrationModel() { CalibrationId = _sensorModel.SensorData.SelectedCalibrationId };
            ReloadCalibrations();
        }

        /// <summary>
        /// Gets whether this view model can be calibrated (i.e., a sensor mode is applied).
        /// </summary>
        public bool CanCalibrate => _configurationService.CanSaveConfiguration;
        /// <summary>
        /// Stores the channels of this Sensor.
        /// </summary>
        public IEnumerable<ISensorChannelBridge> Channels
        {
            get => _channels;
            // The value is copied with ToArray, so a null value throws and later changes to the
            // source sequence are not seen; the change notification raised is for Calibrations,
            // not Channels.
            set => SetProperty(ref _channels, value.ToArray(), nameof(Calibrations));
        }
        /// <summary>
        /// Gets or sets the current task of this class from retrieving all calibrations.
        /// </summary>
        public NotifyTaskCompletion? LoadCalibrationsTask
        {
            get => _loadCalibrationsTask;
            private set => SetProperty(ref _loadCalibrationsTask, value);
        }
        /// <summary>
        /// Gets the calibrations that are applicable for this sensor.
        /// </summary>
        public List<CalibrationModel> Calibrations
        {
            get
            {
                List<CalibrationModel> applicableCalibrations;
                if (Channels is null)
                {
                    applicableCalibrations = [];
                }
                else
                {
                    // Transform channels are left out, so a calibration matches on the physical
                    // channels alone.
                    var channelCollection = CalibrationSensorModel.GetChannelCollection(Channels
                        .Where(c => !c.IsTransformChannel));
                    applicableCalibrations = new List<CalibrationModel>(MasterCalibrationsList
                        .Where(c => channelCollection.IsEquivalentTo(c.Channels)));
                }

                // The default entry is always first, so the list is never empty even when no
                // calibration matches.
                applicableCalibrations.Insert(0, _defaultCalibrationModel);
                if (!applicableCalibrations.Contains(SelectedCalibration))
                {
                    // This getter can change SelectedCalibration, so reading Calibrations has a
                    // side effect on the selection.
                    SelectedCalibration = _defaultCalibrationModel;
                }
                return applicableCalibrations;
            }
        }
        /// <summary>
        /// Gets or sets the currently selected calibration to apply.
        /// </summary>
        public CalibrationModel SelectedCalibration
        {
            get => _selectedCalibration;
            set
            {
                if (SetProperty(ref _selectedCalibration, value))
                {
                    RaisePropertyChanged(nameof(IsCalibrationApplied));
                }
            }
        }
        /// <summary>
        /// Gets whether a calibration other than the default one is set.
        /// </summary>
        public bool IsCalibrationApplied => SelectedCalibration != _defaultCalibrationModel;
        /// <summary>
        /// Gets the command that opens a CalibrationWindow for the currently selected sensor.
        /// </summary>
        public ICommand OpenCalibrationCommand { get; }
        /// <summary>
        /// Gets the command that reloads all available calibrations on Evrelix Cloud.
        /// </summary>
        public ICommand ReloadCalibrationsCommand { get; }

        /// <summary>
        /// Saves changes to the currently selected calibration to this instance's sensor model.
        /// </summary>
        public void SaveChanges()
        {
            if (SelectedCalibration != null)
            {
                _sensorModel.SensorData.SetCalibration(SelectedCalibration.CalibrationId, SelectedCalibration.Name);
            }
        }

        /// <summary>
        /// Reload all calibrations that are available on Evrelix Cloud for this sensor.
        /// </summary>
        private void ReloadCalibrations()
        {
            LoadCalibrationsTask = new NotifyTaskCompletion(
                Task.Run(async () =>
                {
                    // Captured before the selection is reset below, so the previous choice can be
                    // restored after loading; -1 is the default model's id.
                    var selectedCalibrationId = SelectedCalibration?.CalibrationId ?? -1;
                    try
                    {
                        // MasterCalibrationsList is changed on the UI thread, where the
                        // Calibrations getter reads it.
                        SelectedCalibration = _defaultCalibrationModel;
                        Application.Current.Dispatcher.Invoke(MasterCalibrationsList.Clear);

                        // A null result from the service is treated as an empty list.
                        var loadedCalibrations = await _calibrationService.GetCalibrationsAsync(_sensorModel.SensorId)
                            ?? new List<CalibrationModel>(0);
                        Application.Current.Dispatcher.Invoke(() => MasterCalibrationsList.AddRange(loadedCalibrations));
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        // Runs even when loading fails, so the list and selection are refreshed on
                        // the UI thread; SingleOrDefault throws if two loaded calibrations share
                        // the restored id.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            RaisePropertyChanged(nameof(Calibrations));
                            SelectedCalibration = MasterCalibrationsList.SingleOrDefault(c => c.CalibrationId == selectedCalibrationId)
                                ?? _defaultCalibrationModel;
                        });
                    }
                }))
            ;
        }

        /// <summary>
        /// An event invoked when the "Calibrate" button is pressed.
        /// </summary>
        /// <param name="obj"></param>
        private void OnOpenCalibration(object obj)
        {
            _applicationState.State = ApplicationState.CALIBRATING;
            _calibrationService
                .OpenCalibrationAsync(_sensorModel)
                .ExecuteSafeAsync(window =>
                {
                    // Subscribed before ShowDialog, which blocks until the window closes.
                    window.Closed += OnCalibrationWindowClosed;
                    window.ShowDialog();
                }, ex =>
                {
                    Trace.WriteLine(ex);
                })
            ;
        }

        /// <summary>
        /// An event invoked when the CalibrationWindow has been closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCalibrationWindowClosed(object sender, CalibrationWindowClosedEventArgs e)
        {
            _applicationState.State = ApplicationState.CONFIGURING;
            (sender as CalibrationWindow)!.Closed -= OnCalibrationWindowClosed;
            // Set before ReloadCalibrations starts, so its finally block restores this selection's id.
            SelectedCalibration = e.SelectedCalibration; //Set selected calibration after newly-added calibration is loaded from Evrelix Cloud
            ReloadCalibrations();
            CalibrationServiceClosed?.Invoke();
        }

        /// <summary>
        /// Describes the default, place-holder CalibrationModel.
        /// </summary>
        private static readonly CalibrationModel _defaultCalibrationModel = new()
        {
            CalibrationId = -1,
            Type = default(CalibrationType),
            Name = TrignoControlUtility_API.Properties.Resources.None
        };
    }
}
