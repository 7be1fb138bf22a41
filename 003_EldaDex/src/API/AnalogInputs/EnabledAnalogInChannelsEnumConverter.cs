/*
 * Supplies the lookup table that the EnumHelper base uses to turn an enabled-channel choice into
 * the device's channel-count setting. AnalogInputConfiguration.ToApi calls ToOther with it.
 */
using EldaDex.API.AnalogInputs;
using IxdaVik.Enums;
using System.Collections.Generic;

using TrignoCentroEnum = SolmeLix.Utils.TrignoCentro.WiredAnalogInputSettings.NumberOfChannelsAndSampleRate;

namespace EldaDex.API.AnalogInputs
{
    /// <summary>
    /// Maps each enabled-channel choice to the device setting. One and Mic share a
    /// setting, so the reverse mapping is ambiguous.
    /// </summary>
    internal class EnabledAnalogInChannelsEnumConverter : EnumHelper<EnabledAnalogInChannels, TrignoCentroEnum>
    {
        /// <summary>
        /// Six choices map onto five device values, and Mic sends the same setting as One. The
        /// table is keyed by the app's enum, so each choice appears once as a key.
        /// </summary>
        protected override Dictionary<EnabledAnalogInChannels, TrignoCentroEnum> Conversions { get; } = new()
        {
            { EnabledAnalogInChannels.None, TrignoCentroEnum.Channel_0_0_KHz_FrameSize_07 },
            { EnabledAnalogInChannels.One, TrignoCentroEnum.Channel_1_0222_KHz_FrameSize_08 },
            { EnabledAnalogInChannels.Mic, TrignoCentroEnum.Channel_1_0222_KHz_FrameSize_08 },
            { EnabledAnalogInChannels.OneToTwo, TrignoCentroEnum.Channel_2_02222_KHz_FrameSize_09 },
            { EnabledAnalogInChannels.OneToFour, TrignoCentroEnum.Channel_4_02222_KHz_FrameSize_10 },
            { EnabledAnalogInChannels.OneToSix, TrignoCentroEnum.Channel_6_032222_KHz_FrameSize_11 }
        };
    }
}
