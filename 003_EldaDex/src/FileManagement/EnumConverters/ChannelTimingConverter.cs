using IxdaVik.Enums;
using FileReader.Shpf.Enums;

namespace EldaDex.FileManagement.EnumConverters;
/// <summary>
/// Maps shpf channel timing to the interface timing; fixed and variable timing, and the three values that are not timings.
/// </summary>
public class ChannelTimingConverter : EnumHelper<FileReader.Shpf.Enums.ChannelTiming, SolmeLix.Utils.ChannelTiming>
{
    /// <summary>
    /// COUNT serves as the fill value on both sides when a conversion fails.
    /// </summary>
    protected override ChannelTiming DefaultEnumValue => ChannelTiming.COUNT;   //ChannelTiming.COUNT is fill value for error conversions
    protected override SolmeLix.Utils.ChannelTiming DefaultOtherValue => SolmeLix.Utils.ChannelTiming.COUNT; //ChannelTiming.COUNT is fill value for error conversions
    protected override Dictionary<FileReader.Shpf.Enums.ChannelTiming, SolmeLix.Utils.ChannelTiming> Conversions { get; } = new()
    {
        { ChannelTiming.Fixed, SolmeLix.Utils.ChannelTiming.FIXED },
        { ChannelTiming.Variable, SolmeLix.Utils.ChannelTiming.VARIABLE },
        { ChannelTiming.Reserved, SolmeLix.Utils.ChannelTiming.Reserved },
        { ChannelTiming.EMG, SolmeLix.Utils.ChannelTiming.EMG },
        { ChannelTiming.COUNT, SolmeLix.Utils.ChannelTiming.COUNT },

    };
}
