using System.Collections.Concurrent;
using System.Collections.Generic;
using FileReader.Interface;
using FileUtility.File_Writers.Utility;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Diagnostics;
using System.Threading;

// I tried to account for unsynced sample rates in Trigno data files (from old SDK),
// but if they were unsynced, that also had an effect on the triggers, essentially
// offsetting the starttrigger and/or stoptrigger for those channels. So there is
// no real fix for an unsynced Trigno data file other than resample to make sure
// all channels are synced.

namespace Evrelix.FileUtility.File_Writers.Utility
{
    public class Resampler
    {
        public enum Interpolation { Linear = 0, Cosine = 1, SampleAndHold = 2, Cubic = 3, Pchip = 4 }

        private IFileTrial? _baseFile;
        private int _numConcatenatedFrames;
        private int _frameConcatenationLength;
        private int _originalFrameConcatenationLength;
        private const double FRAME_INTERVAL = 0.0135;
        private const double TRIGNO_FRAME = 74.07407407407408;

        // These fields are initialized from file in the 'LoadFile' method.
        private bool _resampleVariableChannels = false;
        private bool _isSyncSamplingRates = false;
        private double _returnRate = -1;

        private Dictionary<Guid, List<double>> _channelData;
        private BlockingCollection<Tuple<Guid, double>> _dataProducer;

        // For resampling variable frame channels. 
        private Dictionary<Guid, (ushort counter, List<double> samples)>[]? _originalData;
        private Dictionary<Guid, (ushort counter, List<double> samples)>[]? _resampledVariableData;

        public EventHandler<DataEventArgs>? DataReady;
        public int NumConcatenatedFrames { get { return _numConcatenatedFrames; } }
        public int FrameConcatenationLength { get { return _frameConcatenationLength; } }

        public Resampler() { }

        public bool LoadFile(IFileTrial file, bool isSyncSamplingRates, bool resampleVariableChannels)
        {
            _baseFile = null;
            _returnRate = -1;
            _channelData = new Dictionary<Guid, List<double>>();
            _dataProducer = new BlockingCollection<Tuple<Guid, double>>();

            _baseFile = file;

            _numConcatenatedFrames = _baseFile.DataStream.TotalNumConcatenatedFrames;
            _frameConcatenationLength = _baseFile.DataStream.FrameConcatenationLength;
            _originalFrameConcatenationLength = _frameConcatenationLength;

            _resampleVariableChannels = resampleVariableChannels;

            _isSyncSamplingRates = isSyncSamplingRates;
            if (_isSyncSamplingRates)
            {
                SetFrameConcatenationLength();
                // Runs only after SetFrameConcatenationLength. It turns the total frame count into
                // concatenated frames for the new length; integer division drops any remainder
                // frames.
                _numConcatenatedFrames /= _frameConcatenationLength;
            }

            double _numFrames = 0;
            if (_baseFile.IsStartTriggerEnabled)
            {
                // Start trigger offset is in microseconds. Dividing by 1000000 gives seconds, and
                // that is then scaled by the concatenated frame length. For example, with an
                // offset of 500000 and a length of 2 the term is 0.5 * 0.027 = 0.0135.
                _numFrames += _baseFile.StartTriggerOffset / 1000000.0 * (FRAME_INTERVAL * _frameConcatenationLength);
            }

            if (_baseFile.IsStopTriggerEnabled)
            {
                // Trims the time between the stop trigger and the end of its frame. The stop
                // offset is subtracted from the fixed value 13499, and the result is turned into
                // frames the same way as the start offset. It is added to the start trim so that a
                // single rounded-up count is taken off the frame total.
                _numFrames += (13499 - _baseFile.StopTriggerOffset) / 1000000.0 * (FRAME_INTERVAL * _frameConcatenationLength);
            }

            // The trim is rounded up with Ceiling, so even a partial frame of trigger time removes
            // a whole concatenated frame from the count.
            _numConcatenatedFrames -= (int)Math.Ceiling(_numFrames);
            _returnRate = SampleRateAnalyzer.GetReturnSampleRate(file.FileComponents, _frameConcatenationLength, null);

            return true;
        }

        private IFileChannel GetChannel(Guid id)
        {
            foreach (IFileComponent component in _baseFile.FileComponents)
            {
                foreach (IFileChannel channel in component.FileChannels)
                {
                    if (channel.Guid == id)
                        return channel;
                }
            }

            return null;
        }

        public void SetCustomSampleRate(double rate)
        {
            _returnRate = rate;
        }

