/*
 * Extends an ITransformManager to return a copy of the component list in which each single-sensor
 * transform output channel is appended to its parent component. Raw-data transforms, disabled or
 * Unknown-type channels, and bound ChannelTransform channels are skipped. Each match rebuilds the
 * component through its builder with the existing channels plus the new one. The new channel is
 * numbered after the highest local channel number and gets an initial offset adjusted for skipped
 * frames.
 */
using SolmeLix.Channels;
using SolmeLix.Channels.Transform;
using SolmeLix.DataConverters.Utility;
using SolmeLix.Transforms;
using SolmeLix.Utils;
using EldaDex.Models;

namespace EldaDex.API.Extensions;

public static class TransformManagerExtensions
{
    public static List<MasterBridgeComponent> CreateConfiguredComponentsFromTransforms(
        this SolmeLix.Contracts.ITransformManager transformManager,
        IEnumerable<MasterBridgeComponent> components,
        int numberOfSkippedFrames)
    {
        // Works on a copy, so the caller's sequence is left as it is, and matched entries are
        // replaced by rebuilt components.
        var configuredComponents = new List<MasterBridgeComponent>(components);

        foreach (var transform in transformManager.TransformList)
        {
            // Skip transforms that represent raw data.
            if (transform is TransformRawData)
                continue;

            foreach (var channel in transform.OutputChannels)
            {
                var isProducedButDisabled = !(channel.IsEnabled && channel.Type != ChannelTypes.Unknown);
                var isPassThroughWithUnusedParentSensors = channel is ChannelTransform && channel.IsBound;

                if (isProducedButDisabled || isPassThroughWithUnusedParentSensors)
                    continue;

                var guidsOfInvolvedSensors = transformManager.GetParentSensorGuids(channel.Id);
                // Channels derived from several sensors, or from none, have no single owner and
                // are not added.
                if (guidsOfInvolvedSensors.Count == 1)
                {
                    for (var componentIndex = 0; componentIndex < configuredComponents.Count(); ++componentIndex)
                    {
                        var component = configuredComponents[componentIndex];

                        if (component.Guid == guidsOfInvolvedSensors[0])
                        {
                            // The pre-increment below numbers the new channel one past the
                            // highest, so with channels 1 to 4 it gets 5. Max throws if the
                            // component has no channels.
                            var maxLocalChannelNumber = component.Channels.Select(c => c.LocalChannelNumber).Max();
                            var initialChannelOffset = GetInitialOffset(channel, numberOfSkippedFrames);

                            var componentBuilder = new MasterBridgeComponent.TrialComponentBuilder();
                            component.Inform(componentBuilder);

                            componentBuilder.SetChannelBuilders(
                                component.Channels.Concat(
                                    Enumerable.Repeat(
                                        MasterBridgeChannel.InformFromApi(
                                            channel,
                                            component.Type,
                                            ++maxLocalChannelNumber,
                                            component.Source.GetChannelOrigin(),
                                            true,
                                            initialChannelOffset),
                                        1)
                                )
                            );

                            configuredComponents[componentIndex] = componentBuilder.Build();
                        }
                    }
                }
            }
        }

        return configuredComponents;
    }

    public static double GetInitialOffset(Channel channel, int numberOfSkippedFrames)
    {
        // Only ChannelTransform channels carry an initial offset, and any other channel starts
        // from 0. At 2000 Hz the interval passed on is 0.0005 s.
        var initialOffset = channel is ChannelTransform transformChannel ? transformChannel.InitialOffset : default;
        var sampleInterval = 1.0 / channel.SampleRate;
        return _initialOffsetCalculator.GetInitialOffset(sampleInterval, initialOffset, numberOfSkippedFrames);
    }

    private static readonly InitialOffsetCalculator _initialOffsetCalculator = new();
}
