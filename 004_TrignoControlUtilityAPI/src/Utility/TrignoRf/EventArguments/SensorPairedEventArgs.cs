using System;

namespace TrignoControlUtility_API.Utility.TrignoRf.EventArguments
{
    /// <summary>
    /// Custom event arguments that are used when a sensor has been paired.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    internal class SensorPairedEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// The number of the sensor slot that was paired.
        /// </summary>
        public SensorPairedEventArgs(int sensorNumber)
        {
            SensorNumber = sensorNumber;
        }

        #endregion

        #region Properties

        public int SensorNumber { get; }

        #endregion
    }
}
