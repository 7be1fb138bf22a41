/*
 * Collects samples from one channel of a sensor during a calibration stream, combines them into a
 * single value and offers it as a data point's input value. The stream view model calls
 * ConfigureStreamAsync once, passes each collection event to OnDataCollected and reports state
 * changes, which clear the calculator at Startup. On a completed stream the calculator's result
 * becomes CalculatedValue, and OnExit writes it back to the data point only when saving.
 */
using Evrelix.CalibrationModule.ViewModel;
using BrariRel.Model;
using BrariRel.Service;
using BrariRel.Utility;
using BrariRel.Utility.Enums;
using BrariRel.Utility.EventArguments;
using BrariRel.Utility.StreamMetrics;
using BrariRel.ViewModel.DataPoints.Abstract;
using IxdaVik.BaseClasses;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Properties = Evrelix.CalibrationModule.Properties;

namespace BrariRel.ViewModel.Streaming.Behaviors
{
    internal partial class DefaultStreamBehavior : PropertyChangedBase, IStreamBehavior
    {
        #region Private Variables
        private readonly int _sensorId;
        private readonly CalibrationModel _calibrationModel;
        private readonly ChannelModel _channelModel;
        private readonly DataPointViewModel _dataPointViewModel;

        /// <summary>
        /// Builds up the valid samples across every OnDataCollected call of a stream; it is only
        /// cleared when the state changes to Startup, so one result covers one whole stream.
        /// </summary>
        private readonly StreamMetricCalculator<double> 
            _metricCalculator = new AverageStreamMetricCalculator();

        private double? _calculatedValue;
        private static readonly string RESULTS_LABEL = Properties.Resources.InputValue;
        #endregion

        #region Constructors
        public DefaultStreamBehavior(CalibrationModel calibrationModel,
            ChannelModel channelModel, DataPointViewModel dataPointViewModel)
        {
            _sensorId = calibrationModel.Sensor.SensorId;
            _calibrationModel = calibrationModel;
            _channelModel = channelModel;
            _dataPointViewModel = dataPointViewModel;

            // Seeding from the stored input means CanSaveChanges and CalibrationResults already
            // reflect an existing value before any stream has run.
            CalculatedValue = _dataPointViewModel.Model.InputValue;
        }
        #endregion

        #region Public Properties
        private double? CalculatedValue
        {
            get => _calculatedValue;
            // The change notification names CanSaveChanges, which StreamViewModel listens for to
            // re-evaluate its Save command.
            set => SetProperty(ref _calculatedValue, value, nameof(CanSaveChanges));
        }
        public int StreamLength => 5;
        public bool CanSaveChanges => CalculatedValue.HasValue;
        /// <summary>
        /// For example, 1.23456 with unit "mV" shows as "&lt;label&gt;: 1.235 mV", and no value
        /// shows as "&lt;label&gt;: ?".
        /// </summary>
        public string CalibrationResults => $"{RESULTS_LABEL}: " +
            $"{(CalculatedValue.HasValue
                ? $"{CalculatedValue.Value.Round(3)} {_dataPointViewModel.InputUnit}"
                : "?") }";
        #endregion

        #region Public Methods
        /// <summary>
        /// Requests a stream of StreamLength for this one channel, addressed by its ExternalUID,
        /// and returns the frames per collection event. The view model uses that count to turn
        /// events into elapsed time. The exception on failure is caught by the view model's
        /// CollectInputDataAsync.
        /// </summary>
        public virtual async Task<int> ConfigureStreamAsync(ISolmeLixService apiService, int delay)
        {
            (var success, int framesPerCollectionEvent) = 
                await apiService.ConfigureCalibrationStreamAsync(
                    _calibrationModel.Type, _sensorId, [ _channelModel.ExternalUID ], delay, StreamLength);
            if (!success)
                throw new ApplicationException("Could not configure stream");
            return framesPerCollectionEvent;
        }

        public void OnDataCollected(double elapsedTime, CalibrationDataCollectedEventArgs e)
        {
            var data = new List<double>();
            // Incoming data is keyed by the channel's UID, not the ExternalUID used when
            // configuring.
            foreach (var tuple in e.Data[_channelModel.UID])
            {
                // Item1 is value, Item2 is Valid / Saturation flag - exclude if Item2 == true
                var value = tuple.Item1;
                if (!tuple.Item2) data.Add(value);
            }
            // If every sample in the event is flagged, an empty list is passed.
            _metricCalculator.AddData(data);
        }

        public void OnStreamStateUpdated(StreamingState newState)
        {
            if (newState == StreamingState.Startup)
                _metricCalculator.Reset();
        }

        public void OnStreamCompleted(CalibrationStreamCompletedEventArgs e)
        {
            // A cancelled stream leaves the earlier CalculatedValue in place, so a previous value
            // can still be saved.
            if (e.WasCancelled)
            {
                Trace.WriteLine("Stream cancelled");
                RaisePropertyChanged(nameof(CanSaveChanges));
                return;
            }
            Trace.WriteLine("Stream completed successfully");
            // The setter only notifies CanSaveChanges, so the results text is raised separately.
            CalculatedValue = _metricCalculator.CalculateResult();
            RaisePropertyChanged(nameof(CalibrationResults));
        }

        public void OnExit(bool saveChanges)
        {
            // The nullable value is stored in its string form.
            if(saveChanges)
                _dataPointViewModel.InputValue = CalculatedValue.ToString();
        }
        #endregion
    }
}
