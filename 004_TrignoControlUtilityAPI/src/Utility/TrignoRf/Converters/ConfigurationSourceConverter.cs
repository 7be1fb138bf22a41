/*
 * Resolves an ordered list of source names, such as the ones a mode parser collects, to a
 * ConfigurationSource value. ToSourceValue walks the fixed table and uses AreEqual to find the
 * entry whose name array matches the input exactly in length, order and case. No two entries share
 * an array, so at most one can match, and anything else gives UNKNOWN.
 */
using TrignoControlUtility_API.Utility.TrignoRf.Enums;
using System.Collections.Generic;

namespace TrignoControlUtility_API.Utility.TrignoRf.Converters
{
    internal static class ConfigurationSourceConverter
    {
        #region Members

        /// <summary>
        /// Name arrays per source, where order counts: { "acc", "emg" } does not find EMG_ACC. IMU
        /// on its own is { "acc", "gyro" }, with no "emg" entry.
        /// </summary>
        private static readonly IReadOnlyDictionary<ConfigurationSource, string[]> _sources = new Dictionary<ConfigurationSource, string[]>
        {
            { ConfigurationSource.EMG_4_CH, ["emg_4_ch"] },
            { ConfigurationSource.EMG_8_CH, ["emg_8_ch"] },
            { ConfigurationSource.EMG_9_CH, ["emg_9_ch"] },
            { ConfigurationSource.EMG_16_CH, ["emg_16_ch"] },
            { ConfigurationSource.ANALOG_OUT, ["analogOut"] },

            { ConfigurationSource.EMG, ["emg"] },
            { ConfigurationSource.EMG_ACC, ["emg", "acc"] },
            { ConfigurationSource.EMG_GYRO, ["emg", "gyro"] },
            { ConfigurationSource.EMG_IMU, ["emg", "acc", "gyro"] },
            { ConfigurationSource.EMG_OR, ["emg", "orientation"] },
            { ConfigurationSource.RMS, ["emg", "rms"] },
            { ConfigurationSource.RMS_IMU, ["emg", "rms", "acc", "gyro"] },
            { ConfigurationSource.RMS_OR, ["emg", "rms", "orientation"] },

            { ConfigurationSource.SIG, ["sig"] },
            { ConfigurationSource.SIG_ACC, ["sig", "acc"] },
            { ConfigurationSource.SIG_GYRO, ["sig", "gyro"] },
            { ConfigurationSource.SIG_IMU, ["sig", "acc", "gyro"] },
            { ConfigurationSource.SIG_OR, ["sig", "orientation"] },

            { ConfigurationSource.EKG, ["ekg"] },
            { ConfigurationSource.EKG_ACC, ["ekg", "acc"] },
            { ConfigurationSource.EKG_GYRO, ["ekg", "gyro"] },
            { ConfigurationSource.EKG_IMU, ["ekg", "acc", "gyro"] },
            { ConfigurationSource.EKG_OR, ["ekg", "orientation"] },
            { ConfigurationSource.EKG_RMS_IMU, ["ekg", "rms", "acc", "gyro"] },

            { ConfigurationSource.IMU, ["acc", "gyro"] },
            { ConfigurationSource.GONI, ["goni"] },
            { ConfigurationSource.PUSH, ["push"] },

            { ConfigurationSource.IMU_SELF_TEST, ["imu_self-test"] },
            { ConfigurationSource.TEST, ["test"] },
            { ConfigurationSource.ENG, ["eng"] }
        };


        #endregion

        #region Functions

        /// <summary>
        /// Compares element by element with ordinal string equality and stops at the first
        /// mismatch. Arrays of different lengths are unequal without entering the loop. A null
        /// actual array throws when its Length is read.
        /// </summary>
        private static bool AreEqual(string[] expected, string[] actual)
        {
            var areEqual = true;
            if (actual.Length == expected.Length)
            {
                for (var index = 0; index < expected.Length; index++)
                {
                    if (actual[index] != expected[index])
                    {
                        areEqual = false;
                        break;
                    }
                }
            }
            else
            {
                areEqual = false;
            }

            return areEqual;
        }

        /// <summary>
        /// Example: { "emg", "rms", "orientation" } gives RMS_OR, while { "emg", "orientation",
        /// "rms" } or an empty array gives UNKNOWN.
        /// </summary>
        public static ConfigurationSource ToSourceValue(string[] sources)
        {
            foreach (var (source, sourceValues) in _sources)
            {
                if (AreEqual(sourceValues, sources))
                    return source;
            }

            return ConfigurationSource.UNKNOWN;
        }

        #endregion
    }
}
