namespace TrignoControlUtility_API.Bridge.TrignoRf.Calibration
{
    /// <summary>
    /// Represents all the calibration information on a single sensor channel.
    /// </summary>
    public class ChannelCalibrationDTO
    {
        /// <summary>
        /// Calibration points for one channel, matched by internal name.
        /// </summary>
        public ChannelCalibrationDTO(
           List<Tuple<double, double>> dataPoints,
           string internalName,
           string unit)
        {
            DataPoints = dataPoints;
            InternalName = internalName;
            Unit = unit;
        }

        //
        // Summary:
        //     Gets a collection of all the data points on this channel.
        public List<Tuple<double, double>> DataPoints { get; }

        //
        // Summary:
        //     Gets the internal name of this channel
        public string InternalName { get; }

        //
        // Summary:
        //     Gets the unit that this channel is in.
        public string Unit { get; }
    }
}
