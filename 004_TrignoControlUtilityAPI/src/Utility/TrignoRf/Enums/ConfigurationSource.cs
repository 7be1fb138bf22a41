namespace TrignoControlUtility_API.Utility.TrignoRf.Enums
{
    /// <summary>
    /// Container for values that represent the different sources a Trigno sensor can be configured for.
    /// </summary>
    internal enum ConfigurationSource
    {
        /// <summary>
        /// Values run from 0 to 30 with no gaps, and UNKNOWN is the last. A new source placed
        /// before UNKNOWN shifts its value, so append after it instead.
        /// </summary>
        ANALOG_OUT = 0,
        EMG = 1,
        EMG_4_CH = 2,
        EMG_8_CH = 3,
        EMG_9_CH = 4,
        EMG_16_CH = 5,
        RMS = 6,
        RMS_IMU = 7,
        RMS_OR = 8,
        EMG_ACC = 9,
        EMG_GYRO = 10,
        EMG_IMU = 11,
        EMG_OR = 12,
        SIG = 13,
        SIG_ACC = 14,
        SIG_GYRO = 15,
        SIG_IMU = 16,
        SIG_OR = 17,
        PUSH = 18,
        EKG = 19,
        EKG_ACC = 20,
        EKG_GYRO = 21,
        EKG_IMU = 22,
        EKG_OR = 23,
        EKG_RMS_IMU = 24,
        GONI = 25,
        IMU = 26,
        IMU_SELF_TEST = 27,
        TEST = 28,
        ENG = 29,
        UNKNOWN = 30
    }
}
