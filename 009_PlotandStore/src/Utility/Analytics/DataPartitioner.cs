using System;
using System.Collections.Generic;
using System.Linq;
using EldaDex.FileManagement.Shpf;

namespace Plot_and_Store.Utility.Analytics;

public class DataPartitioner
{
    /// <summary>
    /// Partitions the provided channels into sub-parts using the start-stop times provided in 
    /// partitionStartEndTime, keeping only the data values of each sample
    /// </summary>
    /// <returns>The data values per channel and partition</returns>
    public static Dictionary<Guid, List<List<double>>> Partition(IYtDataStream dataStream,
        IEnumerable<(double startTime, double endTime)> partitionStartEndTime, IEnumerable<Guid> channelGuids)
    {
        return Partition(dataStream, partitionStartEndTime, channelGuids, pair => pair.data);
    }

    /// <summary>
    /// Partitions the provided channels into sub-parts, converting each (time, data) sample with convert
    /// </summary>
    public static Dictionary<Guid, List<List<T>>> Partition<T>(IYtDataStream dataStream,
        IEnumerable<(double startTime, double endTime)> partitionStartEndTime, IEnumerable<Guid> channelGuids,
        Func<(double timeSeconds, double data), T> convert)
    {
        // Every requested channel gets an entry up front, so it is present even with no regions. A
        // duplicate Guid makes Add throw.
        var retList = new Dictionary<Guid, List<List<T>>>();

        foreach (Guid guid in channelGuids)
        {
            retList.Add(guid, new List<List<T>>());
        }

        // Each region adds one inner list per channel, in the order the regions are given. A Guid
        // returned by GetYTData that was not requested throws KeyNotFoundException.
        foreach (var (startTime, endTime) in partitionStartEndTime)
        {
            var ytData = dataStream.GetYTData(startTime, endTime, channelGuids);
            foreach (var (guid, ytPairs) in ytData)
            {
                // ToList copies the samples, so the result does not stay bound to the stream's
                // enumeration.
                var stPairs = ytPairs.Select(convert).ToList();
                retList[guid].Add(stPairs);
            }
        }

        return retList;
    }
}
