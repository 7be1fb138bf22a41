// Stand-in for the device SDK (namespace SolmeLix.Transforms): transforms that derive new
// channels from a channel's samples, and the static transform runner used on recorded data.
// Device-free: the computing is handed on to Signals.
using SolmeLix.Channels;
using SolmeLix.Channels.Transform;
using SolmeLix.Utils;
using SolmeLix.Utils.Functions;
using Signals;
using Signals.Features;
using Signals.Filters;

namespace SolmeLix.Transforms
{
    /// <summary>
    /// One step of a transform path. It takes the samples of one input channel, in order and
    /// possibly in several parts, and gives the samples of each of its output channels.
    /// </summary>
    public abstract class Transform
    {
        public List<Channel> OutputChannels { get; } = new List<Channel>();

        internal double SampleRate { get; private set; }

        /// <summary>
        /// Sets up the transform for an input channel and makes its output channels.
        /// </summary>
        internal virtual void Configure(Channel input)
        {
            SampleRate = input.SampleRate;
            OutputChannels.Clear();
            OutputChannels.Add(MakeOutputChannel(input, Name, input.SampleRate, input.Unit, input.GetInitialOffset()));
        }

        internal abstract string Name { get; }

        /// <summary>
        /// Processes the next part of the input and gives one list per output channel.
        /// </summary>
        internal abstract List<List<double>> Process(List<double> samples);

        private protected static ChannelTransform MakeOutputChannel(Channel input, string name, double sampleRate, Units unit, double initialOffset)
        {
            return new ChannelTransform
            {
                Id = Guid.NewGuid(),
                Name = $"{input.Name} {name}",
                InternalName = $"{input.InternalName} {name}",
                Type = input.Type,
                SampleRate = sampleRate,
                Unit = unit,
                ChannelTiming = input.ChannelTiming,
                SamplesPerFrame = sampleRate == input.SampleRate ? input.SamplesPerFrame : -1,
                IsEnabled = true,
                InitialOffset = initialOffset
            };
        }
    }

    /// <summary>
    /// Passes the samples on unchanged. Only a pipeline's transform manager lists these.
    /// </summary>
    public abstract class TransformRawData : Transform
    {
    }

    /// <summary>
    /// Adds a constant to every sample.
    /// </summary>
    public class TransformOffset : Transform
    {
        private readonly double _offset;

        public TransformOffset(double offset)
        {
            _offset = offset;
        }

        internal override string Name => "Offset";

        internal override List<List<double>> Process(List<double> samples) => [samples.Select(s => s + _offset).ToList()];
    }

    /// <summary>
    /// Applies a calibration function to every sample; the output takes the given unit.
    /// </summary>
    public class TransformCalibratedData : Transform
    {
        private readonly IFunction _function;
        private readonly Units _unit;
        private readonly string _name;

        public TransformCalibratedData(IFunction function, Units unit, string name = "Calibrated")
        {
            _function = function;
            _unit = unit;
            _name = name;
        }

        internal override string Name => _name;

        internal override void Configure(Channel input)
        {
            base.Configure(input);
            OutputChannels[0].Unit = _unit;
        }

        internal override List<List<double>> Process(List<double> samples) => [samples.Select(_function.Evaluate).ToList()];
    }

    /// <summary>
    /// The RMS of all samples given.
    /// </summary>
    public class TransformRMS : Transform
    {
        internal override string Name => "RMS";

        internal override List<List<double>> Process(List<double> samples) => [[Metrics.RMS(samples.ToArray())]];
    }

    /// <summary>
    /// The difference between the largest and the smallest sample given.
    /// </summary>
    public class TransformPeakToPeak : Transform
    {
        internal override string Name => "Peak to Peak";

        internal override List<List<double>> Process(List<double> samples) => [[samples.Max() - samples.Min()]];
    }

    /// <summary>
    /// The largest sample given, and its time in seconds from the first sample.
    /// </summary>
    public class TransformPeakValue : Transform
    {
        internal override string Name => "Peak";

        internal override void Configure(Channel input)
        {
            base.Configure(input);
            OutputChannels.Add(MakeOutputChannel(input, "Peak Time", input.SampleRate, Units.Second, input.GetInitialOffset()));
        }

        internal override List<List<double>> Process(List<double> samples)
        {
            var peak = samples.Max();
            var index = samples.IndexOf(peak);
            return [[peak], [index / SampleRate]];
        }
    }

    /// <summary>
    /// The times, in seconds from the first sample, at which the samples cross a threshold in the
    /// chosen direction, each moved by an offset. Crossings within the debounce time of the
    /// previous one are ignored; an event count above 0 limits the number of events.
    /// </summary>
    public class TransformThreshold : Transform
    {
        public enum ThresholdDirection
        {
            Ascending = 0,
            Descending,
            Both
        }

