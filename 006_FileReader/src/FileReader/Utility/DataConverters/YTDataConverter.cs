using FileReader.Utility.DataConverters.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileReader.Utility.DataConverters
{
    /// <summary>
    /// A utility class that converts raw sensor packets, with sensor response offsets, to YT time-series (time, value) data.
    /// This class has no assumptions about how the data is source is managed: the client code must track the number of
    /// parsed points (<see cref="_numFramesProcessed"/>).
    /// </summary>
    /// <remarks>
    /// Sensor response offsets are extra delay included in hardware/software that is constant on start triggers, but
    /// variable on stop triggers.
    /// </remarks>
    public class YTDataConverter
    {
        /// <summary>
        /// A sentinel value that represents that a trial hasn't triggered.
        /// </summary>
        public const ushort NO_START_TRIGGER = 0;

        /// <summary>
        /// A sentinel value that represents that a trial doesn't hasn't reached its stop trigger. A stop trigger time
        /// is not expected to be within a trigger window.
        /// </summary>
        public const ushort NO_STOP_TRIGGER = 13499;

        /// <summary>
        /// The interval between frames, in seconds. This will be fixed for a given trial.
        /// </summary>
        private const double FRAME_INTERVAL = 0.0135;

        /// <summary>
        /// A sentinel value that represents when the trigger time hasn't been set.
        /// </summary>
        private const double UNSET_TRIGGER_TIME = -1;

        /// <summary>
        /// The sample value to indicate a dropped frame.
        /// </summary>
        private const double DROPPED_SAMPLE_VALUE = 0;

        /// <summary>
        /// The time value to indicate a data point is outside of an exercise trigger window.
        /// </summary>
        private const double OUTSIDE_OF_TRIGGER_TIME = -1;

        /// <summary>
        /// Every GUID in the frame data must be present here, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly IReadOnlyDictionary<Guid, ChannelInfoBase> _channelInfo;

        /// <summary>
        /// Counts Parse calls only, because ParseChannelYT leaves it unchanged.
        /// </summary>
        private int _numFramesProcessed;

        private double _startTriggerTimeSeconds = UNSET_TRIGGER_TIME;

        private double _stopTriggerTimeSeconds = UNSET_TRIGGER_TIME;

        /// <summary>
        /// Constructs a new instance of the <see cref="YTDataConverter"/> class.
        /// </summary>
        public YTDataConverter(IReadOnlyDictionary<Guid, ChannelInfoBase> channelInfo)
        {
            _channelInfo = channelInfo;
        }

        /// <summary>
        /// Provides the converted YT data for sample offsets across all provided trial channels.
        /// </summary>
        /// <param name="frameData">Raw frame data buffered from the sensor.</param>
        /// <param name="isLastFrame">
        /// If the passed in frame is the last frame, which determines if post trigger repeat data will be dismissed.
        /// </param>
        /// <returns>A collection of YT data organized by channel and time.</returns>
        public Dictionary<Guid, List<(double Time, double Value)>> Parse(IEnumerable<ChannelFrameData> frameData, bool isLastFrame)
        {
            // The trigger is set before parsing, because sample times are measured relative to it.
            if (_startTriggerTimeSeconds == UNSET_TRIGGER_TIME)
            {
                throw new InvalidOperationException("Cannot convert data if the start trigger time has not been set");
            }

            var dataArray = new Dictionary<Guid, List<(double Time, double Value)>>();
            foreach (var channel in frameData)
            {
                // Samples of a dropped frame are replaced with zeros, one per original sample, so
                // the count stays the same.
                var samples = channel.IsDropped
                    ? Enumerable.Repeat(DROPPED_SAMPLE_VALUE, channel.Samples.Count())
                    : channel.Samples;
                var channelSampleData = _channelInfo[channel.Guid].ConvertSamples(_startTriggerTimeSeconds, ConvertOffsetTimeToSeconds(channel.Offset), samples);

                dataArray.Add(channel.Guid, channelSampleData);
            }
            // Stop trimming applies only on the last frame and only when a stop trigger was set.
            if (isLastFrame && _stopTriggerTimeSeconds != UNSET_TRIGGER_TIME)
            {
                // The stop time is found by position. For example, 10 frames processed, start
                // 0.0001 s and stop 0.0005 s give 10*0.0135 - 0.0001 + 0.0005 = 0.1354 s.
                var stopSensorTime = (_numFramesProcessed * FRAME_INTERVAL) - _startTriggerTimeSeconds + _stopTriggerTimeSeconds;
                foreach (var sampleDataPerChannel in dataArray.Values)
                {
                    for (int i = 0; i < sampleDataPerChannel.Count; i++)
                    {
                        var (time, value) = sampleDataPerChannel[i];
                        if (time > stopSensorTime)
                        {
                            // Samples after the stop are kept, but their time is set to -1 to mark
                            // them as outside the trigger window.
                            sampleDataPerChannel[i] = (OUTSIDE_OF_TRIGGER_TIME, value);
                        }
                    }
                }
            }
            // Incremented after the stop check, so the current frame is indexed from zero in that
            // calculation.
            _numFramesProcessed++;
            return dataArray;
        }

        /// <summary>
        /// Provides the converted YT data for sample offsets of a single channel.
        /// </summary>
        /// <returns>A collection of YT data for the given channel.</returns>
        public List<(double Time, double Value)> ParseChannelYT(ChannelFrameData frameData, bool isLastFrame)
        {
            if (_startTriggerTimeSeconds == UNSET_TRIGGER_TIME)
            {
                throw new InvalidOperationException("Cannot convert data if the start trigger time has not been set");
            }

            // Applies no stop trimming and leaves the frame count unchanged.
            var samples = frameData.IsDropped
                    ? Enumerable.Repeat(DROPPED_SAMPLE_VALUE, frameData.Samples.Count())
                    : frameData.Samples;
            return _channelInfo[frameData.Guid].ConvertSamples(_startTriggerTimeSeconds, ConvertOffsetTimeToSeconds(frameData.Offset), samples);
        }

        /// <summary>
        /// Sets the start trigger time. This cannot be overwritten by future calls of this method.
        /// </summary>
        /// <param name="startTriggerOffset">The offset, in units of microseconds, that the sensor reports the start trigger time with.</param>
        /// <exception cref="InvalidOperationException">Thrown if the start trigger has been previously set.</exception>
        public void SetStartTriggerTime(ushort startTriggerOffset)
        {
            if (_startTriggerTimeSeconds != UNSET_TRIGGER_TIME)
            {
                throw new InvalidOperationException("Start trigger time was already set: cannot set start trigger time multiple times");
            }
            _startTriggerTimeSeconds = ConvertOffsetTimeToSeconds(startTriggerOffset);
        }

        /// <summary>
        /// Sets the stop trigger time. This cannot be overwritten by future calls of this method.
        /// </summary>
        /// <param name="stopTriggerOffset">The offset, in units of microseconds, that the sensor reports the stop trigger time with.</param>
        /// <exception cref="InvalidOperationException">Thrown if the stop trigger has been previously set.</exception>
        public void SetStopTriggerTime(ushort stopTriggerOffset)
        {
            if (_stopTriggerTimeSeconds != UNSET_TRIGGER_TIME)
            {
                throw new InvalidOperationException("Stop trigger time was already set: cannot set stop trigger time multiple times");
            }
            _stopTriggerTimeSeconds = ConvertOffsetTimeToSeconds(stopTriggerOffset);
        }

        /// <summary>
        /// Offsets are in microseconds, for example 13499 gives 0.013499 s, just below the 0.0135 s
        /// frame interval.
        /// </summary>
        private static double ConvertOffsetTimeToSeconds(ushort offset)
        {
            // An offset above 13499 throws, so no offset reaches a full frame interval.
            if (offset > NO_STOP_TRIGGER)
            {
                throw new ArgumentException($"{nameof(offset)} cannot be greater than {NO_STOP_TRIGGER}", nameof(offset));
            }

            return offset / 1_000_000.0;
        }
    }
}
