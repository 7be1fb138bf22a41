using SolmeLix.Utils;
using EldaDex.Models;

namespace EldaDex.Utility.Extensions;

/// <summary>
/// An extension class for the <see cref="MasterBridgeTrial"/> class that provides additional methods for managing channel and frame data
/// </summary>
public static class MasterBridgeTrialExtensions
{
    /// <summary>
    ///           Dictionary per every data channel for given frame value Tup[MailBoxIndex, List[Values]]
    /// </summary>
    /// <param name="readSize">How many rows to read</param>
    /// <param name="readIndex">
    /// In/Out Param
    /// <para>
    /// Reference to the which data index to start reading from.<br />
    /// After reading, <paramref name="readIndex"/> will be incremented by the <paramref name="readSize"/>
    /// </para>
    /// </param>
    /// <returns>
    /// <paramref name="readSize"/> amount of Dictionaries per every data channel for given frame value Tup[MailBoxIndex, List[Values]]
    /// OR
    /// Remaining amount of Dictionaries per every data channel for given frame value Tup[MailBoxIndex, List[Values]]
    /// <para>
    /// This depends on if there are enough samples to be read based on <paramref name="readIndex"/>
    /// </para>
    /// </returns>
    public static Dictionary<Guid, (ushort, List<double>)>[] TryReadFrames(this MasterBridgeTrial trial, int readSize, ref int readIndex)
    {
        // Clamps the request to what remains. Example: 100 frames in total, readIndex 90 and
        // readSize 25 read 10 frames and leave readIndex at 100, so the next call reads 0.
        int numSamplesAvailableToRead = trial.TotalNumConcatenatedFrames - readIndex;
        readSize = Math.Min(numSamplesAvailableToRead, readSize);

        Dictionary<Guid, (ushort, List<double>)>[] data = trial.DataStream.GetData(readIndex, readSize);
        // Advances by the clamped size, not the requested one, so readIndex never passes the end
        // on a valid start.
        readIndex += readSize;

        return data;
    }
    
    /// <summary>
    /// Every data channel for given frame value Tup[MailBoxIndex, List[Values]]
    /// </summary>
    /// <returns>Entire available data stream</returns>
    public static Dictionary<Guid, (ushort, List<double>)>[] ReadAllFrames(this MasterBridgeTrial trial)
    {
        // Reads from frame 0 through the stream's own frame count and leaves any TryReadFrames
        // cursor untouched.
        return trial.DataStream.GetData(0, trial.DataStream.TotalNumConcatenatedFrames);
    }
    
    /// <summary>
    /// Constructs a list of channel GUIDs from the trial's components
    /// </summary>
    /// <param name="trial">The trial containing the components and channels to be used</param>
    /// <param name="includeVariableChannels">Whether channels with variable timing should be included</param>
    /// <returns>A list of channel GUIDs present in the trial's components</returns>
    public static List<Guid> ConstructChannelGuids(this MasterBridgeTrial trial, bool includeVariableChannels = true)
    {
        List<Guid> channelGuids = new();

        foreach (MasterBridgeComponent bridgeComponent in trial.Components)
        {
            foreach (MasterBridgeChannel bridgeChannel in bridgeComponent.Channels)
            {
                // With includeVariableChannels false, only channels that are logged and whose
                // timing is not variable are added.
                if (bridgeChannel.LogThisChannel && (bridgeChannel.ChannelTiming != ChannelTiming.Variable || includeVariableChannels))
                {
                    // Channels are added in component order, then channel order within each
                    // component.
                    channelGuids.Add(bridgeChannel.Guid);
                }
            }
        }

        return channelGuids;
    }
    
    /// <summary>
    /// Removes variable channels from the provided list of GUIDs
    /// </summary>
    /// <param name="trial">The trial containing the components and channels to be used</param>
    /// <param name="channelGuids">The list of channel GUIDs to remove variable channels from</param>
    public static void RemoveVariableChannels(this MasterBridgeTrial trial, List<Guid> channelGuids)
    {
        // Edits the caller's list in place and returns nothing.
        foreach (MasterBridgeChannel bridgeChannel in trial.Components.SelectMany(c => c.Channels))
        {
            if (bridgeChannel.ChannelTiming == ChannelTiming.Variable && channelGuids.Contains(bridgeChannel.Guid))
            {
                // List.Remove drops only the first match, so a Guid listed twice keeps one copy.
                channelGuids.Remove(bridgeChannel.Guid);
            }
        }
    }
}
