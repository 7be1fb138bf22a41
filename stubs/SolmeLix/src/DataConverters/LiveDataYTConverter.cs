// Stand-in for the device SDK (namespace SolmeLix.DataConverters): the live converter fed by a
// streaming pipeline. It converts the frames its data source raises into YT time series, as the
// static converter does for stored ones; with no pipeline no live data reaches it.
using SolmeLix.Channels;
using SolmeLix.DataConverters.Utility;
using SolmeLix.Events;
using SolmeLix.Pipelines;
using SolmeLix.Utils;

namespace SolmeLix.DataConverters
{
    public class LiveDataYTConverter
    {
        private static readonly InitialOffsetCalculator _initialOffsetCalculator = new InitialOffsetCalculator();

        private readonly Pipeline _pipeline;
        private int _streamDelayFrames;
        private Dictionary<Guid, ChannelYTConverterBase> _channelConverters;
        private int _numberOfFramesConverted;
        private double _startTriggerTime;

        /// <summary>
        /// Converts the frames <paramref name="dataReadySource"/> raises, with the channels the
        /// pipeline's sensors and transforms have when the first frames of a collection arrive.
        /// </summary>
        public LiveDataYTConverter(Pipeline pipeline, ICustomDataReadySource dataReadySource)
        {
            _pipeline = pipeline;
            pipeline.CollectionStarted += (_, _) => Reset();
            pipeline.CollectionComplete += (_, _) =>
            {
                // A delay applies to the stream it was set for.
                Reset();
                _streamDelayFrames = 0;
            };
            dataReadySource.CollectionDataReady += OnCollectionDataReady;
        }

        public event EventHandler<YTDataReadyEventArgs> DataReady;

        /// <summary>
        /// The frames skipped at the start of the stream before the source raises any: channel
        /// offsets are counted from the first frame kept.
        /// </summary>
        public void SetStreamDelay(int numberOfFramesToSkip)
        {
            _streamDelayFrames = numberOfFramesToSkip;
        }

        private void Reset()
        {
            _channelConverters = null;
            _numberOfFramesConverted = 0;
            _startTriggerTime = 0;
        }

        private void OnCollectionDataReady(object sender, ComponentDataReadyEventArgs e)
        {
            _channelConverters ??= GetChannels().DistinctBy(channel => channel.Id).ToDictionary(channel => channel.Id, GetChannelConverter);
            var ytData = new Dictionary<Guid, List<(double Time, double Value)>>[e.Data.Length];
            for (int i = 0; i < e.Data.Length; i++)
            {
                var frame = e.Data[i];
                if (frame.IsStartFrame)
                {
                    _startTriggerTime = TimeStampToFrameNumberOffsetConverter.ToSeconds(frame.StartTriggerOffset);
                }
                var frameIndex = _numberOfFramesConverted++;
                ytData[i] = new Dictionary<Guid, List<(double Time, double Value)>>();
                foreach (var sensor in frame.SensorData)
                {
                    foreach (var channel in sensor.ChannelData)
                    {
                        ytData[i].Add(channel.Id, Convert(channel.Id, frameIndex, sensor.FrameOffset, channel.Data));
                    }
                }
                foreach (var transform in frame.TransformData)
                {
                    ytData[i].Add(transform.Id, Convert(transform.Id, frameIndex, 0, transform.Data));
                }
            }
            DataReady?.Invoke(this, new YTDataReadyEventArgs(ytData));
        }

        private List<(double Time, double Value)> Convert(Guid channelId, int frameIndex, ushort frameOffset, List<double> samples)
        {
            return _channelConverters[channelId].Convert(frameIndex, TimeStampToFrameNumberOffsetConverter.FRAME_INTERVAL,
                TimeStampToFrameNumberOffsetConverter.ToSeconds(frameOffset), samples, _startTriggerTime);
        }

        private IEnumerable<Channel> GetChannels()
        {
            return _pipeline.TrignoRfManager.Components.SelectMany(component => component.TrignoChannels)
                .Concat(_pipeline.TrignoLinkManager.Components.SelectMany(component => component.LinkChannels))
                .Concat(_pipeline.TrignoSimulatedManager.Components.SelectMany(component => component.TrignoChannels))
                .Concat(_pipeline.TransformManager.TransformList.SelectMany(transform => transform.OutputChannels));
        }

        /// <summary>
        /// A fixed channel with -1 samples per frame has no fixed count per frame and so is
        /// unaligned, as for a stored trial.
        /// </summary>
        private ChannelYTConverterBase GetChannelConverter(Channel channel)
        {
            var sampleInterval = 1.0 / channel.SampleRate;
            var channelOffset = _initialOffsetCalculator.GetInitialOffset(sampleInterval, channel.GetInitialOffset(), _streamDelayFrames);
            return channel.ChannelTiming switch
            {
                ChannelTiming.FIXED => channel.SamplesPerFrame == -1
                    ? new UnalignedChannelYTConverter(sampleInterval, channelOffset, 0)
                    : new FixedSamplingChannelYTConverter(sampleInterval, channelOffset, 0),
                _ => new VariableSamplingChannelYTConverter(),
            };
        }
    }

    public class YTDataReadyEventArgs : EventArgs
    {
        public YTDataReadyEventArgs(Dictionary<Guid, List<(double Time, double Value)>>[] ytData)
        {
            YTData = ytData;
        }

        /// <summary>
        /// One dictionary per frame, each keyed by channel id.
        /// </summary>
        public Dictionary<Guid, List<(double Time, double Value)>>[] YTData { get; }
    }
}