        private void SetFrameConcatenationLength()
        {
            foreach (IFileComponent comp in _baseFile.FileComponents)
            {
                foreach (IFileChannel chan in comp.FileChannels)
                {
                    // For resampling only, a higher FCL is needed to match up the frames.
                    // This keeps lower sample rate channels from being skipped, because the
                    // 1kHz EMG rate is only output every 2 frames.
                    if (chan.SampleRate == 1000)
                        _frameConcatenationLength = 2;
                }
            }
        }

        private int MaxSamplesPerFrame()
        {
            int samples = 0;
            foreach (var frame in _originalData)
            {
                // Largest sample count of any channel in any frame. It is used as the fill target
                // for sample-and-hold.
                foreach (var key in frame)
                    samples = key.Value.samples.Count() > samples ? key.Value.samples.Count() : samples;
            }

            return samples;
        }

        private double FindMaxUpSampleRate()
        {
            double up = _returnRate;

            foreach (IFileComponent comp in _baseFile.FileComponents)
            {
                foreach (IFileChannel chan in comp.FileChannels)
                {
                    // Uses the modulus for this
                    if ((up / chan.SampleRate) % 1 != 0)
                    {
                        // Uses least common multiple. Used because if someone uses resampling
                        // with two sample rates where one is not a multiple of the other.
                        // Could also use this if someone wanted 10Hz data and the original
                        // was mutiples of 100, but this will still need to check for that case
                        int num1 = (int)Math.Round(up * FRAME_INTERVAL * _frameConcatenationLength);
                        int num2 = (int)Math.Round(chan.SampleRate * FRAME_INTERVAL * _frameConcatenationLength);
                        up = LCM(num1, num2) / (FRAME_INTERVAL * _frameConcatenationLength);
                    }
                }
            }

            return up;
        }

        private static int GCF(int a, int b)
        {
            while (b != 0)
            {
                int temp = b;
                b = a % b;
                a = temp;
            }
            return a;
        }

        private static int LCM(int a, int b)
        {
            // Divides before multiplying to keep the intermediate value small. If both values are
            // 0, GCF returns 0 and this divides by zero.
            return (a / GCF(a, b)) * b;
        }

        private bool ProcessResampleData(BlockingCollection<Tuple<Guid, double>> producer, int spf)
        {
            int frameIndex = 0;

            foreach (Tuple<Guid, double> value in producer.GetConsumingEnumerable())
            {
                // Samples from all rate groups arrive in one queue in any order. They are buffered
                // per channel until every channel has at least spf samples.
                _channelData[value.Item1].Add(value.Item2);

                // Check for enough data to be read in 
                bool allChannelsFull = true;
                foreach (var item in _channelData)
                {
                    if (item.Value.Count < spf)
                        allChannelsFull = false;
                }

                // A frame is released only when every channel holds spf samples. A channel that
                // stops producing therefore holds back all later frames.
                if (allChannelsFull)
                {
                    var returnData = new Dictionary<Guid, (ushort counter, List<double> samples)>();

                    foreach (var item in _channelData)
                    {
                        // Counter being 0
                        returnData.Add(item.Key, (0, item.Value.Take(spf).ToList()));
                        item.Value.RemoveRange(0, spf);
                    }

                    // This is raised after the per-channel loop, so each frame fires the event
                    // once with the dictionary filled for every channel.
                    DataReady?.Invoke(this,
                        new DataEventArgs(returnData, frameIndex));

                    frameIndex++;
                }
            }
            return true;
        }

