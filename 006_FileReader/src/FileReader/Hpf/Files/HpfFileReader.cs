using FileReader.Exceptions;
using FileReader.Shpf.Builder.ModelBuilders;
using FileReader.Shpf.Enums;
using FileReader.Utility.DataConverters;
using System.Globalization;
using System.Text;
using System.Xml.Linq;

namespace FileReader.Hpf.Files
{
    /// <summary>
    /// Parses an hpf file as the hpf writer lays it out: 64 KB aligned chunks, each starting with
    /// its type and length, located through the index chunk the header points to. The header and
    /// channel chunks hold XML; the data chunks hold each channel's samples as floats, one channel
    /// block after another.
    /// </summary>
    internal class HpfFileReader
    {
        private const long HEADER_CHUNK = 4096;
        private const long CHANNEL_INFO_CHUNK = 8192;
        private const long DATA_CHUNK = 12288;

        private const int FILE_ID_LOCATION = 16;
        private const string FILE_ID = "datx";
        private const int INDEX_LOCATION = 28;
        private const int HEADER_XML_LOCATION = 36;
        private const int CHANNEL_XML_LOCATION = 24;
        private const int DATA_CHANNEL_TABLE_LOCATION = 32;
        private const int INDEX_ENTRY_COUNT_LOCATION = 16;

        /// <summary>
        /// One frame lasts 0.0135 s; each channel's samples are cut into frames of this length.
        /// </summary>
        private const double FRAME_INTERVAL = 0.0135;

        private const string NO_TRIGGER = "None";

        private static readonly CultureInfo _usCultureInfo = new CultureInfo("en-US");

        private readonly IFileReadingStream _stream;

        public ShpfFileV7 _fileBuilder = new();