        private readonly double _threshold;
        private readonly double _debounceTime;
        private readonly ThresholdDirection _direction;
        private readonly double _offset;
        private readonly int _eventCount;

        public TransformThreshold(double threshold, double debounceTime, ThresholdDirection direction, double offset, int eventCount)
        {
            _threshold = threshold;
            _debounceTime = debounceTime;
            _direction = direction;
            _offset = offset;
            _eventCount = eventCount;
        }

        internal override string Name => "Threshold";

        internal override List<List<double>> Process(List<double> samples)
        {
            var debounceSamples = (uint)Math.Round(_debounceTime * SampleRate);
            var (indexes, polarity) = TimeDomain.Threshold(samples.ToArray(), _threshold, debounceSamples);
            var times = new List<double>();
            for (int i = 0; i < indexes.Length; i++)
            {
                if (_direction == ThresholdDirection.Both
                    || (_direction == ThresholdDirection.Ascending && polarity[i] > 0)
                    || (_direction == ThresholdDirection.Descending && polarity[i] < 0))
                {
                    // The crossing lies between the reported sample and the next one; the next
                    // one is the first on the far side.
                    times.Add((indexes[i] + 1) / SampleRate + _offset);
                }
            }
            return [_eventCount > 0 ? times.Take(_eventCount).ToList() : times];
        }
    }

    /// <summary>
    /// 1 for each sample at or above the threshold and 0 below it, holding each state for at
    /// least the debounce time.
    /// </summary>
    public class TransformOnOffThreshold : Transform
    {
        private readonly double _threshold;
        private readonly double _debounceTime;

        public TransformOnOffThreshold(double threshold, double debounceTime)
        {
            _threshold = threshold;
            _debounceTime = debounceTime;
        }

        internal override string Name => "On Off";

        internal override List<List<double>> Process(List<double> samples)
        {
            var debounceSamples = (uint)Math.Round(_debounceTime * SampleRate);
            var states = TimeDomain.Thresholding(samples.ToArray(), _threshold, debounceSamples);
            return [states.Select(state => state > 0 ? 1.0 : 0.0).ToList()];
        }
    }

    /// <summary>
    /// Runs a moving-window filter over the samples: each window of the filter's settings gives one
    /// output sample, so the output rate is the input rate divided by the window increment. A
    /// padded window gives output from the start, as if the first sample had come before; with
    /// no data start the first output comes once a full window has come in.
    /// </summary>
    public abstract class WindowedTransform<TWindow> : Transform where TWindow : MovingWindow
    {
        private readonly TWindow _window;
        private readonly Utilities.WindowType _windowType;
        private readonly List<double> _buffer = new List<double>();
        private bool _started;

        private protected WindowedTransform(TWindow window, Utilities.WindowType windowType)
        {
            _window = window;
            _windowType = windowType;
        }

        internal override string Name => _window.Name;

        internal override void Configure(Channel input)
        {
            base.Configure(input);
            var settings = _window.WindowSettings;
            // Each output sample is stamped with the last input sample of its window.
            var lastSampleOfFirstWindow = _windowType == Utilities.WindowType.Padded ? settings.SampleIncrement - 1 : settings.NumberOfSamples - 1;
            OutputChannels[0] = MakeOutputChannel(input, Name, input.SampleRate / settings.SampleIncrement, input.Unit,
                input.GetInitialOffset() + lastSampleOfFirstWindow / input.SampleRate);
        }

        internal override List<List<double>> Process(List<double> samples)
        {
            var settings = _window.WindowSettings;
            if (!_started && samples.Count > 0)
            {
                _started = true;
                if (_windowType == Utilities.WindowType.Padded)
                {
                    _buffer.AddRange(Enumerable.Repeat(samples[0], settings.NumberOfSamples - settings.SampleIncrement));
                }
            }
            _buffer.AddRange(samples);

            var output = new List<double>();
            int start = 0;
            while (start + settings.NumberOfSamples <= _buffer.Count)
            {
                output.Add(_window.Filter(_buffer.GetRange(start, settings.NumberOfSamples).ToArray()));
                start += settings.SampleIncrement;
            }
            // The samples not yet in a full window are kept for the next part.
            _buffer.RemoveRange(0, Math.Min(start, _buffer.Count));
            return [output];
        }
    }

    /// <summary>
    /// The callers give the one window under key 0.
    /// </summary>
    public class WindowedRMS : WindowedTransform<MovingRMS>
    {
        public WindowedRMS(Dictionary<int, MovingRMS> windowSettings)
            : base(windowSettings.Values.Single(), Utilities.WindowType.NoDataStart)
        {
        }