        // In this case the final SR is only used when reducing the sample rate by factors of two
        // 100Hz, 50Hz, 25Hz, etc.
        private void ArrayResampler(BlockingCollection<Tuple<Guid, double>> collection, double finalSR, double upSR, double channelSR, List<IFileChannel> channels, Interpolation type = Interpolation.Linear)
        {
            var channelList = new List<double>[channels.Count];

            for (int i = 0; i < channels.Count; i++)
            {
                // Joins every frame's samples for the channel into one continuous series.
                channelList[i] = _originalData.SelectMany(c => c[channels[i].Guid].samples).ToList();
            }

            if (finalSR == channelSR)
            {
                // I just looked up when you'd want to downsample with the same interpolation method.
                // Below are some pages (nearly identical so didn't need to look at more) that recommend downsampling with this function:
                // https://matlab.mathworks.com/help/op/ref/interp1.html
                // https://www.mathworks.com/matlabcentral/answers/5939-proper-way-to-resample-data-from-500-hz-to-100-hz
                // https://www.mathworks.com/matlabcentral/answers/1334190-how-interp-with-linear-method-behaves-when-i-want-to-downsample-from-100hz-to-10hz
                // https://www.mathworks.com/matlabcentral/answers/1606967-how-can-i-downsample-from-1000-hz-to-100-hz
                // https://www.mathworks.com/matlabcentral/answers/486693-resample-frequency-of-data-efficiently

                for (int i = 0; i < channelList[0].Count; i++)
                    for (int j = 0; j < channels.Count; j++)
                        collection.Add(Tuple.Create(channels[j].Guid, channelList[j][i]));
            }
            else
            {
                var upsampledData = new List<double>[channels.Count];

                for (int i = 0; i < channels.Count; i++)
                    upsampledData[i] = new List<double>();

                int start = 0;
                // Number of upsampled points that each original sample expands into. For example,
                // with upSR 2000 and channelSR 1000 this is 2. Truncation means a non-integer
                // ratio loses the fraction.
                int holdValue = (int)(upSR / channelSR);
                // Output step through the upsampled points. For example, 2000 / 100 = 20, so every
                // 20th point is kept. It is clamped to 1 when finalSR is above upSR, so the loop
                // below always advances.
                int decimate = (int)(upSR / finalSR) == 0 ? 1 : (int)(upSR / finalSR);

                // The loop stops one short of the last sample, so the branches for i == Count - 1
                // below never run. As a result the last original sample produces no upsampled
                // points.
                for (int i = 0; i < channelList[0].Count - 1; i++)
                {
                    // After the first pass, the leftover points start with the one that was
                    // already emitted, so emission resumes one decimate step further on.
                    int decimStart = start > 0 ? decimate : 0;
                    if (_baseFile.IsStartTriggerEnabled && i == 0)
                    {
                        // This is the amount of frame time that has to be skipped due to the start trigger.
                        decimStart = (int)Math.Ceiling(_baseFile.StartTriggerOffset / 1000000.0 * _returnRate);
                    }

                    for (int j = 0; j < channels.Count; j++)
                    {
                        switch (type)
                        {
                            case Interpolation.Linear:
                                if (i == channelList[0].Count - 1)
                                {
                                    // This isn't correct and will change the data somewhat, however
                                    // if it is left at zero this causes issues with how the data is separated.
                                    // data is ordered correctly, but it ends up being looped back to the first channel
                                    // this way the data loops back to the last channel. this problem is not that important
                                    // as this only occurs at end of a trial where data is already not valid.
                                    double ptError = 2 * channelList[j][channelList[j].Count - 1] - channelList[j][channelList[j].Count - 2];
                                    upsampledData[j].AddRange(Linear(channelList[j][channelList[j].Count - 1], ptError, holdValue));
                                }
                                else
                                    upsampledData[j].AddRange(Linear(channelList[j][i], channelList[j][i + 1], holdValue));
                                break;
                            case Interpolation.SampleAndHold:
                                upsampledData[j].AddRange(SampleAndHold(channelList[j][i], holdValue));
                                break;
                            case Interpolation.Cosine:
                                if (i == channelList[0].Count - 1)
                                {
                                    double ptError = 2 * channelList[j][channelList[j].Count - 1] - channelList[j][channelList[j].Count - 2];
                                    upsampledData[j].AddRange(Cosine(channelList[j][channelList[j].Count - 1], ptError, holdValue));
                                }
                                else
                                    upsampledData[j].AddRange(Cosine(channelList[j][i], channelList[j][i + 1], holdValue));
                                break;
                            case Interpolation.Cubic:
                                if (i == 0)
                                {
                                    // Function need 4 points, so 0th point is not possible, unless 0th is half
                                    // the next data point before it, making it continuous
                                    double pt0 = 2 * channelList[j][0] - channelList[j][1];
                                    upsampledData[j].AddRange(Cubic(pt0, channelList[j][i], channelList[j][i + 1], channelList[j][i + 2], holdValue));
                                }
                                else if (i == channelList[0].Count - 2)
                                {
                                    // This does not work if it's the first index (which only can happen if there's only 1 sample in frame of slower rate sensor).
                                    // Result was index out of bounds...
                                    double pt3 = 2 * channelList[j][channelList[j].Count - 1] - channelList[j][channelList[j].Count - 2];
                                    upsampledData[j].AddRange(Cubic(channelList[j][i - 1], channelList[j][i], channelList[j][i + 1], pt3, holdValue));
                                }
                                else if (i == channelList[0].Count - 1)
                                {
                                    double pt2 = 2 * channelList[j][channelList[j].Count - 1] - channelList[j][channelList[j].Count - 2];
                                    double pt3 = 2 * pt2 - channelList[j][channelList[j].Count - 1];
                                    upsampledData[j].AddRange(Cubic(channelList[j][i - 1], channelList[j][i], pt2, pt3, holdValue));
                                }
                                else
                                    upsampledData[j].AddRange(Cubic(channelList[j][i - 1], channelList[j][i], channelList[j][i + 1], channelList[j][i + 2], holdValue));
                                break;
                            default:
                                if (i == channelList[0].Count - 1)
                                {
                                    double ptError = 2 * channelList[j][channelList[j].Count - 1] - channelList[j][channelList[j].Count - 2];
                                    upsampledData[j].AddRange(Linear(channelList[j][channelList[j].Count - 1], ptError, holdValue));
                                }
                                else
                                    upsampledData[j].AddRange(Linear(channelList[j][i], channelList[j][i + 1], holdValue));
                                break;
                        }

                        int k;
                        // Emits every decimate-th upsampled point, starting at decimStart.
                        for (k = decimStart; k < upsampledData[j].Count; k += decimate)
                            collection.Add(Tuple.Create(channels[j].Guid, upsampledData[j][k]));
                        // Keeps only the points from the last emitted one onward, so the next
                        // iteration's indexing continues the same decimation grid. If k - decimate
                        // is negative, RemoveRange throws.
                        upsampledData[j].RemoveRange(0, k - decimate);
                    }
                    // Taken from channel 0 only, so every channel in the group is assumed to have
                    // left the same number of points.
                    start = upsampledData[0].Count;
                }
            }
        }

