/*
 * Runs signal transforms over a loaded trial's data stream. There are three kinds: threshold
 * detection that becomes event markers, an RMS envelope, and min-max normalization into percent.
 * RunThresholdTransformAsync reads one channel's frames, either the whole trial or a time range,
 * and runs a single TransformThreshold. It then shifts the detected times by the channel's first
 * sample time and asks the user to confirm large results. Finally it builds markers and optional
 * pairs on a background task and announces them through events. RunRms and NormalizeRms build one
 * TransformSet per channel and both finish in RunTransformSet, which reads the stream in chunks.
 * The time-to-frame converter is built once from the trial's start-trigger settings and shared by
 * every range conversion.
 */
using EldaDex.Extensions;
using System.Numerics;
using System.Windows;
using SolmeLix.Channels.Simulated;
using SolmeLix.DataConverters.Utility;
using SolmeLix.Transforms;
using SolmeLix.Utils.Functions;
using SolmeLix.Utils.Simulated;
using EldaDex.API.Data;
using EldaDex.API.Transforms.StaticTransformHelper;
using EldaDex.Events.EventMarkers;
using EldaDex.FileManagement.Shpf;
using EldaDex.Models;
using EldaDex.Properties;
using EldaDex.Utility.Extensions;
using EldaDex.Utility.Overlay;
using IxdaVik.MVVM.Overlay;
using IxdaVik.Resources;
using SolmeLix.Utils;
using FileReader.EventMarker.Enums;
using FileReader.Shpf.DataStream;
using SciChart.Core.Extensions;
using Signals;
using Signals.Filters;

namespace EldaDex.API.Transforms;

public class StaticTransformProcessor(MasterBridgeTrial trial) : IRaiseEventMarkerEvents
{
    public event EventHandler<RequestNewEventMarkerEventArgs>? RequestNewEventMarker;
    public event EventHandler<RequestDeleteEventMarkerEventArgs>? RequestDeleteEventMarker;
    public event EventHandler<RequestNewEventMarkerPairEventArgs>? RequestNewEventMarkerPair;
    public event EventHandler<RequestDeleteEventMarkerPairEventArgs>? RequestDeleteEventMarkerPair;
    public event EventHandler<RequestNewEventMarkerGroupEventArgs>? RequestNewEventMarkerGroup;
    public event EventHandler<RequestDeleteEventMarkerGroupEventArgs>? RequestDeleteEventMarkerGroup;
    public event EventHandler<EventMarkerTreeStructureEventArgs>? RequestEventMarkerTreeStructureUpdate;
    public event EventHandler<ThresholdTransformCompletedEventArgs>? ThresholdCompleted;

    /// <summary>
    /// Built from the trial's start-trigger flag and offset, so every time-to-frame conversion in
    /// GetRangeStartAndNumOfFrames depends on those two settings.
    /// </summary>
    private readonly TimeStampToFrameNumberOffsetConverter _timeStampConverter = new(trial.IsStartTriggerEnabled, trial.StartTriggerOffset);

    private readonly MasterBridgeTrial _trial = trial;

