using FileReader.Shpf.DataStream;
using EldaDex.API.Data;
using EldaDex.Models;

namespace EldaDex.FileManagement.Shpf;

public class YtDataStream : IYtDataStream
{
    private const double TRIGNO_FRAME_INTERVAL = 0.0135;

    private readonly IDataStream _dataStream;
    private readonly IYtDataConverter _converter;
    private readonly double _frameLengthSeconds;

    public YtDataStream(MasterBridgeTrial trial) : this(trial.DataStream, new ShpfDataYTConverter(trial)) { }
    public YtDataStream(IDataStream dataStream, IYtDataConverter converter)
    {
        _dataStream = dataStream;
        _converter = converter;
        // One concatenated frame lasts FrameConcatenationLength frame intervals, e.g. 4 * 0.0135 =
        // 0.054 s.
        _frameLengthSeconds = _dataStream.FrameConcatenationLength * TRIGNO_FRAME_INTERVAL;
    }
    /// <summary>
    /// Get YT data between the specified time range. If startTime and endTime are null, reads full trial duration.
    /// </summary>
    /// <param name="startTime">Start time in seconds</param>
    /// <param name="endTime">End time in seconds</param>
    /// <param name="channelGuids">Channel guids</param>
    /// <returns>A dictionary of channel guids to List of (time, data) tuples</returns>
    /// <exception cref="ArgumentException"></exception>
    public Dictionary<Guid, List<(double, double)>> GetYTData(double? startTime, double? endTime, IEnumerable<Guid> channelGuids)
    {
        // Equal times are rejected using a small tolerance rather than exact comparison.
        if (startTime.HasValue && endTime.HasValue && (endTime < startTime || Math.Abs(endTime.Value - startTime.Value) < 0.0000000001))
        {
            throw new ArgumentException($"{startTime} must be less than {endTime}");
        }
        //offsets the beginning of data fetched by 1 SHPF frame before time needed for ERROR_CORRECTION
        var firstDataRequestedConcatenatedFrame = startTime.HasValue ? (int)Math.Floor((double)(startTime.Value / _frameLengthSeconds)) - 1 : 0;
        // E.g. startTime 0.1 with 0.054 s frames gives floor(1.85) - 1 = 0; negative results are
        // clamped to 0.
        firstDataRequestedConcatenatedFrame = Math.Clamp(firstDataRequestedConcatenatedFrame, 0, _dataStream.TotalNumConcatenatedFrames);
        //adds an offset after the end of data fetched by 1 SHPF frame after time needed for ERROR_CORRECTION
        var numberOfDataRequestedConcatenatedFrames = endTime.HasValue ? (int)Math.Ceiling((double)(endTime.Value / _frameLengthSeconds)) + 1 : _dataStream.TotalNumConcatenatedFrames;
        // E.g. endTime 0.3 gives ceil(5.56) + 1 = 7, clamped to the stream length. This is an end
        // index, not a count.
        numberOfDataRequestedConcatenatedFrames = Math.Clamp(numberOfDataRequestedConcatenatedFrames, 0, _dataStream.TotalNumConcatenatedFrames);

        //dataStream.GetData has a fetch limit of DataFetchMaxPageSize, if number requested frames exceed the max page size the fetched data will be truncated to DataFetchMaxPageSize frames
        var hpfData = _dataStream.GetData(firstDataRequestedConcatenatedFrame, numberOfDataRequestedConcatenatedFrames - firstDataRequestedConcatenatedFrame, channelGuids);

        //NOTE: ytData starts at t but hpfData starts at startTime - one shpf frame
        var ytData = _converter.GetYTData(hpfData, firstDataRequestedConcatenatedFrame);
        // Data from every fetched frame is concatenated per channel in frame order.
        var ytDataMerged = new Dictionary<Guid, List<(double time, double data)>>();
        foreach (var frame in ytData)
        {
            foreach (var (channelGuid, channelData) in frame)
            {
                if (!ytDataMerged.TryGetValue(channelGuid, out var channelList))
                {
                    channelList = new List<(double time, double data)>();
                    ytDataMerged[channelGuid] = channelList;
                }
                // The padded frames fetched above are trimmed here to the half-open range
                // [startTime, endTime).
                channelList.AddRange(channelData.Where(d =>
                    (!startTime.HasValue || d.x >= startTime) &&
                    (!endTime.HasValue || d.x < endTime)));
            }
        }

        return ytDataMerged;
    }
}