        #region Interpolations
        private List<double> SampleAndHold(double pt1, int holdValue) => Enumerable.Repeat(pt1, holdValue).ToList();

        private List<double> Linear(double pt1, double pt2, int holdValue)
        {
            var newPoints = new List<double>();
            // Step from pt1 toward pt2. The points run from pt1 up to, but not including, pt2. A
            // holdValue of 0 returns an empty list; for integer types dividing by 0 would fail,
            // but here the loop simply does not run.
            double diff = (pt2 - pt1) / holdValue;

            for (int i = 0; i < holdValue; i++)
                newPoints.Add(((double)(i * diff)) + pt1);

            return newPoints;
        }

        private List<double> Cosine(double pt1, double pt2, int holdValue)
        {
            var newPoints = new List<double>();

            for (int i = 0; i < holdValue; i++)
            {
                // Cosine easing: mu2 goes from 0 to just under 1, so the curve starts flat at pt1
                // and approaches pt2. pt2 itself is never emitted, which keeps consecutive
                // segments from repeating a point.
                var mu2 = (1 - Math.Cos((i / (double)holdValue) * Math.PI)) / 2;
                newPoints.Add(pt1 * (1 - mu2) + pt2 * mu2);
            }

            return newPoints;
        }

        private List<double> Cubic(double pt0, double pt1, double pt2, double pt3, int holdValue)
        {
            var newPoints = new List<double>();

            for (int i = 0; i < holdValue; i++)
            {
                double mu = i / (double)holdValue;
                double mu2 = mu * mu;
                // Four-point cubic coefficients. They give pt1 at mu 0 and would give pt2 at mu 1.
                // pt0 and pt3 set only the slopes.
                double a0 = pt3 - pt2 - pt0 + pt1;
                double a1 = pt0 - pt1 - a0;
                double a2 = pt2 - pt0;
                double a3 = pt1;

                newPoints.Add(a0 * mu * mu2 + a1 * mu2 + a2 * mu + a3);
            }

            return newPoints;
        }
        #endregion

        private Dictionary<double, List<IFileChannel>> GroupChannelsBySampleRate()
        {
            var groupedChannels = new Dictionary<double, List<IFileChannel>>();
            var channels = _baseFile.FileComponents.SelectMany(c => c.FileChannels);

            foreach (IFileChannel channel in channels)
                if (channel.SampleRate != -1)
                {
                    if (!groupedChannels.ContainsKey(channel.SampleRate))
                        groupedChannels.Add(channel.SampleRate, new List<IFileChannel>());
                    groupedChannels[channel.SampleRate].Add(channel);
                }

            return groupedChannels;
        }