        public HpfFileReader(IFileReadingStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Throws <see cref="FileReadingException"/> unless the header chunk carries the "datx"
        /// identifier.
        /// </summary>
        public static void VerifyFileType(IFileReadingStream stream)
        {
            stream.SetCursorPosition(FILE_ID_LOCATION);
            if (stream.GetString(FILE_ID.Length) != FILE_ID)
            {
                throw new FileReadingException(stream.FilePath, "The file is not an hpf file");
            }
        }

        /// <summary>
        /// Reads the whole file into memory; the file stream is closed afterwards.
        /// </summary>
        public void ParseFile()
        {
            var chunks = ReadIndex();
            var header = ReadXml(chunks.Single(c => c.Type == HEADER_CHUNK).Offset + HEADER_XML_LOCATION);
            var channelInfo = ReadXml(chunks.Single(c => c.Type == CHANNEL_INFO_CHUNK).Offset + CHANNEL_XML_LOCATION);

            var channelElements = channelInfo.Elements("ChannelInformation").ToList();
            var samples = channelElements.Select(_ => new List<double>()).ToList();
            foreach (var chunk in chunks.Where(c => c.Type == DATA_CHUNK).OrderBy(c => c.SampleStart))
            {
                ReadDataChunk(chunk.Offset, samples);
            }

            _fileBuilder.RecordDate = DateTime.ParseExact(header.Element("RecordingDate").Value, "yyyy/MM/dd H:mm:ss.fffffff", CultureInfo.InvariantCulture);
            _fileBuilder.FrameConcatenationLength = 1;
            CreateComponents(channelElements, samples);

            var firstChannel = channelElements.FirstOrDefault();
            _fileBuilder.IsStartTriggerEnabled = firstChannel != null && firstChannel.Element("StartTrigger")?.Value != NO_TRIGGER;
            _fileBuilder.IsStopTriggerEnabled = firstChannel != null && firstChannel.Element("StopTrigger")?.Value != NO_TRIGGER;
            // The file keeps no trigger offsets: a trigger is taken at the start of its frame.
            _fileBuilder.StartTriggerOffset = YTDataConverter.NO_START_TRIGGER;
            _fileBuilder.StopTriggerOffset = YTDataConverter.NO_STOP_TRIGGER;
            _fileBuilder.CollectionLength = _fileBuilder.TotalNumFrames * FRAME_INTERVAL;

            _fileBuilder.MakeMemoryDataStreamFromChannelData(_stream);
        }

        /// <summary>
        /// The index chunk lists every chunk as five longs: first sample, samples per channel,
        /// chunk type, group and byte offset.
        /// </summary>
        private List<(long SampleStart, long Type, long Offset)> ReadIndex()
        {
            _stream.SetCursorPosition(INDEX_LOCATION);
            var indexLocation = _stream.GetLong();
            _stream.SetCursorPosition(indexLocation + INDEX_ENTRY_COUNT_LOCATION);
            var count = _stream.GetLong();

            var chunks = new List<(long, long, long)>();
            for (long i = 0; i < count; i++)
            {
                var sampleStart = _stream.GetLong();
                _stream.SkipBytes(8); // samples per channel
                var type = _stream.GetLong();
                _stream.SkipBytes(8); // group
                var offset = _stream.GetLong();
                chunks.Add((sampleStart, type, offset));
            }
            return chunks;
        }

        /// <summary>
        /// Reads the XML text that starts at the given byte; the chunk's zero padding ends it.
        /// </summary>
        private XElement ReadXml(long position)
        {
            _stream.SetCursorPosition(position);
            var text = new StringBuilder();
            byte value;
            while ((value = _stream.GetByte()) != 0)
            {
                text.Append((char)value);
            }
            return XElement.Parse(text.ToString());
        }

        /// <summary>
        /// Appends each channel's samples of one data chunk; the chunk's table gives every
        /// channel's byte offset within the chunk and its byte length.
        /// </summary>
        private void ReadDataChunk(long chunkOffset, List<List<double>> samples)
        {
            _stream.SetCursorPosition(chunkOffset + DATA_CHANNEL_TABLE_LOCATION - sizeof(int));
            var channelCount = _stream.GetInt();
            var table = new List<(int Offset, int Length)>();
            for (int i = 0; i < channelCount; i++)
            {
                table.Add((_stream.GetInt(), _stream.GetInt()));
            }

            for (int i = 0; i < channelCount; i++)
            {
                _stream.SetCursorPosition(chunkOffset + table[i].Offset);
                for (int j = 0; j < table[i].Length / sizeof(float); j++)
                {
                    samples[i].Add(_stream.GetFloat());
                }
            }
        }

        /// <summary>
        /// Channel names are written as "component: channel", so channels sharing the part before
        /// ": " make up one component, in file order.
        /// </summary>
        private void CreateComponents(List<XElement> channelElements, List<List<double>> samples)
        {
            var samplesPerFrame = channelElements
                .Select(element => Math.Max(1, (int)Math.Round(ParseDouble(element, "PerChannelSampleRate") * FRAME_INTERVAL)))
                .ToList();
            // Shorter channels are padded to the longest, so the fastest channel sets the frame count.
            _fileBuilder.TotalNumFrames = samples.Count == 0 ? 0 : samples.Select((s, i) => s.Count / samplesPerFrame[i]).Min();

            for (int i = 0; i < channelElements.Count; i++)
            {
                var element = channelElements[i];
                var fullName = element.Element("Name").Value;
                var separator = fullName.IndexOf(": ", StringComparison.Ordinal);
                var componentName = separator < 0 ? fullName : fullName.Substring(0, separator);

                var component = _fileBuilder.Components.LastOrDefault();
                if (component == null || component.Name != componentName)
                {
                    component = new ShpfComponentV7
                    {
                        Guid = Guid.NewGuid(),
                        Name = componentName,
                        SensorNumber = _fileBuilder.Components.Count
                    };
                    _fileBuilder.Components.Add(component);
                }

                Enum.TryParse(element.Element("Unit").Value, out Unit unit);
                var channel = new ShpfChannelV7
                {
                    Guid = Guid.NewGuid(),
                    Name = separator < 0 ? fullName : fullName.Substring(separator + 2),
                    InternalName = element.Element("InternalName").Value,
                    Units = unit,
                    RangeMin = ParseDouble(element, "RangeMin"),
                    RangeMax = ParseDouble(element, "RangeMax"),
                    SampleRate = ParseDouble(element, "PerChannelSampleRate"),
                    LocalChannelNumber = (byte)component.Channels.Count,
                    SamplesPerFrame = samplesPerFrame[i],
                    LogThisChannel = true,
                };
                for (int frame = 0; frame < _fileBuilder.TotalNumFrames; frame++)
                {
                    channel.Data.Add((0, samples[i].GetRange(frame * channel.SamplesPerFrame, channel.SamplesPerFrame)));
                }
                component.Channels.Add(channel);
                component.ChannelCount = component.Channels.Count;
                _fileBuilder.Channels.Add(channel);
            }
            _fileBuilder.ComponentNum = _fileBuilder.Components.Count;
            _fileBuilder.ChannelNum = _fileBuilder.Channels.Count;
        }

        private static double ParseDouble(XElement element, string name)
        {
            return double.Parse(element.Element(name).Value, _usCultureInfo);
        }
    }
}
