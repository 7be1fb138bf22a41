/*
 * Names the kinds of channel a reader can distinguish, with Unknown as zero so a default or unset
 * value of this enum reads as Unknown.
 */
namespace FileReader.Shpf.Enums;

public enum ChannelType
{
    Unknown = 0,
    /// <summary>
    /// Members after Unknown take consecutive implicit values (EMG is 1, ANALOG 2, RMS 3), so
    /// inserting or reordering a member shifts the number of every later one.
    /// </summary>
    EMG,   // Vin, Vext
    ANALOG,// 25 Hz
    RMS,
    ArithmeticMean,
    MedianFrequency,
    ACC, // Accelerometer
    GYRO, // Gyroscope
    MAG, // Magnetometer
    ORIENTATION, // Quaternion
    ACCURACY, // Quaternion Accuracy
    Debug, // Debug
    SkinCheck, // scvFirmVersion 4,0,1
    Pressure, // EMGBOX PRESSURE
    HeartRate,
    SaturatedHemoglobinPercentage,
    TotalHemoglobinConcentration,
    Count,
    Speed,
    Distance,
    AverageCadence,
    AverageAngularVelocity, 
    AverageTorque,
    AveragePower,
    Coordinate,
    Progress,
    BreathState,
    RF,
    Tv,
    Ve,
    VO2,
    FeO2,
    Temperature,
    Humidity,
    Frequency,
    EvrelixChannel16bit,
    EvrelixChannel32bit,
    ImpedanceChannel16bit,
    OldKinematics16bit,
    LegacyKinematics16bit,
    Kinematics16bit,
    AuxMap16bit,
    AmcapsifterVPX,
    BlackTrigno,
    Capsifter,
    CapsifterVPX,
    EdgoniometerVPX,
    EdgonioVPX,
    FingerCapsifterVPX,
    FingerGoniometerVPX,
    FingerSGoniometerVPX,
    FingerSVPX,
    FusionTrigno,
    GoniometerVPX,
    ICHSVPX,
    Inclinometer,
    JBarsVPX,
    LinkAccel,
    LinkQuatMag,
    MuscleDrawEMG,
    MuscleDrawForce,
    MuscleDrawMaxFreq,
    MuscleDrawMMT,
    MuscleDrawRFD,
    MuscleDrawVelocity,
    PassThroughMusclular,
    PassThroughPAQs,
    PassThroughVPX,
    RangeofMotion,
    SGoniometerVPX,
    SGonioVPX,
    SVPX,
    TransitionRate,
    UnitVector,
    VPX,
    /// <summary>
    /// An alias with the same value as MAG, so both names compare equal.
    /// </summary>
    Magnetometer = MAG,
    /// <summary>
    /// An alias for Unknown, which is zero.
    /// </summary>
    Undefined = Unknown
}