        #region PchipResampling
        private void CreateOriginalXY(List<double> original_x, List<double> original_y, Guid channelGuid)
        {
            for (int index = 0; index < _originalData.Length; index++)
            {
                var keyValue = _originalData[index][channelGuid];

                // First timestamp readings do not correspond correctly to the other channels. They are offset by some amount of time.
                // This amount varies and is only accurate in terms of it's relative difference from other timestamps. We will 
                // have to offset the values, but these values are relative to the sp of that channel not the actual
                // start and stop times, which is what we end up wanting. This could be an issue if we had a subsecond sp on the hardware.
                var counter = keyValue.counter / 1000000.0;

                // This value is the start time based on the frame. It is no longer know by the device for each channel.
                // This value may be adjust later if the start trigger was enabled.
                var frameStart = index * FRAME_INTERVAL * _frameConcatenationLength;

                int count = keyValue.samples.Count();
                // Spacing between samples. The part of the frame after the counter offset is split
                // evenly over the samples in that frame. A frame with no samples divides by zero
                // here, but the result is never used because the loop below does not run.
                var timestamp = ((FRAME_INTERVAL * _frameConcatenationLength - counter) / count);

                // This applies any counter offset and assigns an x value to each y value. This has to occur on a per frame basis because
                // the timestamps might vary with each frame (ie each aave bottle channel comes in on a sixth frame).
                var newTime = frameStart + counter;

                int sampleIndex = 0;
                foreach (var value in keyValue.samples)
                {
                    // Account for start trigger
                    double startTimeFrameOffset = _baseFile.IsStartTriggerEnabled ? _baseFile.StartTriggerOffset / 1000000.0 : 0;
                    // Moves every x back by the start-trigger offset so that time 0 lines up with
                    // the trigger.
                    double xOffset = timestamp * sampleIndex++ - startTimeFrameOffset;

                    double x = (newTime + xOffset);

                    original_x.Add(x);
                    original_y.Add(value);
                }
            }
        }
        #endregion

        private async Task<bool> ResampleData(Interpolation type)
        {
            // The array resamplers read the trial's frames from _originalData.
            _originalData = _baseFile.DataStream.GetData(0, _baseFile.DataStream.TotalNumConcatenatedFrames);
            double upsampleRate = FindMaxUpSampleRate();

            // need to recalculate round due to adding a 6th onto the return rate
            int spf = (int)(_returnRate * FRAME_INTERVAL * _frameConcatenationLength);

            _dataProducer = new BlockingCollection<Tuple<Guid, double>>();
            _channelData = new Dictionary<Guid, List<double>>();

            foreach (IFileChannel channel in _baseFile.FileComponents.SelectMany(c => c.FileChannels))
                if (channel.SampleRate != -1)
                    _channelData.Add(channel.Guid, new List<double>());

            var cancelTokenSource = new CancellationTokenSource();
            // The consumer is started before the producers so that it drains the queue while they
            // add to it. It ends only after CompleteAdding below.
            var findFrames = Task.Run(() => ProcessResampleData(_dataProducer, spf));

            var groupedChannels = GroupChannelsBySampleRate();
            var tasks = new Task[groupedChannels.Count];
            int taskCount = 0;
            bool groupFailed = false;

            foreach (KeyValuePair<double, List<IFileChannel>> channelGroup in
                    groupedChannels.OrderBy(x => x.Key))
            {
                // One task per sample-rate group. All of them write into the same
                // BlockingCollection.
                tasks[taskCount] = Task.Factory.StartNew(() =>
                {
                    Stopwatch watch = new Stopwatch();
                    watch.Start();
                    Trace.WriteLine($"Start thread: Sample rate {channelGroup.Key} with {channelGroup.Value.Count} channels.");
                    try
                    {
                        ArrayResampler(_dataProducer, _returnRate, upsampleRate,
                        channelGroup.Key, channelGroup.Value, type);
                    }
                    catch (Exception ex)
                    {
                        // This reads the shared loop counter, so by the time a task fails the
                        // number shown may already have moved on.
                        groupFailed = true;
                        Trace.WriteLine($"Error with thread #{taskCount}!");
                        Trace.WriteLine($"{ex.Message}");
                    }

                    watch.Stop();
                    Trace.WriteLine($"End thread {channelGroup.Key}: Elapsed {watch.ElapsedMilliseconds/1000}s");
                });
                taskCount++;
            }

            // Every producer has to finish before CompleteAdding. Adding after completion would
            // throw, and calling it too early would end the consumer too soon.
            Task.WaitAll(tasks);
            _dataProducer.CompleteAdding();

            Task.WaitAll(findFrames);

            return !groupFailed;
        }

