namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    /// <summary>
    /// Custom event arguments that are used when pairing of a sensor has been initiated.
    /// </summary>
    public class SensorPairInitiatedEventArgs
    {
        #region Constructors

        /// <summary>
        /// The number of the sensor slot in which pairing started.
        /// </summary>
        public SensorPairInitiatedEventArgs(int sensorNumber)
        {
            SensorNumber = sensorNumber;
        }

        #endregion

        #region Properties

        public int SensorNumber { get; }

        #endregion
    }
}
