/*
 * Holds one channel's header settings and collected samples, and copies the settings onto a
 * channel builder through Inform. It also serves as a data-stream channel: a SamplesPerFrame of -1
 * marks a channel whose sample count is read from each frame rather than fixed. Data keeps one
 * (trigger marker, samples) entry per concatenated frame, and the file model later gathers these
 * entries by frame index.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Enums;
using FileReader.Utility.DataConverters;
using System;
using System.Collections.Generic;

namespace FileReader.Shpf.Builder.ModelBuilders
{
    public class ShpfChannelV7 : IShpfInformer<IShpfChannelBuilder>, IShpfDataStreamChannel
    {
        #region IShpfDataStreamChannel Implementation
        /// <summary>
        /// The -1 sentinel is what the frame readers and the dependency factory test to choose
        /// variable-length handling; any other value, including 0, counts as fixed.
        /// </summary>
        public bool IsVariableChannel => SamplesPerFrame == -1;
        #endregion

        public Guid Guid { get; set; }
        public ChannelOrigin Origin { get; set; }
        public byte LocalChannelNumber { get; set; }
        public ChannelType ChannelType { get; set; }
        public double InitialOffset { get; set; }
        public ChannelTiming ChannelTiming { get; set; } = ChannelTiming.Fixed;
        public Unit Units { get; set; }
        public double RangeMin { get; set; }
        public double RangeMax { get; set; }
        public double SampleRate { get; set; }
        public bool DisplayChannel { get; set; } = true;
        public bool LogThisChannel { get; set; }
        public int SamplesPerFrame { get; set; }
        public string Name { get; set; } = "";
        public string InternalName { get; set; } = "";

        /// <summary>
        /// Entry i holds the samples for concatenated frame i; the file model relies on this order
        /// when it builds its per-frame dictionaries keyed by Guid.
        /// </summary>
        public List<(UInt16 TriggerMarker, List<double> Y)> Data { get; set; } = new();
        public List<double> TimeSeries { get; set; } = new();
        public List<(double X, double Y)> XYDataSeries { get; set; } = new();

        /// <summary>
        /// Flattens the converter's per-frame lists into one list, taking the first tuple item of
        /// each sample in frame order; the channelGuid argument, not this instance, selects the
        /// channel.
        /// </summary>
        public List<double> GetChannelTimeSeries(Guid channelGuid)
        {
            List<double> timeSeries = new();
            var channelYTData = new ShpfDataYTConverter().GetChannelYTData(channelGuid);

            for (int i = 0; i < channelYTData.Length; ++i)
            {
                for (int j = 0; j < channelYTData[i].Count; ++j)
                {
                    timeSeries.Add(channelYTData[i][j].Item1);
                }
            }

            return timeSeries;
        }

        public void Inform(IShpfChannelBuilder value)
        {
            value.Guid = Guid;
            value.Origin = Origin;
            value.LocalChannelNumber = LocalChannelNumber;
            value.ChannelType = ChannelType;
            value.InitialOffset = InitialOffset;
            value.ChannelTiming = ChannelTiming;
            value.Units = Units;
            value.RangeMin = RangeMin;
            value.RangeMax = RangeMax;
            value.SampleRate = SampleRate;
            value.DisplayChannel = DisplayChannel;
            value.LogThisChannel = LogThisChannel;
            value.SamplesPerFrame = SamplesPerFrame;
            value.Name = Name;
            value.InternalName = InternalName;
        }
    }
}
