/*
 * Configures a single-channel plotted calibration stream and otherwise uses everything from
 * DefaultStreamBehavior. ConfigureStreamAsync sends the channel's external UID, the calibration
 * type, the sensor id, the stream length and the plot container to the service. It returns the
 * stream length the service reports, or throws ApplicationException when the service reports
 * failure.
 */
using BrariRel.Model;
using BrariRel.Service;
using System.Windows.Controls;
using BrariRel.ViewModel.DataPoints.Abstract;

namespace BrariRel.ViewModel.Streaming.Behaviors
{
    internal class PlottedStreamBehavior : DefaultStreamBehavior, IPlottedStream
    {
        private readonly CalibrationModel _calibrationModel;
        private readonly ChannelModel _channelModel;

        public PlottedStreamBehavior(
                CalibrationModel calibrationModel,
                ChannelModel channelModel,
                DataPointViewModel dataPointViewModel)
            : base(calibrationModel, channelModel, dataPointViewModel)
        {
            _calibrationModel = calibrationModel;
            _channelModel = channelModel;
        }

        /// <summary>
        /// May be null, and it is passed to the service as it is.
        /// </summary>
        public Grid? PlotContainer { get; set; }

        public override async Task<int> ConfigureStreamAsync(ISolmeLixService apiService, int delay)
        {
            var configInfo = new[] { _channelModel.ExternalUID };

            var (success, streamLength) = await apiService.ConfigurePlottedCalibrationStreamAsync(
                _calibrationModel.Type, _calibrationModel.Sensor.SensorId, configInfo, delay, StreamLength, PlotContainer);

            return success ? streamLength : throw new ApplicationException("Could not configure stream");
        }
    }
}
