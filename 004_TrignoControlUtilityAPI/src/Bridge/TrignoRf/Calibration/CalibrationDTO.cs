using BrariRel.Utility.Enums;

namespace TrignoControlUtility_API.Bridge.TrignoRf.Calibration
{
    /// <summary>
    /// Represents all calibration information for a single device.
    /// </summary>
    public class CalibrationDTO
    {
        /// <summary>
        /// Calibration data for one device, keyed by sensor id and name.
        /// </summary>
        public CalibrationDTO(
            CalibrationType calibrationType,
            int id,
            string name,
            List<ChannelCalibrationDTO> channels)
        {
            CalibrationType = calibrationType;
            Id = id;
            Name = name;
            Channels = channels;
        }

        //
        // Summary:
        //     Gets the type of calibration this is.
        public CalibrationType CalibrationType { get; }

        //
        // Summary:
        //     Gets the sensor's Id.
        public int Id { get; }

        //
        // Summary:
        //     Gets the sensor's name.
        public string Name { get; }

        //
        // Summary:
        //     Gets a listing of all calibrated channels of this sensor.
        public List<ChannelCalibrationDTO> Channels { get; }
    }
}
