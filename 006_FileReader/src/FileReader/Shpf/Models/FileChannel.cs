/*
 * Wraps an immutable ShpfChannel and exposes its settings as read-only pass-through properties,
 * adding a way to pull this channel's samples out of a data stream. Instances come from the nested
 * TrialChannelBuilder. Callers fill it through the builder interface it decorates, then Build
 * freezes the inner ShpfChannel.ShpfChannelBuilder into a ShpfChannel and wraps it.
 */
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Enums;
using System;
using System.Collections.Generic;
using System.Linq;


namespace FileReader.Shpf.Models
{
    public class FileChannel : FileReader.Interface.IFileChannel, IShpfDataStreamChannel
    {


        public ShpfChannel Channel { get; }

        /// <summary>
        /// Private, so the nested builder is the way a FileChannel gets created.
        /// </summary>
        private FileChannel(ShpfChannel channel)
        {
            Channel = channel;
        }
        public Guid Guid => Channel.Guid;

        public ChannelOrigin Origin => Channel.Origin;

        public byte LocalChannelNumber => Channel.LocalChannelNumber;

        public ChannelType ChannelType => Channel.ChannelType;

        public double InitialOffset => Channel.InitialOffset;

        public ChannelTiming ChannelTiming => Channel.ChannelTiming;

        public Unit Units => Channel.Units;

        public double RangeMin => Channel.RangeMin;

        public double RangeMax => Channel.RangeMax;

        public double SampleRate => Channel.SampleRate;

        public bool DisplayChannel => Channel.DisplayChannel;

        public bool LogThisChannel => Channel.LogThisChannel;

        public int SamplesPerFrame => Channel.SamplesPerFrame;

        public string Name => Channel.Name;

        public string InternalName => Channel.InternalName;

        /// <summary>
        /// Gets the YData as a double array. 
        /// </summary>
        /// <returns></returns>
        public double[] GetYData(IDataStream dataStream)
        {
            // Asks the stream for frames starting at 0, with TotalNumConcatenatedFrames as the
            // second argument, filtered to this channel's Guid alone.
            var concatenatedData = dataStream.GetData(0, dataStream.TotalNumConcatenatedFrames, new List<Guid> { Guid });

            // Each frame is indexed by this Guid, and Item2 of its entry holds the samples.
            // Flattening joins them in frame order, so frames of 3 and 2 samples give one array of
            // 5.
            var returnVal = concatenatedData.Select(frame => frame[Guid].Item2)
                                            .SelectMany(samples => samples)
                                            .ToArray();

            return returnVal;
        }
        public string GuidString => Guid.ToString();
        /// <summary>
        /// True only when SamplesPerFrame is exactly -1; any other negative value reports false.
        /// </summary>
        public bool IsVariableChannel => SamplesPerFrame == -1;

        public class TrialChannelBuilder : OptInChannelDecorator
        {
            protected override IShpfChannelBuilder DecoratedChannelBuilder
            {
                get
                {
                    return _shpfChannelBuilder;
                }
            }
            /// <summary>
            /// Holds every value written through the decorated builder interface until Build reads
            /// it.
            /// </summary>
            private ShpfChannel.ShpfChannelBuilder _shpfChannelBuilder = new ShpfChannel.ShpfChannelBuilder();
            /// <summary>
            /// Each call builds a new ShpfChannel struct from the builder's current values, so
            /// setter calls made later do not change channels already built.
            /// </summary>
            public FileChannel Build()
            {
                return new FileChannel(
                    _shpfChannelBuilder.BuildImmutable());
            }
        }


    }
}
