// Stand-in for the device SDK (namespace SolmeLix.Utils): enums and plain settings types that
// the program's callers use. Enum members are the union of the names the callers use.
namespace SolmeLix.Utils
{
    public enum ChannelTypes
    {
        Undefined, Unknown, EMG, ACC, ACCDROP, ANALOG, Analog, AnalogIn, ARITHMETIC_MEAN, ArithmeticMean,
        AbortMarker, Accuracy, AmcapsifterVPX, Auxiliary, AverageAngularVelocity, AverageCadence,
        AveragePower, AverageTorque, BlackTrigno, Capsifter, CapsifterVPX, Coordinate, Count, DEBUG,
        Debug, Distance, EMG_RMS, EdgonioVPX, EdgoniometerVPX, Error, FingerCapsifterVPX,
        FingerGoniometerVPX, FingerSGoniometerVPX, FingerSVPX, FusionTrigno, GYRO, GoniometerVPX,
        HeartRate, ICHSVPX, Inclinometer, JBarsVPX, LinkAccel, LinkQuatMag, MAG, MEDIAN_FREQUENCY,
        Magnetometer, MedianFrequency, MuscleDrawEMG, MuscleDrawForce, MuscleDrawMMT, MuscleDrawMaxFreq,
        MuscleDrawRFD, MuscleDrawVelocity, ORIENTATION, Orientation, PassThroughMusclular,
        PassThroughPAQs, PassThroughVPX, PlaceHolder, Pressure, Quaternion, RMS, RangeofMotion, Raw,
        SGonioVPX, SGoniometerVPX, SKIN_CHECK, SVPX, SaturatedHemoglobinPercentage, SkinCheck, Speed,
        TRANSFORM, TotalHemoglobinConcentration, TransitionRate, UnitVector, VPX
    }

    public enum Units
    {
        None, AU, BreathsPerS, Bytes, Count, DegC, DegPerS, EMG_Signal, Gyro_Signal, Hertz, Impedance,
        ImpedanceAngle, KiloHertz, Liter, MicroAmp, MicroSecond, MicroTesla, MicroVolt, MicroVoltsPerMeter,
        MilliVolt, Millibar, Millisecond, Minute, NanoVolt, PerS2, Percent, PercentPoints, Rom, Sample,
        Second, Volt, WattPerM2, cmH2O, ml, mlPerS, pct_MVC, percent
    }

    public enum DataSourceError
    {
        AntennaError, InvalidFirmware, IncompatibleFirmware, OutOfDateFirmware, NewFirmwareAvailable
    }

    /// <summary>
    /// Upper- and mixed-case names of one timing share a value.
    /// </summary>
    public enum ChannelTiming
    {
        Reserved = 0,
        FIXED = 1,
        Fixed = FIXED,
        VARIABLE = 2,
        Variable = VARIABLE,
        EMG = 3,
        COUNT = 4
    }

    public enum SelectionState
    {
        Unselected, Selected
    }

    public enum ComponentType
    {
        Trigno_Mini
    }
}

namespace SolmeLix.Utils.Simulated
{
    public enum SignalType
    {
        EMGPlus, Force_POUNDS
    }
}

namespace SolmeLix.Utils.TrignoConfiguration
{
    public enum FREQUENCY_SETS
    {
        EMG_A, EMG_B, EMG_C, EMG_D, EMG_MFG1, EMG_MFG2, EMG_MFG3, CUSTOM
    }

    public enum LINK_TRANSMISSION_MODE
    {
        NORMAL, EXTRA_RANGE, AUTO_ADAPTIVE
    }

    public enum ANT_DEVICE_TYPE
    {
        ANY, BIKE_POWER, MOXY, HEART_RATE, SPEED_CADENCE, CADENCE, SPEED
    }

    public enum BT_DEVICE_TYPE
    {
        MOXY, DYNAMOMETER, PORTABLE_WORKOUT, VO2, HEART_RATE, CADENCE, SPEED, SPEED_CADENCE, INSOLE_UNUSED, INSOLE_LEFT, INSOLE_RIGHT, AVANTI
    }
}