        public WindowedRMS(Dictionary<int, MovingRMS> transforms, double startPercent, double endPercent, Utilities.WindowType windowType)
            : base(transforms.Values.Single(), windowType)
        {
        }
    }

    public class WindowedAverage : WindowedTransform<MovingAverage>
    {
        public WindowedAverage(MovingAverage filter, double startPercent, double endPercent, Utilities.WindowType windowType)
            : base(filter, windowType)
        {
        }
    }

    public class WindowedIntegral : WindowedTransform<MovingIntegral>
    {
        public WindowedIntegral(MovingIntegral filter)
            : base(filter, Utilities.WindowType.NoDataStart)
        {
        }
    }

    /// <summary>
    /// A transform path applied to a channel: each transform takes the first output of the one
    /// before it.
    /// </summary>
    public class TransformSet
    {
        public TransformSet(Channel channel, Transform transform)
            : this(channel, new List<Transform> { transform })
        {
        }

        public TransformSet(Channel channel, List<Transform> transforms)
        {
            mChannelGroup = new List<Channel> { channel };
            mTransformPath = transforms;
            var input = channel;
            foreach (var transform in transforms)
            {
                transform.Configure(input);
                input = transform.OutputChannels[0];
            }
        }

        public List<Channel> mChannelGroup { get; }

        public List<Transform> mTransformPath { get; }

        public List<Channel> GetFinalOutputChannels() => mTransformPath.Count == 0 ? mChannelGroup : mTransformPath.Last().OutputChannels;

        /// <summary>
        /// Runs the next part of the input through the path; gives one list per final output.
        /// </summary>
        internal List<List<double>> Process(List<double> samples)
        {
            List<List<double>> outputs = [samples];
            foreach (var transform in mTransformPath)
            {
                outputs = transform.Process(outputs[0]);
            }
            return outputs;
        }
    }

    /// <summary>
    /// The output samples of one transform channel.
    /// </summary>
    public class TransformData
    {
        public TransformData(Guid id, List<double> data)
        {
            Id = id;
            Data = data;
        }

        public Guid Id { get; }

        public List<double> Data { get; }
    }

    /// <summary>
    /// Runs transform sets over recorded data, and single calculations over lists of samples.
    /// </summary>
    public class StaticTransform
    {
        private readonly List<TransformSet> _transformSets = new List<TransformSet>();

        /// <summary>
        /// For each input channel, the ids of the output channels made from it.
        /// </summary>
        public Dictionary<Guid, List<Guid>> StaticTransformMap { get; } = new Dictionary<Guid, List<Guid>>();

        public void ConfigureStaticTransforms(TransformSet transformSet)
        {
            ConfigureStaticTransforms(new List<TransformSet> { transformSet });
        }

        public void ConfigureStaticTransforms(List<TransformSet> transformSets)
        {
            foreach (var transformSet in transformSets)
            {
                _transformSets.Add(transformSet);
                var inputId = transformSet.mChannelGroup[0].Id;
                if (!StaticTransformMap.TryGetValue(inputId, out var outputIds))
                {
                    outputIds = new List<Guid>();
                    StaticTransformMap.Add(inputId, outputIds);
                }
                outputIds.AddRange(transformSet.GetFinalOutputChannels().Select(c => c.Id));
            }
        }

        /// <summary>
        /// Runs the configured transforms over the data frames, taken together.
        /// </summary>
        public Task<List<TransformData>> ProcessStaticTransforms(Dictionary<Guid, (ushort, List<double>)>[] data)
        {
            return Task.FromResult(ProcessChunk(data));
        }

        /// <summary>
        /// Runs the configured transforms over consecutive chunks of data frames, one result per
        /// chunk; windows and crossings carry over from one chunk to the next.
        /// </summary>
        public IEnumerable<List<TransformData>> ProcessStaticTransformsEnumerable(IEnumerable<Dictionary<Guid, (ushort, List<double>)>[]> chunks)
        {
            foreach (var chunk in chunks)
            {
                yield return ProcessChunk(chunk);
            }
        }