    /// <summary>
    /// Handlers of RequestNewEventMarker, RequestNewEventMarkerPair and ThresholdCompleted are
    /// invoked inside Task.Run, so they run off the calling thread; none of them is raised when no
    /// times are found or the user declines.
    /// </summary>
    public async Task RunThresholdTransformAsync(MasterBridgeThresholdParameters thresholdParameters,
        OverlayViewModel overlayViewModel)
    {
        var transforms = new StaticTransform();
        var (comp, chan) = _trial.GetComponentChannel(thresholdParameters.ChannelGuid);
        // The threshold runs on the channel's EMGPlus simulated signal, keyed by the component's
        // sensor id.
        var apiChannel = chan.GetSimulatedChannel(comp.SensorId, SignalType.EMGPlus);
        var transform = new TransformThreshold(thresholdParameters.Threshold,
            thresholdParameters.DebounceTime,
            thresholdParameters.ThresholdDirection,
            thresholdParameters.Offset,
            thresholdParameters.EventCount);
        transforms.ConfigureStaticTransforms(new TransformSet(apiChannel, transform));

        // Stays 0 for a whole-trial read; with a range it becomes the first concatenated frame,
        // which FirstTime needs so it converts the same frames that were read.
        var start = 0;
        Dictionary<Guid, (ushort, List<double>)>[] data;
        if (thresholdParameters.RangeSelection)
        {
            var (rangeStart, numOfFrames) = GetRangeStartAndNumOfFrames(_trial.DataStream,
                thresholdParameters.StartTime, thresholdParameters.EndTime);
            start = rangeStart;
            data = _trial.DataStream.GetData(
                rangeStart,
                numOfFrames,
                [chan.Guid]);
        }
        else
        {
            data = _trial.DataStream.GetData(
                0,
                _trial.DataStream.TotalNumConcatenatedFrames,
                [chan.Guid]);
        }
        
        // Every detected time is shifted by this value below; if no read frame holds a sample for
        // the channel it falls back to 0.
        var frameStart = FirstTime(thresholdParameters.ChannelGuid, start, data) ?? 0;
        var eventTimes = await transforms.ProcessStaticTransforms(data);

        // Only the first output's count drives the empty check and the confirmation prompt, while
        // the loop below walks every output.
        var eventTimeCount = eventTimes.First().Data.Count;

        var eventIds = new List<Guid>();
        var thresholdIds = new List<Guid>();
        if (eventTimeCount == 0)
        {
            CustomMessageBox.Show(Resources.NoEventMarkersFound,
                Resources.PleaseAdjustYourEventThresholdInputsAndTryAgain,
                MessageBoxButton.OK);
            
            return;
        }

        // Each pair uses two markers, so the prompt limit doubles. For example, with pairs 250 raw
        // times reach 200 and the prompt reports 125 pairs, while 150 raw times proceed without
        // asking.
        var maxMarkerCount = thresholdParameters.GeneratePairs ? 200 : 100;
        var displayCount = thresholdParameters.GeneratePairs ? eventTimeCount / 2 : eventTimeCount;
        var markerLabel = thresholdParameters.GeneratePairs ? Resources._0EventMarkerPairsFound : Resources._0EventMarkersFound;
        var proceed = eventTimeCount < maxMarkerCount ||
                      CustomMessageBox.Show(string.Format(markerLabel,displayCount), Resources.WouldYouLikeToProceed, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

        if (proceed)
        {
            var loadingOverlay = new LoadingOverlayViewModel()
            {
                LoadingMessage = Resources.GeneratingThresholdEventMarkers,
            };
            overlayViewModel.Show(loadingOverlay);
            await Task.Run(() =>
            {
                var n = 1;
                var thresholdMarkers = new List<MasterBridgeEventMarker>();
                foreach (var transformData in eventTimes)
                {
                    // A trailing odd time cannot form a pair, so it is removed from the output
                    // itself; 7 times become 3 pairs.
                    if (thresholdParameters.GeneratePairs && transformData.Data.Count % 2 != 0)
                        transformData.Data.RemoveAt(transformData.Data.Count - 1);

                    foreach (var time in transformData.Data)
                    {
                        MasterBridgeEventMarker thresholdMarker;
                        var newTime = time + frameStart;
                        if (!thresholdParameters.GeneratePairs)
                        {
                            thresholdMarker = new MasterBridgeEventMarker(newTime, null,
                                thresholdParameters.Name,
                                $"{thresholdParameters.Name}{n}",
                                 EventType.ThresholdEvent,
                                isGlobal: thresholdParameters.IsGlobal,
                                channels: thresholdParameters.Channels);
                            // In single mode the completion list holds marker ids; in pair mode it
                            // holds pair ids instead, added in the pairing loop.
                            thresholdIds.Add(thresholdMarker.EventId);
                        }
                        else
                        {
                            // Odd n take Marker1Name and even n take Marker2Name, and both halves
                            // of a pair share ceil(n/2): n=1 gives Marker1Name1, n=2 Marker2Name1,
                            // n=3 Marker1Name2.
                            var fullName = n % 2 == 1 ? thresholdParameters.Marker1Name : thresholdParameters.Marker2Name;
                            thresholdMarker = new MasterBridgeEventMarker(newTime, null, fullName ?? "",
                                $"{fullName}{Math.Ceiling((double)n/2)}", 
                                EventType.ThresholdEvent,
                                isGlobal: thresholdParameters.IsGlobal,
                                channels: thresholdParameters.Channels);
                        }

                        // eventIds keeps the markers in creation order, which the pairing loop
                        // relies on to take consecutive ids two at a time.
                        eventIds.AddIfNotContains(thresholdMarker.EventId);
                        thresholdMarkers.Add(thresholdMarker);
                        n++;
                    }
                }

                // All markers are requested in one event, before any pair that references their
                // ids.
                RequestNewEventMarker?.Invoke(this, new RequestNewEventMarkerEventArgs(thresholdMarkers));

                if (thresholdParameters.GeneratePairs)
                {
                    var thresholdMarkerPairs = new List<MasterBridgeEventMarkerPair>();
                    var convenienceId = 1;
                    // Steps through the ids two at a time; ids [a, b, c, d] yield pairs (a, b) and
                    // (c, d) named Name1 and Name2.
                    for (var i = 0; i < eventIds.Count; i += 2)
                    {
                        Guid? first = eventIds[i];
                        Guid? second = eventIds[i+1];

                        var displayName = thresholdParameters.Name + convenienceId;
                        var pair = new MasterBridgeEventMarkerPair(first, second, null, displayName);
                        thresholdMarkerPairs.Add(pair);
                        thresholdIds.Add(pair.EventMarkerPairGuid);
                        convenienceId++;
                    }
                    RequestNewEventMarkerPair?.Invoke(this, new RequestNewEventMarkerPairEventArgs(thresholdMarkerPairs));
                }

                ThresholdCompleted?.Invoke(this, new ThresholdTransformCompletedEventArgs(thresholdIds));
            });
            overlayViewModel.Hide();
        }
    }

    /// <summary>
    /// Converts the read frames one array index at a time from startFrame and returns Item1 of the
    /// channel's first sample in the first frame that has any. Returns null when none do, including
    /// for an empty array.
    /// </summary>
    private double? FirstTime(Guid channelGuid, int startFrame, Dictionary<Guid, (ushort, List<double>)>[] data)
    {
        var converter = new ShpfDataYTConverter(_trial);

        double? time = null;
        var i = 0;
        while (time is null && i < data.Length)
        {

            var ytData = converter.GetYTData(data, startFrame, i, 1);
            if (ytData[0][channelGuid].Count > 0)
            {
                time = ytData[0][channelGuid][0].Item1;
            }

            i++;
        }

        return time;
    }


    /// <summary>
    /// Converts a start time and an end time into frame offsets, then divides by the frame
    /// concatenation length to get concatenated frames; the count is end minus start.
    /// </summary>
    private (int RangeStartFrame, int Frames) GetRangeStartAndNumOfFrames(
        IDataStream dataStream,
        double startTime, double endTime)
    {
        // Integer division floors the frame offset to a concatenated frame: an offset of 2500 with
        // a concatenation length of 1000 gives 2.
        var rangeStartFrame = (int)_timeStampConverter.ConvertToFrameNumberOffset(
                startTime).Item1 /
                                   dataStream.FrameConcatenationLength;

        // Division binds before the subtraction, so this holds a count, not an end index: offsets
        // 2500 and 7400 with length 1000 give 7 - 2 = 5.
        var rangeEndFrame = (int)_timeStampConverter.ConvertToFrameNumberOffset(
            endTime).Item1 /
                                 dataStream.FrameConcatenationLength - rangeStartFrame;

        return (rangeStartFrame, rangeEndFrame);
    }

    /// <summary>
    /// For each channel, the set subtracts that channel's average, so averages must hold every
    /// channel, and then applies a moving RMS. Window and overlap go from seconds to samples via
    /// the channel's sample rate; for example, 0.25 s at 2000 Hz gives 500 samples.
    /// </summary>
    public List<TransformSet> GetRmsTransformSets(List<Guid> channels,
        double windowSize,
        double overlapTime,
        Dictionary<Guid, double> averages)
    {
        var transformSets = new List<TransformSet>();

        foreach (var guid in channels)
        {
            var (comp, chan) = _trial.GetComponentChannel(guid);

            var settingsWindowSize = (int)Math.Round(chan.SampleRate * windowSize);
            var settingsOverlap = (int)Math.Round(chan.SampleRate * overlapTime);

            // Case where update rate is non-integer
            if (comp.Type is (int)ComponentType.Trigno_Mini && chan.SamplesPerFrame == -1)
            {
                // If the window leaves the same remainder as 14 modulo gcd(overlap, 27), the
                // overlap is rounded to a multiple of the first of 3, 9 or 27 that breaks the
                // match. Example: window 32 and overlap 18 give gcd 9, and 32 % 9 == 14 % 9 == 5.
                // Here 3 and 9 also match but 27 does not (5 vs 14), so the overlap becomes
                // max(round(18/27), 1) * 27 = 27. If the gcd is 27, every divisor matches and the
                // exception is thrown.
                var lcd = (int)BigInteger.GreatestCommonDivisor(settingsOverlap, 27);
                if (settingsWindowSize % lcd == 14 % lcd)
                {
                    int[] denominators = [3, 9, 27];
                    var valid = denominators.Where(d => settingsWindowSize % d != 14 % d).FirstOrDefault();
                    if (valid == 0) throw new ArgumentException("Unsupported window size for unaligned maize");
                    settingsOverlap = (int)Math.Max(Math.Round(chan.SampleRate * overlapTime / valid), 1) * valid;
                }
            }

            var channel = chan.GetSimulatedChannel(comp.SensorId);

            List<Transform> rmsTransforms = [];
            rmsTransforms.Add(new TransformOffset(-averages[guid]));

            var windowSettings = new WindowSettings(settingsWindowSize, settingsOverlap, null);
            var movingRms = new MovingRMS(windowSettings, "RMS");
            rmsTransforms.Add(new WindowedRMS(windowSettings: new Dictionary<int, MovingRMS> { { 0, movingRms } }));

            transformSets.Add(new TransformSet(channel, rmsTransforms));
        }

        return transformSets;
    }

    /// <summary>
    /// Maps each channel linearly so its min becomes 0 and its max 100 percent; with min 2 and max
    /// 12, a sample of 7 becomes 50. data must hold an entry for every channel.
    /// </summary>
    public List<TransformSet> GetNormalizeTransformSet(List<Guid> channels, Dictionary<Guid, (double, double)> data)
    {
        var transformSets = new List<TransformSet>();

        foreach (var guid in channels)
        {
            var (comp, chan) = _trial.GetComponentChannel(guid);
            var channel = chan.GetSimulatedChannel(comp.SensorId);

            var (min, max) = data[guid];
            LinearFunction function = new(Tuple.Create(min, 0d), Tuple.Create(max, 100d));

            var calibrationTransform = new TransformCalibratedData(function, Units.percent, "Normalized");

            transformSets.Add(new TransformSet(channel, calibrationTransform));
        }

        return transformSets;
    }
    
    public TrialTransformOutput RunTransformSet(List<TransformSet> transformSets)
    {
        var staticTransform = new StaticTransform();
        staticTransform.ConfigureStaticTransforms(transformSets);
        // Only channels that have transforms configured are read, 1000 frames per chunk.
        var chunkData = _trial.DataStream.AsEnumerableChunks(staticTransform.StaticTransformMap.Keys.ToHashSet(),
            chunkSize: 1000);
        var transformData = staticTransform.ProcessStaticTransformsEnumerable(chunkData);

        // The projection is deferred; each chunk becomes a dictionary from output id to its
        // samples, paired with 0 to match the frame data shape.
        var data = transformData.Select(transformData =>
                transformData.ToDictionary(data => data.Id, data => ((ushort)0, data.Data)));

        return new TrialTransformOutput(
            _trial.GetComponents(staticTransform, transformSets),
            data,
            staticTransform.StaticTransformMap);
    }

    public TrialTransformOutput RunRms(List<Guid> channels, double windowSize, double overlapTime)
    {
        // Averages are taken over the whole trial first because each RMS set subtracts them before
        // windowing.
        var averages = _trial.AggregateAverage(channels);
        var transformSets = GetRmsTransformSets(channels, windowSize, overlapTime, averages);

       return RunTransformSet(transformSets);
    }

    public TrialTransformOutput NormalizeRms(List<Guid> channels,
        bool rangeSelection = false, 
        double startTime = 0,
        double endTime = 0, 
        double? peakValue = null)
    {
        // The range is converted even when rangeSelection is false; in that case the full stream
        // is used and the range is ignored.
        var (rangeStartFrame, rangeFramesToExport) = GetRangeStartAndNumOfFrames(_trial.DataStream, startTime, endTime);
        var exportStream = rangeSelection
                ? new TrimmedDataStream(_trial.DataStream, rangeStartFrame, rangeFramesToExport)
                : _trial.DataStream;
        var dict = exportStream.AggregateMinMax(channels);
        // A given peak replaces every channel's max while each min is kept, so all channels scale
        // against the same peak.
        if (peakValue is { } pv)
        {
            foreach (var guid in dict.Keys)
            {
                dict[guid] = (dict[guid].Item1, pv);
            }
        }
        var transformSets = GetNormalizeTransformSet(channels, dict);
        return RunTransformSet(transformSets);
    }
}
