/*
 * Supplies plotter frames for a static review by reading raw frames from the trial's data stream
 * and converting them into per-channel time/value series. GetFrames clamps the request to the
 * frames that remain and splits it into index ranges. Each range is read in turn on the calling
 * thread, then converted in parallel tasks that write into one shared result array. Read,
 * conversion and total times are logged after each call.
 */
using Evrelix.Plotter.Utility.Data;
using EldaDex.API.Data;
using EldaDex.Models;
using EldaDex.Utility;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace EldaDex.Plotter
{
    internal class StaticReviewDataProvider : IDataProvider
    {
        private readonly ILogger<StaticReviewDataProvider> _logger = DebugLog.LoggerFactory.CreateLogger<StaticReviewDataProvider>();
        private readonly MasterBridgeTrial _trial;
        private readonly ShpfDataYTConverter _ytConverter;
        private readonly Stopwatch _timer = Stopwatch.StartNew();

        private static readonly object _readLock = new object();
        private static readonly object _convertLock = new object();

        public StaticReviewDataProvider(MasterBridgeTrial trial, ShpfDataYTConverter ytConverter)
        {
            _trial = trial;
            _ytConverter = ytConverter;
        }

        public int TotalNumConcatenatedFrames => _trial.TotalNumConcatenatedFrames;

        public int FrameConcatenationLength => _trial.FrameConcatenationLength;

        public IReadOnlyList<Dictionary<Guid, List<(double time, double val)>>> GetFrames(int frameIndex, int numFrames)
        {
            int remainingFrames = TotalNumConcatenatedFrames - frameIndex;
            // Clamps the request to what is left. With 100 total frames, frameIndex 90 and
            // numFrames 20, only 10 frames are returned, and a frameIndex of 100 or more gives an
            // empty list.
            int nFrames = Math.Min(numFrames, remainingFrames);
            if (nFrames <= 0)
            {
                return Array.Empty<Dictionary<Guid, List<(double x_sec, double y)>>>();
            }

            TimeSpan readTime = TimeSpan.Zero;
            TimeSpan convertTime = TimeSpan.Zero;

            // There is one slot per returned frame. Each task fills only the slots of its own
            // range, so no two tasks write the same element.
            var ytData = new Dictionary<Guid, List<(double time, double val)>>[nFrames];

            _timer.Restart();

            var actions = new List<Task>();
            var rangePartitioner = Partitioner.Create(0, ytData.Length);
            // startIndex and endIndex are offsets into ytData, with endIndex exclusive. Adding
            // frameIndex turns them into absolute frame indices for the stream and the converter.
            foreach (var (startIndex, endIndex) in rangePartitioner.GetDynamicPartitions())
            {
                int partitionStartFrameIndex = frameIndex + startIndex;
                int partitionRemaining = endIndex - startIndex;
                Stopwatch readTimer = new();
                readTimer.Restart();
                // The read runs on this thread before the task is queued, so reads happen one
                // after another and readTime needs no lock. Only the conversions overlap.
                var dataPartition = _trial.DataStream.GetData(partitionStartFrameIndex, partitionRemaining);
                readTimer.Stop();
                readTime += readTimer.Elapsed;
                actions.Add(Task.Run(() =>
                {
                    Stopwatch ytTimer = new();
                    ytTimer.Restart();
                    var ytPartition = _ytConverter.GetYTData(dataPartition, partitionStartFrameIndex);

                    for (int i = 0; i < ytPartition.Length; i++)
                    {
                        ytData[startIndex + i] = ytPartition[i];
                    }
                    ytTimer.Stop();
                    // Tasks finish on different threads, so additions to the shared convertTime
                    // are serialised. The result is a sum over tasks and can exceed the wall-clock
                    // _timer value.
                    lock (_convertLock)
                    {
                        convertTime += ytTimer.Elapsed;
                    }
                }
                ));
            }
            // Waits for every conversion, so the array is complete before it is logged and
            // returned.
            Task.WaitAll(actions.ToArray());
            _timer.Stop();

            _logger.LogInformation($"\r\nFull Data Read Time: {_timer.Elapsed:g}" +
                $"\r\nRead Time: {readTime:g}" +
                $"\r\nYT Convert Time: {convertTime:g}");

            return ytData;
        }
    }
}
