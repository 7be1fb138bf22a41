/*
 * Supplies display text for each ConfigurationSource by overriding the Conversions table of its
 * EnumHelper base from the IxdaVik library. It adds nothing beyond that table and, unlike
 * TrignoSensorTypeHelper, overrides no default value or default string.
 */
using IxdaVik.Enums;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.TrignoRf.Enums
{
    /// <summary>
    /// Helper class to the ConfigurationSource.
    /// </summary>
    /// <seealso cref="IxdaVik.Enums.EnumHelper{TrignoControlUtility_API.Utility.TrignoRf.Enums.ConfigurationSource}" />
    internal class ConfigurationSourceHelper : EnumHelper<ConfigurationSource>
    {
        #region Properties

        /// <summary>
        /// Every value that ConfigurationSourceConverter.ToSourceValue can return, including its
        /// UNKNOWN fallback, has an entry here. Labels need not repeat the enum name: IMU reads
        /// "IMU Only", the SIG values read "Signal ...", and ANALOG_OUT reads "Analog Output". The
        /// four channel-count EMG values are kept apart from the EMG and sensor combinations.
        /// </summary>
        protected override Dictionary<ConfigurationSource, string> Conversions { get; } = new()
        {
            { ConfigurationSource.EMG_4_CH, "EMG 4 CH" },
            { ConfigurationSource.EMG_8_CH, "EMG 8 CH" },
            { ConfigurationSource.EMG_9_CH, "EMG 9 CH" },
            { ConfigurationSource.EMG_16_CH, "EMG 16 CH" },
            { ConfigurationSource.ANALOG_OUT, "Analog Output" },
            { ConfigurationSource.EMG, "EMG Only" },
            { ConfigurationSource.EMG_ACC, "EMG & Accelerometer" },
            { ConfigurationSource.EMG_GYRO, "EMG & Gyroscope" },
            { ConfigurationSource.EMG_IMU, "EMG & IMU" },
            { ConfigurationSource.EMG_OR, "EMG & Orientation" },
            { ConfigurationSource.RMS, "RMS Only" },
            { ConfigurationSource.RMS_IMU, "RMS & IMU" },
            { ConfigurationSource.RMS_OR, "RMS & Orientation" },
            { ConfigurationSource.SIG, "Signal Only" },
            { ConfigurationSource.SIG_ACC, "Signal & Accelerometer" },
            { ConfigurationSource.SIG_GYRO, "Signal & Gyroscope" },
            { ConfigurationSource.SIG_IMU, "Signal & IMU" },
            { ConfigurationSource.SIG_OR, "Signal & Orientation" },
            { ConfigurationSource.EKG, "EKG" },
            { ConfigurationSource.EKG_ACC, "EKG & Accelerometer" },
            { ConfigurationSource.EKG_GYRO, "EKG & Gyroscope" },
            { ConfigurationSource.EKG_IMU, "EKG & IMU" },
            { ConfigurationSource.EKG_OR, "EKG & Orientation" },
            { ConfigurationSource.EKG_RMS_IMU, "EKG RMS & IMU" },
            { ConfigurationSource.PUSH, "PUSH" },
            { ConfigurationSource.GONI, "Goniometer" },
            { ConfigurationSource.IMU, "IMU Only" },
            { ConfigurationSource.IMU_SELF_TEST, "IMU Self Test" },
            { ConfigurationSource.TEST, "Test" },
            { ConfigurationSource.ENG, "ENG" },
            { ConfigurationSource.UNKNOWN, "Unknown" },
        };

        #endregion
    }
}
