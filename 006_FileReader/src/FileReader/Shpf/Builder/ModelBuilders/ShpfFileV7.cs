/*
 * Holds a version 7 shpf file's header values, components and channels, and provides the data
 * stream handed to the trial builder. Data can come from the file through SetDataStream, which
 * picks fixed or variable frame handling from the channels. It can also come from memory, where
 * each channel's Data list is regrouped into one Guid-keyed dictionary per concatenated frame.
 * Channels need distinct Guids before data is read, because each frame's output is keyed by Guid
 * through Dictionary.Add, which rejects duplicates.
 */
using FileReader.Shpf.DataStream.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using FileReader.Shpf.Builder.Interfaces;
using FileReader.Shpf.DataStream;
using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Builder.ModelBuilders
{
    ///Logic and data container for v7 shpf files
    public class ShpfFileV7 : IShpfInformer<IShpfFileBuilder>, IShpfInformer<IShpfTrialBuilder>
    {
        /// <summary>
        /// A start byte of -1 means the header has not been read yet, and SetDataStream refuses to
        /// build a stream from it.
        /// </summary>
        private const long UNINITIALIZED_DATA_SECTION_START_BYTE = -1;
        public ProcessorType ProcessorType { get; set; }
        public EvrelixApplication Software { get; set;  }
        public Int64 SoftwareVersion { get; set; }
        public Int32 HeaderSize { get; set; }
        public Int64 ShpfVersion { get; set; }
        public Int32 FrameConcatenationLength { get; set; }
        public UInt16 StartTriggerOffset { get; set; } = UInt16.MaxValue;
        public UInt16 StopTriggerOffset { get; set; } = UInt16.MaxValue;
        public Int32 TotalNumFrames { get; set; }
        public double CollectionLength { get; set; }
        public bool IsStartTriggerEnabled { get; set; }
        public bool IsStopTriggerEnabled { get; set; }
        public Int32 ComponentNum { get; set; }
        public Int32 ChannelNum { get; set; }
        public DateTime RecordDate { get; set; }
        public int ChannelNumVisible { get; set; }
        public string Comments { set { } }
        public IDataStream DataStream { get; set; }

        public List<ShpfChannelV7> Channels { get; set; } = new();
        public List<ShpfComponentV7> Components { get; set; } = new();

        public void SetDataStream(long _dataSectionStartByte, IFileReadingStream _stream)
        {
            // Channels are gathered through Components, not the Channels list, so the stream walks
            // them in component order, which is the order the frame readers consume each frame's
            // bytes.
            DataStream = SetDataStream(_dataSectionStartByte, _stream, Components.SelectMany(comp => comp.Channels), TotalNumFrames, NumConcatenatedFrames, FrameConcatenationLength);
        }

        public static IDataStream SetDataStream(long _dataSectionStartByte, IFileReadingStream _stream, IEnumerable<IShpfDataStreamChannel> dataStreamChannels, int TotalNumFrames, int NumConcatenatedFrames, int FrameConcatenationLength)
        {

            if (_dataSectionStartByte == UNINITIALIZED_DATA_SECTION_START_BYTE)
            {
                throw new InvalidOperationException("Cannot get data stream before reading the file's header parameters");
            }

            IShpfDataStreamDependencyFactory factory;
            // One variable channel is enough to switch the whole file to the variable reader and
            // chunked indexer, because frame sizes then cannot be computed in advance.
            if (!dataStreamChannels.Any(c => c.IsVariableChannel))
            {
                factory = new FixedFrameShpfDataStreamDependencyFactory(dataStreamChannels, _dataSectionStartByte);
            }
            else
            {
                factory = new VariableFrameShpfDataStreamDependencyFactory(_dataSectionStartByte);
            }


            var dataSectionReader = new ShpfDataSectionReader(factory.FrameReader, _stream, dataStreamChannels.ToList().AsReadOnly(), TotalNumFrames, NumConcatenatedFrames, FrameConcatenationLength);
            return new ShpfDataStream(dataSectionReader, factory.GetFrameIndexer);
        }


        public void MakeMemoryDataStreamFromChannelData(IFileReadingStream _stream)
        {
            // The file stream is disposed first because the memory stream built next takes its
            // samples from the channel models, not the file.
            _stream.Dispose();

            MakeMemoryDataStreamFromChannelData();
        }

        public void MakeMemoryDataStreamFromChannelData()
        {
            DataStream = new MemoryDataStream(GetAllChannelData(), TotalNumFrames, NumConcatenatedFrames, FrameConcatenationLength);
        }

        public void AssignDeterministicGuidsToChannels()
        {
            int componentIndex = 0;
            foreach (var component in Components)
            {
                short localChannelNum = 0;
                // Counts the earlier components with the same SensorId; for SensorIds 5, 7, 5 the
                // third component gets 1 and the others get 0.
                byte sensorIdOrdinal = (byte)Components.Take(componentIndex++).Count(c => c.SensorId == component.SensorId);
                foreach (var channel in component.Channels)
                {
                    byte uselastsampleonlymark = 0;
                    byte isdataavailableduringrecordingmark = 0;
                    byte scalefactor = 0;
                    byte showChannel = 0;
                    byte reserved1 = 0;
                    byte visible = 1;
                    // Each Guid is built from the sensor id, the channel's position within its
                    // component and its channel type, so reloading the same file yields the same
                    // guids. Components sharing a SensorId are told apart by their ordinal among
                    // the components with that SensorId.
                    channel.Guid = new Guid(component.SensorId, localChannelNum, (short)channel.ChannelType, uselastsampleonlymark, isdataavailableduringrecordingmark, scalefactor, showChannel, reserved1, reserved1, sensorIdOrdinal, visible);
                    localChannelNum++;
                }
            }
        }

        /// <summary>
        /// Whole concatenated frames only: 250 frames at a concatenation length of 100 gives 2. A
        /// length of 0 returns 0 instead of dividing by zero.
        /// </summary>
        private int NumConcatenatedFrames
        {
            get
            {
                if (FrameConcatenationLength == 0)
                {
                    return 0;
                }
                return TotalNumFrames / FrameConcatenationLength;
            }
        }

        /// <summary>
        /// Puts entry i of each channel's Data into dictionary i under that channel's Guid, which
        /// is the same dictionary shape the file frame readers return.
        /// </summary>
        private Dictionary<Guid, (UInt16, List<double>)>[] GetAllChannelData()
        {
            Dictionary<Guid, (UInt16, List<double>)>[] channelData = new Dictionary<Guid, (UInt16, List<double>)>[NumConcatenatedFrames];
            for (int i = 0; i < channelData.Length; i++)
            {
                channelData[i] = new Dictionary<Guid, (UInt16, List<double>)>();
            }

            foreach (var component in Components)
            {
                foreach (var channel in component.Channels)
                {
                    for (int i = 0; i < channel.Data.Count; ++i)
                    {
                        channelData[i].Add(channel.Guid, channel.Data[i]);
                        
                    }
                }
            }
            return channelData;
        }

        public void Inform(IShpfFileBuilder value)
        {
            value.ProcessorType = ProcessorType;
            value.Software = Software;
            value.SoftwareVersion = SoftwareVersion;
            value.ShpfVersion = ShpfVersion;
            // Passes this same object as the trial source, since it also implements
            // IShpfInformer<IShpfTrialBuilder>.
            value.SetTrial(this);
        }

        public void Inform(IShpfTrialBuilder value)
        {
            value.StartTriggerOffset = StartTriggerOffset;
            value.StopTriggerOffset = StopTriggerOffset;
            value.IsStartTriggerEnabled = IsStartTriggerEnabled;
            value.IsStopTriggerEnabled = IsStopTriggerEnabled;
            value.RecordDate = RecordDate;
            value.SetComponents(Components);
            // DataStream stays null unless a stream method or a direct set ran first.
            value.DataStream = DataStream;
        }
    }
}