        private async Task<bool> ResampleDataPchip(Dictionary<Guid, (ushort counter, List<double> samples)>[] originalData)
        {
            Stopwatch sw2 = new Stopwatch();
            sw2.Start();
            _originalData = originalData;

            var baseChannels = _baseFile.FileComponents.SelectMany(comp => comp.FileChannels);
            var variableChannels = baseChannels.Where(ch => ch.ChannelTiming == global::FileReader.Shpf.Enums.ChannelTiming.Variable);

            // Variable channels are resampled first, so that FrameResampler can take their frames
            // from _resampledVariableData.
            if (_resampleVariableChannels && variableChannels.Count() > 0)
                // Resample the variable channels before doing pchip.
                _resampledVariableData = await ResampleVariableData(_originalData, variableChannels);

            // This is the main sample rate used in this function. We need to restructure the data for use with the
            // exisiting code. Since the sp of the pchip data is ~74Hz.
            // Original SP of the shpf domain is 74.07407, but we will round to 74Hz, because we won't have dropped
            // frames or any way of actually getting this value good to 0.1Hz. Device also just adds a time offset
            // based on the start time of the trigger, so anything that has a fraction would just add that fraction
            // time but seamlessly.
            // samples per frame
            int final_spf = (int)(_returnRate * FRAME_INTERVAL * _frameConcatenationLength);

            var final_time_array = new List<double>();

            // The output data will have a different number of samples per frame then the original file.
            for (int i = 0; i < NumConcatenatedFrames * final_spf; i++)
                final_time_array.Add(i / _returnRate);

            // group the channels by sp. This will reduce the number of times that we invoke the pchip function
            var keyValuePairs = GroupChannelsBySampleRate();

            // This is the start value of each PchipChannel if we assume globally that all the data is
            // pchip comp.
            int index = 0;
            var pChipChannels = new List<PchipChannel>();
            foreach (KeyValuePair<double, List<IFileChannel>> channelGroup in keyValuePairs.OrderBy(x => x.Key))
            {
                var original_x = new List<double>();
                var original_y = new List<double>();

                // If this is true this channel is already at the final sampling rate, so the
                // original data is used without interpolation.
                if (channelGroup.Key == _returnRate)
                {
                    foreach (var chan in channelGroup.Value)
                    {
                        var originalSamples = _originalData.SelectMany(c => c[chan.Guid].samples).ToList();

                        pChipChannels.Add(new PchipChannel(index, chan.Guid, false, originalSamples));

                        index++;
                    }
                }
                else
                {
                    // This would be true if a requested sp was lower or higher then the current samplings rates
                    // It would also occur if this is already a interpolated channel and just needs to be created
                    // again.

                    if (channelGroup.Key < 0)
                        CreateOriginalXY(original_x, original_y, channelGroup.Value.First().Guid);
                    else
                    {
                        // Uses the sample index divided by the rate. The x grid is built from the
                        // group's first channel and reused for every channel in the group, so all
                        // of them must have the same sample count.
                        for (int m = 0; m < _originalData.SelectMany(c => c[channelGroup.Value.First().Guid].samples).Count(); m++)
                            original_x.Add(m / channelGroup.Key);

                    }

                    foreach (var chan in channelGroup.Value)
                    {
                        var originalSamples = _originalData.SelectMany(c => c[chan.Guid].samples).ToList();

                        if (originalSamples.Count() != 0)
                        {

                            // Registers a spline under the slot number index. FrameResampler later
                            // queries it through PchipChannel.Index.
                            BoostMath.pchip_spline(index,
                                original_x.ToArray(),
                                originalSamples.ToArray(),
                                original_x.Count);

                            pChipChannels.Add(new PchipChannel(index, chan.Guid, true, originalSamples, original_x.First(), original_x.Last()));
                            index++;
                        }
                    }
                }
            }

            for (int i = 0; i < NumConcatenatedFrames; i++)
            {
                FrameResampler(i, final_time_array, pChipChannels, final_spf, variableChannels);
            }

            sw2.Stop();

            // Clears the stored splines once all frames have been produced, so the next run starts
            // empty.
            BoostMath.pchip_clear();

            return true;
        }

