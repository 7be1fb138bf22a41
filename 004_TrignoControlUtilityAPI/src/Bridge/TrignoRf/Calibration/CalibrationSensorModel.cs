/*
 * Adapts a sensor model into the ISensorModel shape used for calibration. The constructor builds
 * the channel collection once from the sensor's configured channels, so Channels does not change
 * if the configuration changes later. Id, mode number, name and type are read from the model each
 * time they are used. The channel collection keeps only EMG, RMS and ANALOG channels, and numbers
 * each one within its calibration type.
 */
using BrariRel.Model.DataTransferObjects;
using BrariRel.Utility.Enums;

using TrignoControlUtility_API.Bridge.Common;
using TrignoControlUtility_API.Model.TrignoRf;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Bridge.TrignoRf.Calibration
{
    internal class CalibrationSensorModel : ISensorModel
    {
        /// <summary>
        /// Shared by every instance to turn the integer sensor type into display text.
        /// </summary>
        private static readonly TrignoSensorTypeHelper _sensorTypeHelper = new TrignoSensorTypeHelper();
        private readonly TrignoRfSensorModel _model;

        public CalibrationSensorModel(TrignoRfSensorModel model)
        {
            _model = model;
            Channels = GetChannelCollection(_model.Configuration.Channels);
        }

        public int SensorId => _model.SensorId;
        public int ModeNumber => _model.Configuration.SelectedModeNumber;
        /// <summary>
        /// For example, a sensor named Left with sensor number 3 gives "Left - " followed by the
        /// type text and then " (3)".
        /// </summary>
        public string SensorName => $"{_model.SensorName} - {_sensorTypeHelper.ToString(_model.SensorType)} ({SensorNumber})";

        /// <summary>
        /// A plain cast of the integer, so any value, even one with no named member, passes
        /// through.
        /// </summary>
        public SensorType Type => (SensorType)_model.SensorType;
        public int SensorNumber => _model.SensorNumber;
        public ChannelCollection Channels { get; }

        // Converts a collection of SensorChannels to ChannelModels for the CoreModule to use
        public static ChannelCollection GetChannelCollection(IEnumerable<ISensorChannelBridge> channels)
        {
            // Holds the next index for each calibration type string, which starts at 0 the first
            // time that type is seen.
            var channelTypeCounter = new Dictionary<string, int>();
            var collection = new ChannelCollection();

            // Channels whose type is not exactly EMG, RMS or ANALOG are dropped before any index
            // is handed out.
            foreach (var channel in channels.GetCalibratableChannels(c => c.Type))
            {
                string calibrationType = ChannelTypeConverter.ConvertToCalibrationString(channel.Type);

                // store the number of times a channel type has been found
                if (!channelTypeCounter.ContainsKey(calibrationType))
                {
                    channelTypeCounter.Add(calibrationType, 0);
                }

                // The post-increment gives the current index and then advances it. For channel
                // types EMG, ACC, EMG, ANALOG the result is EMG 0, EMG 1, Analog 0, with ACC left
                // out.
                collection.Add(new ChannelDTO(
                    channel.InternalName,
                    calibrationType,        // Stores the channel type,
                    channelTypeCounter[calibrationType]++,
                    channel.SampleRate,
                    channel.Units));
            }

            return collection;
        }

        private static class ChannelTypeConverter
        {
            private static readonly IReadOnlyList<(string, string)> _conversions
                = new List<(string, string)>
                {
                    ("EMG", "EMG"),
                    ("RMS", "RMS"),
                    ("ANALOG", "Analog")
                };

            public static string ConvertToCalibrationString(string tcuString)
            {
                // Case-sensitive linear search over the pairs; the first pair whose first string
                // matches wins.
                foreach (var (TCUString, calibrationString) in _conversions)
                {
                    if (TCUString == tcuString)
                    {
                        return calibrationString;
                    }
                }

                // Any type string with no matching pair maps to this text.
                return "Error";
            }
        }
    }
}
