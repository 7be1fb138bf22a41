/*
 * Tracks elapsed stream time by counting the frames received during a collection, and resets on
 * collection start and completion. Start and completion always come from the pipeline. Frames come
 * either from the pipeline or from an ICustomDataReadySource such as the API bridge, depending on
 * which public constructor is used.
 */
using SolmeLix.DataConverters;
using SolmeLix.DataConverters.Utility;
using SolmeLix.Events;
using SolmeLix.Pipelines;

namespace EldaDex.API.Utility;

public class StreamClock : IStreamClock
{
    public StreamClock(Pipeline pipeline) : this(pipeline, handler => pipeline.CollectionDataReady += handler)
    {
    }

    public StreamClock(Pipeline pipeline,  ICustomDataReadySource customDataReadySource ) : this(pipeline, handler => customDataReadySource.CollectionDataReady += handler)
    {
    }

    /// <summary>
    /// All three handlers are attached here, and no code in this class detaches them, so the clock
    /// follows every collection of these sources.
    /// </summary>
    private StreamClock(Pipeline pipeline , Action<EventHandler<ComponentDataReadyEventArgs>> subscribeToDataReadyEvent)
    {
        pipeline.CollectionStarted += OnCollectionStarted;
        subscribeToDataReadyEvent(OnCollectionDataReady);
        pipeline.CollectionComplete += OnCollectionComplete;
    }

    public double StreamTime { get; private set; }
    private uint _numFramesProcessed = 0;
    private TimeStampToFrameNumberOffsetConverter _timeStampToFrameNumberOffsetConverter = new(false, 0);
    private void OnCollectionStarted(object sender, CollectionStartedEvent e) => Reset();
    /// <summary>
    /// Frame counts accumulate across batches: after batches of 5 and 3 frames, StreamTime is
    /// converted from frame 8.
    /// </summary>
    private void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)
    {
        _numFramesProcessed += (uint)e.Data.Length;
        var startFrame = e.Data.FirstOrDefault(data => data.IsStartFrame);
        var startTriggerOffset = startFrame?.StartTriggerOffset ?? 0;
        // Only a start frame with a nonzero offset replaces the converter. Later batches without
        // one keep it, so the offset holds until the next Reset.
        if (startTriggerOffset != 0)
        {
            _timeStampToFrameNumberOffsetConverter = new(true, startTriggerOffset);
        }
        StreamTime = _timeStampToFrameNumberOffsetConverter.ConvertToTimeStamp((_numFramesProcessed,0));
    }
    private void OnCollectionComplete(object sender, CollectionCompleteEvent e) => Reset();
    private void Reset()
    {
        _numFramesProcessed = 0;
        _timeStampToFrameNumberOffsetConverter = new(false, 0);
        StreamTime = 0;
    }
}