        private void FrameResampler(int frameIndex, List<double> final_time_array,
            List<PchipChannel> pchipChannels, int final_spf, IEnumerable<IFileChannel> variableChannels)
        {
            var returnData = new Dictionary<Guid, (ushort counter, List<double> samples)>();

            foreach (var chan in pchipChannels.Select(x => x.Guid).ToList())
            {
                returnData.Add(chan, (0, new List<double>()));
            }

            for (int j = 0; j < final_spf; j++)
            {
                // final_time_array[i * final_spf + j] is the point on the x axis we want to resample
                int overallIndex = frameIndex * final_spf + j;

                for (int k = 0; k < pchipChannels.Count; k++)
                {
                    var pchipChannel = pchipChannels[k];

                    try
                    {
                        if (GetChannel(pchipChannel.Guid).SampleRate != -1)
                        {
                            if (!pchipChannel.IsInterpolated)
                            {
                                // Channels that are not interpolated are copied by overall index.
                                // Once their data runs out they are padded with zero.
                                if (pchipChannel.OriginalData.Count() <= overallIndex)
                                    returnData[pchipChannel.Guid].samples
                                    .Add(0);
                                else
                                    returnData[pchipChannel.Guid].samples
                                        .Add(pchipChannel.OriginalData[overallIndex]);
                            }
                            else if (final_time_array[overallIndex] <= pchipChannel.FirstTimeValue)
                            {
                                returnData[pchipChannel.Guid].samples
                                .Add(0);
                            }
                            else if (final_time_array[overallIndex] >= (pchipChannel.OriginalData.Count() - 1) /
                                GetChannel(pchipChannel.Guid).SampleRate)
                            {
                                returnData[pchipChannel.Guid].samples
                                .Add(0);
                            }
                            else
                            {
                                returnData[pchipChannel.Guid].samples
                                    .Add(BoostMath.pchip_interp(pchipChannel.Index, final_time_array[overallIndex]));
                            }

                        }
                    }
                    catch { }
                }
            }

            foreach (var chan in variableChannels)
            {
                // Variable channels replace whatever the pchip loop produced for them, using
                // either the resampled or the original frame.
                if (_resampleVariableChannels)
                    returnData[chan.Guid] = _resampledVariableData[frameIndex][chan.Guid];
                else
                    returnData[chan.Guid] = _originalData[frameIndex][chan.Guid];
            }

            DataReady?.Invoke(this, new DataEventArgs(returnData, frameIndex));
        }

