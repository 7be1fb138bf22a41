/*
 * Turns an array of frames into one dictionary per frame, keyed by channel or transform Id, where
 * each value holds a frame offset and samples. Sensor channels are read first. If requested,
 * transform outputs are then added to the same per-frame dictionary with offset 0. Samples from
 * dropped packets become DROPPED_SAMPLE_VALUE.
 */
using SolmeLix.Transforms;

namespace EldaDex.API.Data;

internal class DataReadyEventDataParser
{
    public const double DROPPED_SAMPLE_VALUE = 0.0;

    public Dictionary<Guid, (ushort SensorFrameOffset, List<double> Samples)>[] ParseWithOffsets(FrameData[] frameData, bool parseTransformData = true)
    {
        return parseTransformData
            ? Parse(
                frameData,
                (frame, sensor, channel) => (sensor.FrameOffset, GetSamples(channel, sensor.IsDroppedPacket)),
                (frame, transform) => (SensorFrameOffset: (ushort)0, transform.Data)
            )
            : Parse(
                frameData,
                (frame, sensor, channel) => (sensor.FrameOffset, GetSamples(channel, sensor.IsDroppedPacket))
            );
    }


    private static List<double> GetSamples(ChannelData channel, bool isDropped)
    {
        // A dropped packet with no samples still yields one placeholder value, while a dropped
        // packet with three samples yields three zeros.
        if (channel.Data.Count == 0 && isDropped)
        {
            return new List<double>()
            {
                DROPPED_SAMPLE_VALUE
            };
        }
        else
        {
            return channel.Data.Select((sampleValue, index) => isDropped ? DROPPED_SAMPLE_VALUE : sampleValue).ToList();
        }
    }

    private static Dictionary<Guid, T>[] Parse<T>(
        FrameData[] frameData,
        Func<FrameData, SensorData, ChannelData, T> getParsedContent)
    {
        var dataByID = new Dictionary<Guid, T>[frameData.Length];

        for (var i = 0; i < frameData.Length; ++i)
        {
            // The result array is index-aligned with frameData, and Add throws if two channels in
            // one frame share an Id.
            dataByID[i] = [];

            var frame = frameData[i];
            foreach (var sensor in frame.SensorData)
                foreach (var channel in sensor.ChannelData)
                    dataByID[i].Add(channel.Id, getParsedContent(frame, sensor, channel));
        }

        return dataByID;
    }

    private static Dictionary<Guid, T>[] Parse<T>(
        FrameData[] frameData,
        Func<FrameData, SensorData, ChannelData, T> getParsedContent,
        Func<FrameData, TransformData, T> getParsedTransformContent)
    {
        // Transform entries go into the sensor dictionaries, so a transform Id equal to a channel
        // Id in the same frame makes Add throw.
        var dataByID = Parse(frameData, getParsedContent);

        for (var i = 0; i < frameData.Length; ++i)
        {
            var frame = frameData[i];
            foreach (var t in frame.TransformData)
                dataByID[i].Add(t.Id, getParsedTransformContent(frame, t));
        }

        return dataByID;
    }
}
