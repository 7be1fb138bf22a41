/*
 * Orders ConfigurationSource values by a fixed rank list rather than by their numeric values. The
 * static constructor turns the list into a value-to-rank map once, and Compare then compares the
 * two ranks.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TrignoControlUtility_API.Utility.TrignoRf.Enums;

namespace TrignoControlUtility_API.Utility.TrignoRf.Comparers
{
    internal class ConfigurationSourceComparer : IComparer<ConfigurationSource>
    {
        /// <summary>
        /// A value's rank is its position in the list: for example, EMG is 0, RMS is 9 and UNKNOWN
        /// is 30.
        /// </summary>
        private static readonly IReadOnlyDictionary<ConfigurationSource, int> _ordering;

        static ConfigurationSourceComparer()
        {
            var orderedEnums = new ConfigurationSource[]
            {
                ConfigurationSource.EMG,
                ConfigurationSource.EMG_4_CH,
                ConfigurationSource.EMG_8_CH,
                ConfigurationSource.EMG_9_CH,
                ConfigurationSource.EMG_16_CH,
                ConfigurationSource.EMG_ACC,
                ConfigurationSource.EMG_GYRO,
                ConfigurationSource.EMG_IMU,
                ConfigurationSource.EMG_OR,
                ConfigurationSource.RMS,
                ConfigurationSource.RMS_IMU,
                ConfigurationSource.RMS_OR,
                ConfigurationSource.ANALOG_OUT,
                ConfigurationSource.SIG,
                ConfigurationSource.SIG_ACC,
                ConfigurationSource.SIG_GYRO,
                ConfigurationSource.SIG_IMU,
                ConfigurationSource.SIG_OR,
                ConfigurationSource.EKG,
                ConfigurationSource.EKG_ACC,
                ConfigurationSource.EKG_GYRO,
                ConfigurationSource.EKG_IMU,
                ConfigurationSource.EKG_OR,
                ConfigurationSource.EKG_RMS_IMU,
                ConfigurationSource.PUSH,
                ConfigurationSource.GONI,
                ConfigurationSource.IMU,
                ConfigurationSource.IMU_SELF_TEST,
                ConfigurationSource.TEST,
                ConfigurationSource.ENG,
                ConfigurationSource.UNKNOWN,
            };
            var map = new Dictionary<ConfigurationSource, int>();
            for (int i = 0; i < orderedEnums.Length; ++i)
            {
                // Dictionary.Add throws on a repeated entry, so a duplicate in the list would make
                // the type's static initialization fail.
                map.Add(orderedEnums[i], i);
            }

            _ordering = map;
        }

        /// <summary>
        /// Compare(EMG, RMS) compares 0 with 9 and returns a negative number. A value absent from
        /// the list makes the indexer throw KeyNotFoundException.
        /// </summary>
        public int Compare([AllowNull] ConfigurationSource x, [AllowNull] ConfigurationSource y) =>
            _ordering[x].CompareTo(_ordering[y]);
    }
}