        // Thanks!
        // https://dsp.stackexchange.com/questions/53312/resampling-signal-with-variable-sampling-rate
        private async Task<Dictionary<Guid, (ushort counter, List<double> samples)>[]> ResampleVariableData(
            Dictionary<Guid, (ushort counter, List<double> samples)>[] originalData,
            IEnumerable<IFileChannel> channels, Interpolation type = Interpolation.Linear, double linkFreq = 0)
        {
            _originalData = originalData;
            var resampledData = new Dictionary<Guid, (ushort counter, List<double> samples)>[NumConcatenatedFrames];

            for (int i = 0; i < resampledData.Length; i++)
            {
                resampledData[i] = new Dictionary<Guid, (ushort counter, List<double> samples)>();

                foreach (IFileChannel channel in channels)
                    resampledData[i][channel.Guid] = (0, new List<double>());
            }

            foreach (IFileChannel channel in channels)
            {
                if (channel.ChannelTiming == global::FileReader.Shpf.Enums.ChannelTiming.Variable)
                {
                    switch (type)
                    {
                        case Interpolation.SampleAndHold:
                            int nSamples = MaxSamplesPerFrame();
                            double holdValue = 0;
                            for (int i = 0; i < _originalData.Length; i++)
                            {
                                // For all channel iteration, IntanSdk relies on FrameLength for determination of actual
                                // frame value. Must adjust for original values rendered by GetChanneldata (this is different
                                // from original Resampler)
                                var index = _originalFrameConcatenationLength == _frameConcatenationLength ? i : (i / _frameConcatenationLength);

                                var orig = _originalData[i][channel.Guid].samples;

                                for (int j = 0; j < orig.Count; j++)
                                {
                                    resampledData[index][channel.Guid].samples.Add(orig[j]);
                                    holdValue = orig[j];
                                }
                                // Pads each frame up to the largest per-frame sample count by
                                // repeating the last value seen. The held value carries over from
                                // earlier frames.
                                int holdTime = nSamples - orig.Count;
                                resampledData[index][channel.Guid].samples.AddRange(SampleAndHold(holdValue, holdTime));
                            }
                            break;
                        case Interpolation.Pchip:
                            {
                                // Links to sample rate if desired, otherwise default to trigno frame rate
                                double finalSampleRate = linkFreq == 0 ? TRIGNO_FRAME : linkFreq;
                                // The total sample count is the collection length in seconds times
                                // the target rate. y_values below assumes that
                                // resampledData.Length * samplesPerFrame does not go past this
                                // count.
                                int numFrames = (int)Math.Floor(_baseFile.CollectionLength * finalSampleRate);
                                int samplesPerFrame = (int)(finalSampleRate * FRAME_INTERVAL * _frameConcatenationLength);

                                // Creates all x values, should be 370 frames for one second
                                var x_values = new double[numFrames];
                                for (int i = 0; i < numFrames; i++)
                                    x_values[i] = i / finalSampleRate;

                                // orig_x and orig_y are organized based on counter offsets in original files
                                var orig_x = new List<double>();
                                var orig_y = new List<double>();
                                CreateOriginalXY(orig_x, orig_y, channel.Guid);

                                // Constants to bookend start and stop times
                                orig_x.Insert(0, 0);
                                orig_y.Insert(0, 0);
                                orig_x.Add(FRAME_INTERVAL * _baseFile.DataStream.TotalNumFrames);
                                orig_y.Add(orig_y.Last());

                                double[] y_values = new double[numFrames];
                                BoostMath.static_pchip(orig_x.ToArray(), orig_y.ToArray(), orig_y.Count, x_values, y_values, numFrames);

                                for (int i = 0; i < numFrames; i++)
                                    if (x_values[i] < orig_x[1] || x_values[i] > orig_x[orig_x.Count() - 2])
                                        y_values[i] = 0;

                                // Add all the y_values now based on frame index
                                for (int index = 0; index < resampledData.Length; index++)
                                {
                                    int offset = index * samplesPerFrame;
                                    for (int i = offset; i < offset + samplesPerFrame; i++)
                                    {
                                        resampledData[index][channel.Guid].samples.Add(y_values[i]);
                                    }
                                }
                            }
                            break;
                        case Interpolation.Linear:
                            {
                                const double FRAME_RATE_EMG = TRIGNO_FRAME;
                                // This is 0.0135 * 74.07 = 1.0 sample per frame, truncated to 1.
                                // It is multiplied by the concatenation length to give spf.
                                int EMG_FRAME_INTERVAL = (int)(FRAME_INTERVAL * FRAME_RATE_EMG);
                                // EMG FrameConcatenationLength = 1, but we still need 2 samples per frame for every 2
                                // main frames.
                                int spf = EMG_FRAME_INTERVAL * _frameConcatenationLength;

                                int sampleCounter = 0;
                                int outputCounter = 0;
                                double previousValue = 0;
                                int previousFrame = 0;

                                for (int i = 0; i < _originalData.Length; i++)
                                {
                                    int currentFrame = i * _originalFrameConcatenationLength;

                                    foreach (double item in _originalData[i][channel.Guid].samples)
                                    {
                                        if (sampleCounter != 0)
                                        {
                                            // Fills the gap since the previous sample with Linear
                                            // points, EMG_FRAME_INTERVAL points per frame that has
                                            // passed. Two samples in the same frame produce zero
                                            // points.
                                            int numSamples = (currentFrame - previousFrame) * EMG_FRAME_INTERVAL;

                                            foreach (double value in Linear(previousValue, item, numSamples))
                                            {
                                                // Routes each output point into its output frame by
                                                // running count, spf points per frame.
                                                var index = outputCounter / spf;
                                                if (index < resampledData.Length)
                                                    resampledData[index][channel.Guid].samples.Add(value);
                                                outputCounter++;
                                            }
                                        }
                                        else
                                        {
                                            // Before the first sample arrives, frames up to i get
                                            // zero padding. Each frame gets its own zeros, in
                                            // step with outputCounter.
                                            for (int j = 0; j <= i && j < resampledData.Length; j++)
                                            {
                                                for (int k = 0; k < spf; k++)
                                                {
                                                    resampledData[j][channel.Guid].samples.Add(0);
                                                    outputCounter++;
                                                }
                                            }
                                        }

                                        previousFrame = currentFrame;
                                        previousValue = item;
                                        sampleCounter += 1;
                                    }
                                }
                            }
                            break;


                    }
                }
                else
                {
                    // Channels that are not variable are passed through frame by frame unchanged.
                    for (int i = 0; i < Math.Min(originalData.Length, resampledData.Length); i++)
                        resampledData[i][channel.Guid] = originalData[i][channel.Guid];
                }
            }

            return resampledData;
        }
        #region Public Resamplers

        public async Task<bool> HoldResampleData() => await ResampleData(Interpolation.SampleAndHold);

        public async Task<bool> LinearResampleData() => await ResampleData(Interpolation.Linear);

        public async Task<bool> CosineResampleData() => await ResampleData(Interpolation.Cosine);

        public async Task<bool> CubicResampleData() => await ResampleData(Interpolation.Cubic);

        public async Task<bool> PchipResampleData(Dictionary<Guid, (ushort counter, List<double> samples)>[] data) =>
            await ResampleDataPchip(data);

        public async Task<Dictionary<Guid, (ushort counter, List<double> samples)>[]>
            ResampleVariableDataOnly(Dictionary<Guid, (ushort counter, List<double> samples)>[] data)
        {
            var channels = _baseFile.FileComponents.SelectMany(comp => comp.FileChannels);
            return await ResampleVariableData(data, channels);
        }
        #endregion

    }
}