        private List<TransformData> ProcessChunk(Dictionary<Guid, (ushort, List<double>)>[] frames)
        {
            var result = new List<TransformData>();
            foreach (var transformSet in _transformSets)
            {
                var inputId = transformSet.mChannelGroup[0].Id;
                var samples = frames.Where(f => f.ContainsKey(inputId)).SelectMany(f => f[inputId].Item2).ToList();
                var outputs = transformSet.Process(samples);
                var outputChannels = transformSet.GetFinalOutputChannels();
                for (int i = 0; i < outputChannels.Count; i++)
                {
                    result.Add(new TransformData(outputChannels[i].Id, outputs[i]));
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the transforms, one after the other, over the samples of a channel with the given
        /// sample rate; gives the outputs of the last transform.
        /// </summary>
        public static List<List<double>> RunStaticTransforms(List<Transform> transforms, double sampleRate, List<double> samples)
        {
            var channel = new Channel { Id = Guid.NewGuid(), SampleRate = sampleRate, IsEnabled = true };
            return new TransformSet(channel, transforms).Process(samples);
        }

        /// <summary>
        /// One value per cycle, with the unit the calculation gives.
        /// </summary>
        public static (List<double>, Units) RunCycleMetricTransform(List<List<double>> cycles, CyclicDomain.CalculationType type, Units unit, double sampleRate)
        {
            return (CyclicDomain.CycleMetricAnalysis(cycles, type, sampleRate), GetMetricUnit(type, unit));
        }

        /// <summary>
        /// One value per sample position across the cycles.
        /// </summary>
        public static (List<double>, Units) RunCyclePointTransform(List<List<double>> cycles, CyclicDomain.CalculationType type, Units unit)
        {
            return (CyclicDomain.CyclePointAnalysis(cycles, type), GetMetricUnit(type, unit));
        }

        public static List<List<double>> RunCyclicStandardizationTransform(List<List<double>> cycles, int resampleTo, Utilities.ResampleType type)
        {
            return CyclicDomain.CycleStandardization(cycles, resampleTo, type);
        }

        /// <summary>
        /// The co-activation of two cycles: Pearson correlation (no unit) or area in common (percent).
        /// </summary>
        public static (double, Units) RunCoActivationTransform(List<double> cycle1, List<double> cycle2, CyclicDomain.CalculationType type)
        {
            var value = CyclicDomain.CyclicCoActivation([cycle1], [cycle2], type).Single();
            return (value, type == CyclicDomain.CalculationType.AUCCoActivation ? Units.Percent : Units.None);
        }

        /// <summary>
        /// The percentage of points at which both on-off curves are on (1); 1, 1, 0, 0 and
        /// 1, 0, 0, 1 give 25 %.
        /// </summary>
        public static (double, Units) RunCoActivationRatio(List<double> values1, List<double> values2)
        {
            var count = Math.Min(values1.Count, values2.Count);
            var bothOn = values1.Zip(values2).Count(pair => pair.First == 1.0 && pair.Second == 1.0);
            return (bothOn * 100.0 / count, Units.Percent);
        }

        private static Units GetMetricUnit(CyclicDomain.CalculationType type, Units unit)
        {
            return type switch
            {
                CyclicDomain.CalculationType.MedFreq => Units.Hertz,
                CyclicDomain.CalculationType.PeakPoint => Units.Sample,
                CyclicDomain.CalculationType.PeakPercent => Units.None,
                CyclicDomain.CalculationType.TimeToPeak => Units.Second,
                _ => unit
            };
        }
    }
}

namespace SolmeLix.Transforms
{
    /// <summary>
    /// One frame of streamed data, as a pipeline delivers it. Only a streaming pipeline makes these.
    /// </summary>
    public class FrameData
    {
        public uint FrameNumber { get; set; }

        public List<SensorData> SensorData { get; set; } = new List<SensorData>();

        public List<TransformData> TransformData { get; set; } = new List<TransformData>();

        public List<EventMarkerData> EventMarkers { get; set; } = new List<EventMarkerData>();

        public bool IsStartFrame { get; set; }

        public bool IsStopFrame { get; set; }

        public ushort StartTriggerOffset { get; set; }

        public ushort StopTriggerOffset { get; set; }
    }

    public class EventMarkerData
    {
        public double EventTime { get; set; }
    }

    public class SensorData
    {
        public ushort FrameOffset { get; set; }

        public bool IsDroppedPacket { get; set; }

        public List<ChannelData> ChannelData { get; set; } = new List<ChannelData>();
    }

    public class ChannelData
    {
        public Guid Id { get; set; }

        public List<double> Data { get; set; } = new List<double>();
    }
}

namespace SolmeLix.Transforms
{
    /// <summary>
    /// Sets a pipeline's transforms up. The stand-in makes no pipeline, so the output configuration it
    /// gives is empty.
    /// </summary>
    public class TransformConnector
    {
        public TransformConnector(SolmeLix.Pipelines.Pipeline pipeline)
        {
        }

        public SolmeLix.Configurations.OutputConfig SetupTransforms(List<TransformSet> transformSets) => new SolmeLix.Configurations.OutputConfig();
    }
}
