using FileReader.Exceptions;
using FileReader.Shpf.Builder.ModelBuilders;
using FileReader.Shpf.Enums;

namespace FileReader.Shpf.Files
{
    /// <summary>
    /// Parses the layout the shpf writer documents: a fixed header section, then one parameter
    /// block per component and per channel, then the frames. Version readers override the steps
    /// that differ in their version.
    /// </summary>
    internal abstract class BaseShpfFileReader
    {
        private const int SHPF_IDENTIFIER_BYTE = 1;
        private const byte SHPF_IDENTIFIER = 0x51; // Ascii value of capital 'Q'

        // Bit positions of the trigger byte (header byte 49)
        private const int HAS_START_TRIGGER_BIT = 0;
        private const int HAS_STOP_TRIGGER_BIT = 1;

        // Bit positions of a channel's status flags
        private const int LOG_THIS_CHANNEL_BIT = 0;
        private const int DISPLAY_CHANNEL_BIT = 1;

        protected readonly IFileReadingStream _stream;

        /// <summary>
        /// Stays -1 until the header parameters are read.
        /// </summary>
        protected long _dataSectionStartByte = -1;

        private int _parameterSectionSize;

        public ShpfFileV7 _fileBuilder = new();

        protected BaseShpfFileReader(IFileReadingStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Throws <see cref="FileReadingException"/> unless byte 1 holds the shpf identifier 'Q'.
        /// </summary>
        public static void VerifyFileType(IFileReadingStream stream)
        {
            stream.SetCursorPosition(SHPF_IDENTIFIER_BYTE);
            if (stream.GetByte() != SHPF_IDENTIFIER)
            {
                throw new FileReadingException(stream.FilePath, "The file is not a shpf file");
            }
        }

        /// <summary>
        /// Reads the header and the component and channel parameters; the frames stay in the file
        /// and are read on demand through the data stream.
        /// </summary>
        public void ParseHeaderParemeter()
        {
            _stream.SetCursorPosition(0);
            ParseHeader();
            ParseParameters();
            _fileBuilder.SetDataStream(_dataSectionStartByte, _stream);
        }

        /// <summary>
        /// Reads the whole file into memory, frames included; the file stream is closed afterwards.
        /// </summary>
        public void ParseFile()
        {
            ParseHeaderParemeter();
            var dataStream = _fileBuilder.DataStream;
            if (dataStream.TotalNumConcatenatedFrames > 0)
            {
                var frames = dataStream.GetData(0, dataStream.TotalNumConcatenatedFrames);
                foreach (var channel in _fileBuilder.Components.SelectMany(component => component.Channels))
                {
                    channel.Data = frames.Select(frame => frame[channel.Guid]).ToList();
                }
            }
            _fileBuilder.MakeMemoryDataStreamFromChannelData(_stream);
        }

        protected virtual void ParseHeader()
        {
            _stream.SkipBytes(2);                                                // Byte 0-1: header version and the 'Q' identifier
            _fileBuilder.ProcessorType = (ProcessorType)_stream.GetByte();       // Byte 2
            _fileBuilder.Software = (EvrelixApplication)_stream.GetLong();       // Byte 3-10
            _fileBuilder.SoftwareVersion = _stream.GetLong();                    // Byte 11-18
            _fileBuilder.HeaderSize = _stream.GetInt();                          // Byte 19-22
            _stream.SkipBytes(9);                                                // Byte 23-31: reserved
            _fileBuilder.ShpfVersion = _stream.GetLong();                        // Byte 32-39
            _fileBuilder.FrameConcatenationLength = _stream.GetByte();           // Byte 40
            _fileBuilder.TotalNumFrames = _stream.GetInt();                      // Byte 41-44
            _fileBuilder.StartTriggerOffset = _stream.GetUShort();               // Byte 45-46
            _fileBuilder.StopTriggerOffset = _stream.GetUShort();                // Byte 47-48
            var triggerByte = _stream.GetByte();                                 // Byte 49
            _fileBuilder.IsStartTriggerEnabled = IsBitSet(triggerByte, HAS_START_TRIGGER_BIT);
            _fileBuilder.IsStopTriggerEnabled = IsBitSet(triggerByte, HAS_STOP_TRIGGER_BIT);
            _parameterSectionSize = _stream.GetInt();                            // Byte 50-53
            _fileBuilder.ComponentNum = _stream.GetInt();                        // Byte 54-57
            _fileBuilder.ChannelNum = _stream.GetInt();                          // Byte 58-61
            _fileBuilder.RecordDate = ReadRecordDate();                          // Byte 62-69

            _dataSectionStartByte = _fileBuilder.HeaderSize + (long)_parameterSectionSize;
        }

        /// <summary>
        /// The date is stored as the ticks of the UTC time the recording started.
        /// </summary>
        protected virtual DateTime ReadRecordDate()
        {
            return new DateTime(_stream.GetLong(), DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// Component blocks come first, then the channel blocks in component order; each component
        /// takes as many channels as it declares.
        /// </summary>
        protected virtual void ParseParameters()
        {
            _stream.SetCursorPosition(_fileBuilder.HeaderSize);
            var channelCounts = new List<int>();
            for (int i = 0; i < _fileBuilder.ComponentNum; i++)
            {
                var component = new ShpfComponentV7();
                channelCounts.Add(ParseComponent(component));
                _fileBuilder.Components.Add(component);
            }

            for (int i = 0; i < _fileBuilder.Components.Count; i++)
            {
                for (int j = 0; j < channelCounts[i]; j++)
                {
                    var channel = new ShpfChannelV7();
                    ParseChannel(channel);
                    _fileBuilder.Components[i].Channels.Add(channel);
                    _fileBuilder.Channels.Add(channel);
                }
            }

            if (_fileBuilder.Channels.Count != _fileBuilder.ChannelNum)
            {
                throw new FileReadingException(_stream.FilePath, $"The components hold {_fileBuilder.Channels.Count} channels, the header declares {_fileBuilder.ChannelNum}");
            }
            _fileBuilder.ChannelNumVisible = _fileBuilder.Channels.Count(channel => channel.DisplayChannel);
        }

        /// <summary>
        /// Reads one component block and returns the number of channels it declares. The cursor
        /// moves on by the block's own size, so fields added later are skipped.
        /// </summary>
        protected virtual int ParseComponent(ShpfComponentV7 component)
        {
            var blockStart = _stream.GetCursorPosition();
            var blockSize = _stream.GetInt();                     // Byte 0-3
            component.Guid = new Guid(_stream.GetBytes(16));      // Byte 4-19
            component.SensorId = _stream.GetInt();
            component.Type = _stream.GetInt();
            component.ModeNumber = _stream.GetInt();
            component.SensorNumber = _stream.GetInt();
            component.ChannelCount = _stream.GetInt();
            component.Source = (ComponentSource)_stream.GetByte();
            component.DIOSettings = _stream.GetByte();
            var nameLength = _stream.GetByte();
            var firmwareLength = _stream.GetByte();
            component.Name = _stream.GetString(nameLength);
            component.FirmwareVersion = _stream.GetString(firmwareLength);

            _stream.SetCursorPosition(blockStart + blockSize);
            return component.ChannelCount;
        }

        /// <summary>
        /// Reads one channel block; the cursor moves on by the block's own size.
        /// </summary>
        protected virtual void ParseChannel(ShpfChannelV7 channel)
        {
            var blockStart = _stream.GetCursorPosition();
            var blockSize = _stream.GetInt();
            channel.Guid = new Guid(_stream.GetBytes(16));
            channel.Origin = (ChannelOrigin)_stream.GetByte();
            channel.InitialOffset = _stream.GetDouble();
            channel.ChannelTiming = (ChannelTiming)_stream.GetByte();
            channel.LocalChannelNumber = _stream.GetByte();
            channel.ChannelType = (ChannelType)_stream.GetInt();
            channel.Units = (Unit)_stream.GetInt();
            channel.RangeMin = _stream.GetDouble();
            channel.RangeMax = _stream.GetDouble();
            channel.SampleRate = _stream.GetDouble();
            var flags = _stream.GetByte();
            channel.LogThisChannel = IsBitSet(flags, LOG_THIS_CHANNEL_BIT);
            channel.DisplayChannel = IsBitSet(flags, DISPLAY_CHANNEL_BIT);
            channel.SamplesPerFrame = _stream.GetInt();
            var nameLength = _stream.GetByte();
            var internalNameLength = _stream.GetByte();
            channel.Name = _stream.GetString(nameLength);
            channel.InternalName = _stream.GetString(internalNameLength);

            _stream.SetCursorPosition(blockStart + blockSize);
        }

        private static bool IsBitSet(byte value, int bitIndex) => (value & (1 << bitIndex)) != 0;
    }
}
