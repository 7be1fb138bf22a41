/*
 * Pairs each channel type read from shpf files with the same-named member of the SolmeLix.Utils
 * channel type enum, so channel kinds can move between file data and the rest of the program. The
 * table and the two defaults are what EnumHelper is given; the conversion logic itself lives in
 * that base class.
 */
using IxdaVik.Enums;
using FileReader.Shpf.Enums;

namespace EldaDex.FileManagement.EnumConverters;
/// <summary>
/// The first type argument is the file-side enum and the second the SolmeLix.Utils one, and every
/// table row keeps that order: key from the file, value for SolmeLix.
/// </summary>
public class ChannelTypeConverter : EnumHelper<FileReader.Shpf.Enums.ChannelType, SolmeLix.Utils.ChannelTypes>
{
    /// <summary>
    /// A new file channel type needs a row here. The collection initializer calls Dictionary.Add,
    /// so a repeated key throws an ArgumentException when the converter is constructed instead of
    /// replacing the earlier row.
    /// </summary>
    protected override Dictionary<FileReader.Shpf.Enums.ChannelType, SolmeLix.Utils.ChannelTypes> Conversions { get; } = new()
    {
        { ChannelType.AmcapsifterVPX, SolmeLix.Utils.ChannelTypes.AmcapsifterVPX },
        { ChannelType.BlackTrigno, SolmeLix.Utils.ChannelTypes.BlackTrigno },
        { ChannelType.Capsifter, SolmeLix.Utils.ChannelTypes.Capsifter },
        { ChannelType.CapsifterVPX, SolmeLix.Utils.ChannelTypes.CapsifterVPX },
        { ChannelType.EdgoniometerVPX, SolmeLix.Utils.ChannelTypes.EdgoniometerVPX },
        { ChannelType.EdgonioVPX, SolmeLix.Utils.ChannelTypes.EdgonioVPX },
        { ChannelType.FingerCapsifterVPX, SolmeLix.Utils.ChannelTypes.FingerCapsifterVPX },
        { ChannelType.FingerGoniometerVPX, SolmeLix.Utils.ChannelTypes.FingerGoniometerVPX },
        { ChannelType.FingerSGoniometerVPX, SolmeLix.Utils.ChannelTypes.FingerSGoniometerVPX },
        { ChannelType.FingerSVPX, SolmeLix.Utils.ChannelTypes.FingerSVPX },
        { ChannelType.FusionTrigno, SolmeLix.Utils.ChannelTypes.FusionTrigno },
        { ChannelType.GoniometerVPX, SolmeLix.Utils.ChannelTypes.GoniometerVPX },
        { ChannelType.ICHSVPX, SolmeLix.Utils.ChannelTypes.ICHSVPX },
        { ChannelType.Inclinometer, SolmeLix.Utils.ChannelTypes.Inclinometer },
        { ChannelType.JBarsVPX, SolmeLix.Utils.ChannelTypes.JBarsVPX },
        { ChannelType.LinkAccel, SolmeLix.Utils.ChannelTypes.LinkAccel },
        { ChannelType.LinkQuatMag, SolmeLix.Utils.ChannelTypes.LinkQuatMag },
        { ChannelType.Magnetometer, SolmeLix.Utils.ChannelTypes.Magnetometer },
        { ChannelType.MuscleDrawEMG, SolmeLix.Utils.ChannelTypes.MuscleDrawEMG },
        { ChannelType.MuscleDrawForce, SolmeLix.Utils.ChannelTypes.MuscleDrawForce },
        { ChannelType.MuscleDrawMaxFreq, SolmeLix.Utils.ChannelTypes.MuscleDrawMaxFreq },
        { ChannelType.MuscleDrawMMT, SolmeLix.Utils.ChannelTypes.MuscleDrawMMT },
        { ChannelType.MuscleDrawRFD, SolmeLix.Utils.ChannelTypes.MuscleDrawRFD },
        { ChannelType.MuscleDrawVelocity, SolmeLix.Utils.ChannelTypes.MuscleDrawVelocity },
        { ChannelType.PassThroughMusclular, SolmeLix.Utils.ChannelTypes.PassThroughMusclular },
        { ChannelType.PassThroughPAQs, SolmeLix.Utils.ChannelTypes.PassThroughPAQs },
        { ChannelType.PassThroughVPX, SolmeLix.Utils.ChannelTypes.PassThroughVPX },
        { ChannelType.RangeofMotion, SolmeLix.Utils.ChannelTypes.RangeofMotion },
        { ChannelType.SGoniometerVPX, SolmeLix.Utils.ChannelTypes.SGoniometerVPX },
        { ChannelType.SGonioVPX, SolmeLix.Utils.ChannelTypes.SGonioVPX },
        { ChannelType.SVPX, SolmeLix.Utils.ChannelTypes.SVPX },
        { ChannelType.TransitionRate, SolmeLix.Utils.ChannelTypes.TransitionRate },
        { ChannelType.Undefined, SolmeLix.Utils.ChannelTypes.Undefined },
        { ChannelType.UnitVector, SolmeLix.Utils.ChannelTypes.UnitVector },
        { ChannelType.VPX, SolmeLix.Utils.ChannelTypes.VPX }
    };

    /// <summary>
    /// Undefined is the default on both sides and also has its own row mapping Undefined to
    /// Undefined, so the two defaults agree with the table. These get-only auto-properties are set
    /// once per instance.
    /// </summary>
    protected override ChannelType DefaultEnumValue { get; } = ChannelType.Undefined;
    protected override SolmeLix.Utils.ChannelTypes DefaultOtherValue { get; } = SolmeLix.Utils.ChannelTypes.Undefined;
}
