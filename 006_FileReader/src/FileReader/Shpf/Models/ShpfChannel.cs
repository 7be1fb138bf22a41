/*
 * Stores one channel's settings as an immutable value, paired with a mutable builder. The nested
 * ShpfChannelBuilder gathers values through the IShpfChannelBuilder setters, and BuildImmutable
 * copies them into a new struct. Inform goes the other way, writing every stored value back into
 * any IShpfChannelBuilder. Together these let a channel be copied into another builder, such as
 * FileChannel.TrialChannelBuilder, and frozen again.
 */
using FileReader.Interface;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.Enums;
using System;

namespace FileReader.Shpf.Models
{
    public readonly struct ShpfChannel : IFileChannel, IShpfInformer<IShpfChannelBuilder>
    {

        public class ShpfChannelBuilder : IShpfChannelBuilder
        {
            public ShpfChannel BuildImmutable()
            {
                // DisplayChannel is stored as DisplayChannel && LogThisChannel, so a channel that
                // is not logged is never displayed. With DisplayChannel true and LogThisChannel
                // false, the built value is false. Every other value passes through unchanged.
                return new ShpfChannel(
                    Guid,
                    Origin,
                    LocalChannelNumber,
                    ChannelType,
                    InitialOffset,
                    ChannelTiming,
                    Units,
                    RangeMin,
                    RangeMax,
                    SampleRate,
                    DisplayChannel && LogThisChannel,
                    LogThisChannel,
                    SamplesPerFrame,
                    Name,
                    InternalName);
            }
            public Guid Guid { get; set; }
            public ChannelOrigin Origin { get; set; }
            public byte LocalChannelNumber { get; set; }
            public ChannelType ChannelType { get; set; }
            public double InitialOffset { get; set; }
            /// <summary>
            /// Fixed timing is the default when no setter runs. Numeric settings start at zero and
            /// LogThisChannel at false.
            /// </summary>
            public ChannelTiming ChannelTiming { get; set; } = ChannelTiming.Fixed;
            public Unit Units { get; set; }
            public double RangeMin { get; set; }
            public double RangeMax { get; set; }
            public double SampleRate { get; set; }
            /// <summary>
            /// Despite this true default, an untouched builder still builds DisplayChannel false,
            /// because LogThisChannel stays false and the two are combined in BuildImmutable.
            /// </summary>
            public bool DisplayChannel { get; set; } = true;
            public bool LogThisChannel { get; set; }
            public int SamplesPerFrame { get; set; }
            /// <summary>
            /// Both names default to empty strings rather than null.
            /// </summary>
            public string Name { get; set; } = "";
            public string InternalName { get; set; } = "";
        }

        /// <summary>
        /// Assigns every argument exactly as given. The display-and-log rule lives in
        /// BuildImmutable, not here, so direct construction can hold DisplayChannel true with
        /// LogThisChannel false.
        /// </summary>
        public ShpfChannel(
            Guid guid,
            ChannelOrigin origin,
            byte localChannelNumber,
            ChannelType channelType,
            double initialOffset,
            ChannelTiming channelTiming,
            Unit units,
            double rangeMin,
            double rangeMax,
            double sampleRate,
            bool displayChannel,
            bool logThisChannel,
            int samplesPerFrame,
            string name,
            string internalName)
        {
            Guid = guid;
            Origin = origin;
            LocalChannelNumber = localChannelNumber;
            ChannelType = channelType;
            InitialOffset = initialOffset;
            ChannelTiming = channelTiming;
            Units = units;
            RangeMin = rangeMin;
            RangeMax = rangeMax;
            SampleRate = sampleRate;
            DisplayChannel = displayChannel;
            LogThisChannel = logThisChannel;
            SamplesPerFrame = samplesPerFrame;
            Name = name;
            InternalName = internalName;
        }
        public string GuidString => Guid.ToString();

        public Guid Guid { get; }

        public ChannelOrigin Origin { get; }

        public byte LocalChannelNumber { get; }

        public ChannelType ChannelType { get; }

        public double InitialOffset { get; }

        public ChannelTiming ChannelTiming { get; }

        public Unit Units { get; }

        public double RangeMin { get; }

        public double RangeMax { get; }

        public double SampleRate { get; }

        public bool DisplayChannel { get; }

        public bool LogThisChannel { get; }

        public int SamplesPerFrame { get; }

        public string Name { get; }

        public string InternalName { get; }

        /// <summary>
        /// Copies all fifteen stored values into the target builder. For a channel made by
        /// BuildImmutable, DisplayChannel is already combined with LogThisChannel, so a round trip
        /// through a builder and BuildImmutable gives back the same values.
        /// </summary>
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
