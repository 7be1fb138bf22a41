/*
 * Builds trial timing information from a MasterBridgeTrial and passes it to the
 * StaticDataYTConverter base, through which the class serves as an IYtDataConverter. The total
 * frame count, the frames per received block and any enabled trigger offsets go into a TrialInfo.
 * Each channel of each component gets a converter chosen by its timing.
 */
using SolmeLix.DataConverters;
using SolmeLix.DataConverters.Models;
using EldaDex.Models;
using EldaDex.API.Extensions;

namespace EldaDex.API.Data;

internal class ShpfDataYTConverter(MasterBridgeTrial trial)
    : StaticDataYTConverter(ConvertToTrialInformation(trial)), IYtDataConverter
{
    private static TrialInfo ConvertToTrialInformation(MasterBridgeTrial trial)
    {
        var result = new TrialInfo(
            channelInformationsByChannelId: ConvertToChannelInformation(trial.Components),
            numberOfTotalFrames: trial.TotalNumConcatenatedFrames,
            numberOfFramesPerDataReceived: trial.FrameConcatenationLength);
        // A trigger's offset is set only when that trigger is enabled, so the offset of a disabled
        // trigger is ignored.
        if (trial.IsStartTriggerEnabled)
        {
            result.SetStartTriggerOffset(trial.StartTriggerOffset);
        }
        if(trial.IsStopTriggerEnabled)
        {
            result.SetStopTriggerOffset(trial.StopTriggerOffset);
        }
        return result;
    }

    private static IReadOnlyDictionary<Guid, ChannelYTConverterBase> ConvertToChannelInformation(IEnumerable<MasterBridgeComponent> components)
    {
        var channelInformationsByChannelId = new Dictionary<Guid, ChannelYTConverterBase>();

        foreach (var component in components)
            foreach (var channel in component.Channels)
            {
                // A FIXED channel with SamplesPerFrame of -1 gets an unaligned converter, and
                // other FIXED channels get a fixed-sampling one. At 2000 Hz the sample interval is
                // 1/2000 = 0.0005 s. Any timing other than FIXED or VARIABLE throws.
                ChannelYTConverterBase channelInformation = channel.ChannelTiming switch
                {
                    SolmeLix.Utils.ChannelTiming.FIXED =>
                        channel.SamplesPerFrame == -1
                            ? new UnalignedChannelYTConverter(sampleInterval: 1.0 / channel.SampleRate, channelOffset: channel.InitialOffset, sensorOffsetNumberOfSamples: 0)
                            : new FixedSamplingChannelYTConverter(sampleInterval: 1.0 / channel.SampleRate, channelOffset: channel.InitialOffset, sensorOffsetNumberOfSamples: 0),
                    SolmeLix.Utils.ChannelTiming.VARIABLE =>
                        new VariableSamplingChannelYTConverter(),
                    _ =>
                        throw new NotImplementedException($"Cannot handle channels with a value of {nameof(MasterBridgeChannel)}.{nameof(MasterBridgeChannel.ChannelTiming)} = {channel.ChannelTiming}")
                };
                // Add throws if two channels share a Guid, even across components.
                channelInformationsByChannelId.Add(channel.Guid, channelInformation);
            }

        return channelInformationsByChannelId;
    }
}
