/*
 * Builds a simulated channel that mirrors a bridge channel's rate, frame size, units, timing and
 * identity.
 */
using SolmeLix.Channels.Simulated;
using SolmeLix.Utils.Simulated;
using EldaDex.Models;

namespace EldaDex.Utility.Extensions;

/// <summary>
/// An extension class for the <see cref="MasterBridgeChannel"/> class that provides additional methods for creating simulated channels
/// </summary>
public static class MasterBridgeChannelExtensions
{
    public static ChannelSim GetSimulatedChannel(this MasterBridgeChannel bridgeChannel, int sensorId, SignalType signalType = SignalType.Force_POUNDS)
    {
        // The sensor id, samples per frame, units, timing and sample rate go to the constructor.
        var simulatedChannel = new ChannelSim(sensorId,
                                              bridgeChannel.SamplesPerFrame,
                                              bridgeChannel.Units,
                                              bridgeChannel.ChannelTiming,
                                              SignalType.Force_POUNDS, // hardcoded, for now
                                              bridgeChannel.SampleRate);

        // Naming and identity are copied after construction. Name, internal name, type and initial
        // offset are copied as they are, and the bridge channel's Guid becomes the Id.
        simulatedChannel.Name = bridgeChannel.Name;
        simulatedChannel.InternalName = bridgeChannel.InternalName;
        simulatedChannel.Id = bridgeChannel.Guid;
        simulatedChannel.Type = bridgeChannel.ChannelType;
        simulatedChannel.InitialOffset = bridgeChannel.InitialOffset;

        return simulatedChannel;
    }
}
