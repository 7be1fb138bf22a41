/*
 * Writes a trial to a C3D file in one pass, all from the constructor. It reads every frame,
 * derives the frame rate and frame counts, records start and stop trigger events, then builds the
 * header and parameter section in one buffer, writes the frame data, pads the file and closes it.
 * The steps share state through fields: InitializeHeader must set the rates and counts before
 * AddTriggerMarkers and WriteParameters read them. The header's data-start block is written as
 * zero and patched once the parameter section's length is known.
 */
using System.Text;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using Evrelix.FileUtility.File_Writers.Interface;
using FileUtility.File_Writers.Utility;
using FileReader.EventMarker.Enums;
using FileUtility.C3DUtility;

namespace FileUtility
{
    /// <summary>
    /// Each instance writes exactly one file, because the constructor runs the whole sequence and
    /// closes the stream at the end.
    /// </summary>
    public class C3DWriter
    {
        private const byte PARAM_START = 2;
        private const byte C3D_IDENTIFIER = 80;
        private const ushort POINT_MARKERS = 0;
        private const float SCALE = -1.0f;
        private const ushort START_FRAME = 1;
        private const ushort MAX_INTERPOLATION = 0;
        private const ushort PROCESSOR_TYPE = 84; //IEEE
        private const int DATA_START_INDEX = 16;
        private const int PARAMTETER_INDEX = 514;
        /// <summary>
        /// These fields start unset and are filled by InitializeHeader and WriteParameters.
        /// Anything that reads them must run after those calls.
        /// </summary>
        private float TRIGNO_FRAME_RATE;
        private ushort SAMPLES_PER_FRAME;
        private ushort STOP_FRAME;
        private float STOP_FRAME_LONG;
        private ushort TOTAL_CHANNELS;
        private float SAMPLE_RATE;
        private ushort NUM_MAIN_EVENTS;
        private ushort DATA_START;
        /// <summary>
        /// The list of times and the list of names share an index, so AddTriggerMarkers must always
        /// append to both together.
        /// </summary>
        readonly List<float> MAIN_EVENT_TIMES = [];
        readonly List<string> MAIN_EVENT_NAMES = [];
        readonly List<C3DParameter> _parameters = [];
        readonly List<C3DGroup> _groups = [];
        private readonly Action<string> _logger;
        private readonly FileStream _fileWritingStream;
        /// <summary>
        /// Holds one dictionary per frame, keyed by channel Guid, with each channel's samples for
        /// that frame.
        /// </summary>
        private Dictionary<Guid, (ushort SampleRate, List<double> Buffer)>[] _data;
        private readonly IC3DFileParameters _c3dfileParams;
        private IFileTrial FileTrial => _c3dfileParams.Trial;
        public C3DWriter(Action<string> logger, string filePath
            , IC3DFileParameters c3dfile)
        {
            _c3dfileParams = c3dfile;
            _logger = logger;
            
            // Every frame is loaded into memory before the file is opened.
            _data = BuilderUtility.ReadAllFrames(FileTrial);
            
            
            // Create truncates an existing file, so no old bytes remain past the new output.
            _fileWritingStream = new FileStream(filePath, FileMode.Create);
            // The stop trigger time computed in AddTriggerMarkers depends on values set here, so
            // InitializeHeader must come first.
            InitializeHeader();
            AddTriggerMarkers(FileTrial.IsStartTriggerEnabled, FileTrial.IsStopTriggerEnabled
                , FileTrial.StartTriggerOffset, FileTrial.StopTriggerOffset);
            // Writes the header and the parameter section together as one buffer, so both must be
            // complete before the data section starts.
            WriteParameters(FileTrial.FileComponents);
            WriteDataSection(_data,FileTrial.FileComponents.SelectMany(c=>c.FileChannels).ToList());
            CloseFile();
        }

        /// <summary>
        /// Computes the shared rate and count fields from the trial. With FrameConcatenationLength
        /// 1 and a return rate of 2000 Hz, the frame rate is 1/0.0135 ≈ 74.07 and the samples per
        /// frame are 2000 × 0.0135 = 27. The cast to ushort truncates any fraction.
        /// </summary>
        public bool InitializeHeader() //Add Parameters
        {
            ValidateSampleRate();
            TRIGNO_FRAME_RATE = 1/((float)(FileTrial.DataStream.FrameConcatenationLength*0.0135));
            SAMPLES_PER_FRAME = (ushort)(_c3dfileParams.ReturnSampleRate * 0.0135 * FileTrial.DataStream.FrameConcatenationLength);
            SAMPLE_RATE = (float)_c3dfileParams.ReturnSampleRate;

            // The header's frame count is a ushort. A 70000-frame trial stores 65535 here, and the
            // full count is kept in STOP_FRAME_LONG for the LONG_FRAMES parameter and for padding.
            STOP_FRAME = FileTrial.DataStream.TotalNumConcatenatedFrames > 65535
                ? (ushort)65535
                : (ushort)FileTrial.DataStream.TotalNumConcatenatedFrames;
            STOP_FRAME_LONG = FileTrial.DataStream.TotalNumConcatenatedFrames;
            return true;
        }

        /// <summary>
        /// Returns false at the first channel whose rate differs from the return rate. It returns
        /// true when all channels match or there are none.
        /// </summary>
        private bool ValidateSampleRate()
        {
            foreach (var channel in FileTrial.FileComponents.SelectMany(c => c.FileChannels))
            {
                if (channel.SampleRate != _c3dfileParams.ReturnSampleRate)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Throws before writing anything if any channel's samples per frame or sample rate differs
        /// from the values InitializeHeader set. The header's analog count and the data layout both
        /// assume these are uniform.
        /// </summary>
        public bool WriteParameters(IEnumerable<IFileComponent> components)
        {
            //check that every channel matches the expected samples per frame and sample rate
            foreach (IFileChannel channel in components.SelectMany(x => x.FileChannels))
            {
                if (SAMPLES_PER_FRAME != channel.SamplesPerFrame)
                    throw new ArgumentException($"Sample Per Frame for channel {channel.Name} expect to be {SAMPLES_PER_FRAME} but is {channel.SamplesPerFrame}");
                if (SAMPLE_RATE != channel.SampleRate)
                    throw new ArgumentException($"Sample Rate for channel {channel.Name} expect to be {SAMPLE_RATE} but is {channel.SampleRate}");
            }
            // TOTAL_CHANNELS has to be set before InitializeParameters and WriteHeaderSection,
            // because both read it.
            TOTAL_CHANNELS = (ushort) components.SelectMany(x => x.FileChannels).Count();
            InitializeParameters(components);
            // One buffer carries both sections, so the fixed offsets used later in UpdateDataStart
            // count from the start of the header.
            var buffer = new DataBuffer();
            WriteHeaderSection(ref buffer);
            WriteParameterSection(ref buffer);
            _fileWritingStream.Write(buffer.GetBytes());
            return true;
        }

        /// <summary>
        /// Counts and lists build up across calls, and a second call adds further events. Each name
        /// is 4 ASCII characters, which fills one event-name slot in the header.
        /// </summary>
        public bool AddTriggerMarkers(bool startOn, bool stopOn, float startTime=0, float stopTime=0)//All starters
        {
            NUM_MAIN_EVENTS = startOn ? (ushort)(NUM_MAIN_EVENTS + 1) : NUM_MAIN_EVENTS;
            NUM_MAIN_EVENTS = stopOn ? (ushort)(NUM_MAIN_EVENTS + 1) : NUM_MAIN_EVENTS;
            if (startOn)
            {

                // The start event is always placed at time 0.
                MAIN_EVENT_TIMES.Add(0);
                MAIN_EVENT_NAMES.Add("STRT");
            }
            if (stopOn)
            {
                // The stop marker sits at the start time of the last frame plus stopTime, which is
                // converted from microseconds to seconds. This relies on InitializeHeader having
                // already set STOP_FRAME_LONG and TRIGNO_FRAME_RATE.
                var eventTime = (STOP_FRAME_LONG - 1) / TRIGNO_FRAME_RATE +stopTime/1000000; //microsecond(Threshold) to second
                MAIN_EVENT_TIMES.Add((float)eventTime);
                MAIN_EVENT_NAMES.Add("STOP");
            }

            return true;
        }

        /// <summary>
        /// Writes one frame from a dictionary. Samples are interleaved: all channels for sample 0,
        /// then all channels for sample 1, and so on. Channel order follows the dictionary's
        /// enumeration. Every list must hold at least SAMPLES_PER_FRAME values, or the indexer
        /// throws.
        /// </summary>
        public void ContinuousWriteDataSection(Dictionary<Guid,List<double>> data)
        {
            //continous implementation
            var buffer = new DataBuffer();
            for (int j = 0; j < SAMPLES_PER_FRAME; j++)
            {
                foreach (var keyValue in data)
                {
                    buffer.Add((float)keyValue.Value[j]);
                }
            }
            _fileWritingStream.Write(buffer.GetBytes());
        }

        public bool CloseFile()
        {
            var dummyData = new DataBuffer();
            // The padding is based on the frame count times 4 bytes. For example, 100 frames gives
            // 400 % 512 = 400, so 112 zero bytes are added. A count that is an exact multiple of
            // 128 adds a full 512 bytes. The long count is used once the ushort count has been
            // clamped.
            int paddingSize = STOP_FRAME_LONG > 65535 ? 512 - ((int)STOP_FRAME_LONG * 4) % 512 : 512 - (STOP_FRAME * 4) % 512;

            dummyData.Reserve(paddingSize);
            _fileWritingStream.Write(dummyData.GetBytes());
            // Closing the stream flushes all writes. The writer cannot be used afterwards.
            _fileWritingStream.Close();
            return true; 
        }
        /// <summary>
        /// If each value takes its type's natural size, the fields add up to exactly 512 bytes,
        /// which puts the parameter section at byte 512. The DATA_START word lands at byte 16,
        /// matching DATA_START_INDEX.
        /// </summary>
        private void WriteHeaderSection(ref DataBuffer buffer)
        {
            buffer.Add(PARAM_START);
            buffer.Add(C3D_IDENTIFIER);
            buffer.Add(POINT_MARKERS);
            // This is the number of analog values per frame. For example, 27 samples × 4 channels
            // = 108. The ushort cast wraps above 65535.
            buffer.Add((ushort)((SAMPLES_PER_FRAME) * TOTAL_CHANNELS)); //number of channels x number of samples per frame
            buffer.Add(START_FRAME);
            // The last frame is 1-based like START_FRAME, so with START_FRAME 1 it equals the
            // frame count.
            buffer.Add(STOP_FRAME);
            buffer.Add(MAX_INTERPOLATION);
            buffer.Add(SCALE);
            // DATA_START is still 0 at this point. UpdateDataStart later overwrites these two
            // bytes at DATA_START_INDEX.
            buffer.Add(DATA_START);
            buffer.Add(SAMPLES_PER_FRAME);
            buffer.Add(TRIGNO_FRAME_RATE);
            buffer.Reserve(274);//Reserved (137 WORD)
            // These two bytes are written as they are.
            byte[] scalemagic = { 0x39, 0x30 }; //Scalemagic_F
            buffer.Add(scalemagic);
            buffer.Add(NUM_MAIN_EVENTS);
            buffer.Reserve(2);//RESERVED 1 WORD
            //EVENT_TIME
            for (int i = 0; i < 18; i++)
            {
                if (MAIN_EVENT_TIMES.Count > i)
                {
                    buffer.Add(MAIN_EVENT_TIMES[i]);
                }
                else
                {
                    buffer.Reserve(4);
                }
            }
            //EVENT_DISPLAY_FLAG
            for (int i = 0; i < 18; i++)
            {
                if (MAIN_EVENT_TIMES.Count > i)
                {
                    buffer.Add((byte)0x01);
                }
                else
                {
                    buffer.Reserve(1);
                }
                
            }
            buffer.Reserve(2);//EVENT_INFO_BYTE,1by2=2by1(2)
                              //EVENT_NAME 18*WORD_LENGTH = 4 BYTES EACH = 72
            for (int i = 0; i < 18; i++)
            {
                // Each name's ASCII bytes are written at their actual length. The 72-byte block
                // stays aligned only while every name is 4 characters, as STRT and STOP are.
                if (MAIN_EVENT_TIMES.Count > i)
                {
                    buffer.Add(Encoding.ASCII.GetBytes(MAIN_EVENT_NAMES[i]));
                }
                else
                {
                    buffer.Reserve(4);
                }
            }
            //Reserved 44bytes (22 WORDS)
            buffer.Reserve(44);
        }
        /// <summary>
        /// The section starts at byte 512 with two reserved bytes, a block-count byte (patched
        /// later) and the processor byte. After that come the group records, then the parameters in
        /// list order, then the DATA_START parameter as the final entry. The section is then padded
        /// to a 512-byte boundary.
        /// </summary>
        private void WriteParameterSection(ref DataBuffer buffer)
        {
            buffer.Reserve(3);//Reserved 2 bytes and block count
            // This takes the low byte of the ushort. On the little-endian systems .NET normally
            // runs on, that byte is 84.
            buffer.Add(BitConverter.GetBytes(PROCESSOR_TYPE)[0]);
            foreach (var group in _groups)
            {
                var name = Encoding.ASCII.GetBytes(group.Name);
                var description =Encoding.ASCII.GetBytes(group.Description); 
                buffer.Add((byte)name.Length);
                buffer.Add(group.ID);
                buffer.Add(name);
                // The offset to the next record counts itself (2 bytes), the description-length
                // byte (1) and the description. For example, "No Data" gives 7 + 3 = 10.
                buffer.Add((short)(description.Length + 3));
                buffer.Add((byte)(description.Length));
                buffer.Add(description);
            }
            for(int j=0; j < _parameters.Count; ++j)
            {
                buffer.Add(BuildParameter(_parameters[j]).GetBytes());
            }
            // This must run after every other parameter has been added, because it measures the
            // buffer to find where data begins.
            UpdateDataStart(ref buffer);
            buffer.Reserve(512 - buffer.GetLength() % 512);
        }

        /// <summary>
        /// Samples are written sample by sample, with the channels inside each sample, in the order
        /// of the channels list. That list comes from the same flattening of components that
        /// InitializeParameters uses for LABELS, so the columns line up with the labels. A channel
        /// Guid missing from a frame's dictionary makes the lookup throw.
        /// </summary>
        public void WriteDataSection(
            Dictionary<Guid,(ushort SampleRate, List<double> Buffer)>[] data,
            IReadOnlyList<IFileChannel> channels)
        {
            foreach (var frame in data)
            {
                var buffer = new DataBuffer();
                for (int j = 0; j < SAMPLES_PER_FRAME; j++)
                {
                    foreach (var channel in channels)
                    {
                        buffer.Add((float)frame[channel.Guid].Buffer[j]);
                    }
                }
                _fileWritingStream.Write(buffer.GetBytes());
            }
        }

        private void UpdateDataStart(ref DataBuffer buffer)
        {
            var dataStartParameter = new C3DParameter("DATA_START", GetID("POINT"), C3DParameter.ParameterDataType.Int, true, " ");
            // The block is 1-based and covers the buffer plus this last parameter. Example: 1300
            // bytes plus a 20-byte parameter gives ceil(1320/512) = 3, plus 1 = 4, so data begins
            // at byte 1536.
            DATA_START = (ushort)(Math.Ceiling((buffer.GetLength() + dataStartParameter.GetParameterSize()) / 512.0) + 1);
            dataStartParameter.AddData(DATA_START);
            // Byte 514 is the block-count byte after the two reserved bytes at 512. Data block 4
            // leaves blocks 2 and 3, so the count is 4 − 2 = 2.
            buffer.Update(PARAMTETER_INDEX, new byte[] { BitConverter.GetBytes(DATA_START - 2)[0] });//update
            buffer.Update(DATA_START_INDEX, BitConverter.GetBytes(DATA_START));//update
            buffer.Add(BuildParameter(dataStartParameter, true).GetBytes());

        }
        /// <summary>
        /// Builds one parameter record. isFinal writes a zero next-pointer, which marks the end of
        /// the parameter chain.
        /// </summary>
        private DataBuffer BuildParameter(C3DParameter parameter, bool isFinal = false)
        {
            DataBuffer buffer = new DataBuffer();
            var name = Encoding.ASCII.GetBytes(parameter.Name);
            // A locked parameter stores its name length negated as a byte. For example, the
            // 4-character "USED" gives 252.
            byte nameLength = parameter.IsLocked ? ((byte)(-1 * name.Length)) : ((byte)name.Length);
            buffer.Add(nameLength);
            buffer.Add(parameter.GroupID);
            buffer.Add(name);
            if (!isFinal)
            {
                buffer.Add(parameter.GetNextSectionPointer());
            } else if (isFinal)
            {
                buffer.Add((UInt16)0);
            }
            buffer.Add((byte)parameter.DataType);
            buffer.Add(parameter.DimensionsCount);
            buffer.Add(parameter.Dimensions);
            buffer.Add(parameter.Data.ToArray());

            var description = Encoding.ASCII.GetBytes(parameter.Description);
            buffer.Add((byte)description.Length);
            buffer.Add(description);
            return buffer;
        }
        private void InitializeGroups()
        {
            // Groups are stored with negative IDs and written that way. GetID negates them for
            // parameters, so POINT becomes 1 and EVENT_CONTEXT becomes 40.
            _groups.Add(new C3DGroup("POINT", "No Data",-1));
            _groups.Add(new C3DGroup("ANALOG", "Evrelix Trigno System", -10));
            _groups.Add(new C3DGroup("FORCE_PLATFORM", "No Data", -20));
            _groups.Add(new C3DGroup("EVENT", "Event Markers", -30));
            _groups.Add(new C3DGroup("EVENT_CONTEXT", "Event Marker Context", -40));
        }
        /// <summary>
        /// Parameters are written in the order they are added here. InitializeGroups appends to
        /// _groups, so each call adds another set of groups.
        /// </summary>
        private void InitializeParameters(IEnumerable<IFileComponent> components)
        {
            InitializeGroups();
            //POINT GROUP
            var pointID = GetID("POINT");
            _parameters.Add(new C3DParameter("USED", pointID, C3DParameter.ParameterDataType.Int, true, " "));
            _parameters.Last().AddData(0);
            _parameters.Add(new C3DParameter("SCALE", pointID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
            _parameters.Last().AddData(-1.0f);
            _parameters.Add(new C3DParameter("RATE", pointID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
            _parameters.Last().AddData(TRIGNO_FRAME_RATE);
            _parameters.Add(new C3DParameter("FRAMES", pointID, C3DParameter.ParameterDataType.Int, true, " "));
            _parameters.Last().AddData(STOP_FRAME);
            // LONG_FRAMES is added only when the real frame count exceeds what the ushort FRAMES
            // field can hold.
            if (STOP_FRAME_LONG > 65535.0)
            {
                _parameters.Add(new C3DParameter("LONG_FRAMES", pointID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
                _parameters.Last().AddData(STOP_FRAME_LONG);
            }
            //FORCE PLATE GROUP
            var forcePlateID = GetID("FORCE_PLATFORM");
            _parameters.Add(new C3DParameter("USED", forcePlateID, C3DParameter.ParameterDataType.Int, true, " "));
            _parameters.Last().AddData(0);

            //ANALOG
            var analogID = GetID("ANALOG");
            _parameters.Add(new C3DParameter("USED", analogID, C3DParameter.ParameterDataType.Int, true, " "));
            _parameters.Last().AddData(TOTAL_CHANNELS);

            _parameters.Add(new C3DParameter("LABELS", analogID, C3DParameter.ParameterDataType.Char, true, " "));
            //create C3DParameter For Analog Data
            var channelLabelLength = new List<string>();
            foreach (var comp in components)
            {
                foreach (var channel in comp.FileChannels)
                {
                    channelLabelLength.Add(comp.Name + " " + channel.Name);
                }
            }

            // MaxLength throws on an empty collection, so a trial with no channels fails here.
            var maxChannelLabelLen = MaxLength(channelLabelLength);

            // A character array's first dimension is the fixed width. Every entry is right-padded
            // with spaces to that width. Both dimensions are cast to byte, so values above 255
            // wrap.
            _parameters.Last().SetDimensions(2, [(byte)maxChannelLabelLen, (byte)TOTAL_CHANNELS]);
            foreach (var item in channelLabelLength)
            {
                _parameters.Last().AddData(String.Format("{0}{1}", item, new string(' ', maxChannelLabelLen - item.Length)));
            }

            _parameters.Add(new C3DParameter("DESCRIPTIONS", analogID, C3DParameter.ParameterDataType.Char, true, " "));
            var compMaxLen = MaxLength(components.Select(s => s.Name));
            _parameters.Last().SetDimensions(2, [(byte)compMaxLen, (byte)TOTAL_CHANNELS]);
            // There is one description per channel, holding its component's name. Repeating it per
            // channel keeps the count equal to TOTAL_CHANNELS.
            foreach (var comp in components)
            {
                foreach (var channel in comp.FileChannels)
                {
                    _parameters.Last().AddData(String.Format("{0}{1}", comp.Name, new string(' ', compMaxLen - comp.Name.Length)));
                }
            }

            _parameters.Add(new C3DParameter("GEN_SCALE", analogID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
            _parameters.Last().AddData(1.0f);

            _parameters.Add(
                new C3DParameter("OFFSET", analogID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
            _parameters.Last().AddData(0.0f);

            _parameters.Add(new C3DParameter("SCALE", analogID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
            _parameters.Last().AddData(1.0f);

            _parameters.Add(new C3DParameter("UNITS", analogID, C3DParameter.ParameterDataType.Char, true, " "));
            var unitsMaxLen = MaxLength(components.SelectMany(x => x.FileChannels).Select(x => x.Units.ToString()));
            _parameters.Last().SetDimensions(2, [(byte)unitsMaxLen, (byte)TOTAL_CHANNELS]);
            foreach (var channel in components.SelectMany(x => x.FileChannels))
            {
                _parameters.Last().AddData(String.Format("{0}{1}", channel.Units.ToString(),
                    new string(' ', unitsMaxLen - channel.Units.ToString().Length)));
            }

            _parameters.Add(new C3DParameter("RATE", analogID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
            _parameters.Last().AddData(SAMPLE_RATE);

            _parameters.Add(new C3DParameter("FORMAT", analogID, C3DParameter.ParameterDataType.Char, true, " "));
            _parameters.Last().SetDimensions(2, [6, 1]);
            _parameters.Last().AddData("SIGNED");

            _parameters.Add(new C3DParameter("SENSOR_SID", analogID, C3DParameter.ParameterDataType.Int, true, " "));
            _parameters.Last().SetDimensions(2, [1, (byte)TOTAL_CHANNELS]);
            foreach (var channel in components)
            {
                foreach (var analog in channel.FileChannels)
                {
                    _parameters.Last().AddData(channel.SensorId);
                }
            }
            
            var eventMarkers = _c3dfileParams.EventMarkers;
            // When there are no event markers, only the USED counts for EVENT and EVENT_CONTEXT
            // are written, both as zero.
            if (eventMarkers is not null && eventMarkers.Count() > 0)
            {
                //EVENT_GROUP
                var eventID = GetID("EVENT");
                _parameters.Add(new C3DParameter("USED", eventID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().AddData((ushort)(eventMarkers.Count()));
                _parameters.Add(new C3DParameter("CONTEXT", eventID, C3DParameter.ParameterDataType.Char, true, " "));
                // This width is reused for the EVENT_CONTEXT labels below. The widest type name
                // across all markers is also the widest across the distinct types.
                var eventContextMaxSize = MaxLength(eventMarkers.Select(e => e.Type.ToString()));
                _parameters.Last().SetDimensions(2, [(byte)eventContextMaxSize, (byte)(eventMarkers.Count())]);
                foreach (var eventMarker in eventMarkers)
                {
                    _parameters.Last().AddData(String.Format("{0}{1}", eventMarker.Type.ToString(),
                        new string(' ', eventContextMaxSize - eventMarker.Type.ToString().Length)));
                }
                _parameters.Add(new C3DParameter("LABELS", eventID, C3DParameter.ParameterDataType.Char, true, " "));
                var eventLabelSize = MaxLength(eventMarkers.Select(e => e.Label));
                _parameters.Last().SetDimensions(2, [(byte)eventLabelSize, (byte)(eventMarkers.Count())]);
                foreach (var eventMarker in eventMarkers)
                {

                    //Lables
                    _parameters.Last().AddData(String.Format("{0}{1}", eventMarker.Label,
                        new string(' ', eventLabelSize - eventMarker.Label.Length)));

                }
                _parameters.Add(new C3DParameter("TIMES", eventID, C3DParameter.ParameterDataType.FloatPoint, true, " "));
                // Each event takes two floats, minutes and seconds, so the first dimension is 2.
                _parameters.Last().SetDimensions(2, [2, (byte)(eventMarkers.Count())]);
                foreach (var eventMarker in eventMarkers)
                {
                    //time stamps in minutes and seconds
                    (float minutes, float seconds) = GetMinuteSeconds(eventMarker.TimeStamp);
                    _parameters.Last().AddData(minutes, seconds);
                }
                _parameters.Add(new C3DParameter("ICON_IDS", eventID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().SetDimensions(1, [(byte)(eventMarkers.Count())]);
                foreach (var eventMarker in eventMarkers)
                {
                    _parameters.Last().AddData(0);
                }
                _parameters.Add(new C3DParameter("GENERIC_FLAGS", eventID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().SetDimensions(1, [(byte)(eventMarkers.Count())]);
                foreach (var eventMarker in eventMarkers)//0 = No display, 1= Vertical Line,2 = Horizontal Line
                {
                    _parameters.Last().AddData(1);
                }
                //EVENT_CONTEXT_Group
                var eventContextID = GetID("EVENT_CONTEXT");
                // The distinct types give one context entry each. The enumerable is re-evaluated
                // on every Count and foreach.
                var eventImgTypes = eventMarkers.Select(e => e.Type).Distinct();
                _parameters.Add(new C3DParameter("USED", eventContextID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().AddData(eventImgTypes.Count());
                _parameters.Add(new C3DParameter("ICON_IDS", eventContextID, C3DParameter.ParameterDataType.Int, true, " "));
                foreach (var _ in eventImgTypes)
                {
                    //Image ID
                    _parameters.Last().AddData(0);
                }
                _parameters.Add(new C3DParameter("LABELS", eventContextID, C3DParameter.ParameterDataType.Char, true, " "));
                _parameters.Last().SetDimensions(2, [(byte)eventContextMaxSize, (byte)eventImgTypes.Count()]);
                foreach (var eventType in eventImgTypes)
                {
                    //context type
                    _parameters.Last().AddData(String.Format("{0}{1}", eventType.ToString(),
                         new string(' ', eventContextMaxSize - eventType.ToString().Length)));
                }
                _parameters.Add(new C3DParameter("DESCRIPTIONS", eventContextID, C3DParameter.ParameterDataType.Char, true, " "));
                _parameters.Last().SetDimensions(2, [0, (byte)eventImgTypes.Count()]);
                _parameters.Add(new C3DParameter("COLOURS", eventContextID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().SetDimensions(1, [(byte)(eventImgTypes.Count() * 3)]);
                foreach (var _ in eventImgTypes)
                {
                    //color of event marker
                    _parameters.Last().AddData(0);
                }
            }
            else
            {
                //EVENT_GROUP
                var eventID = GetID("EVENT");
                _parameters.Add(new C3DParameter("USED", eventID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().AddData(0);
                var eventContextID = GetID("EVENT_CONTEXT");
                _parameters.Add(new C3DParameter("USED", eventContextID, C3DParameter.ParameterDataType.Int, true, " "));
                _parameters.Last().AddData(0);
            }
        }
        /// <summary>
        /// Returns the group's stored ID negated as a byte, for example -10 becomes 10 for ANALOG.
        /// It stops at the first group with a matching name. If no group matches, it throws
        /// ArgumentException.
        /// </summary>
        private byte GetID(string name)
        {
            var id = int.MaxValue;
            foreach (var group in _groups)
            {
                id = group.Name == name ? group.ID : int.MaxValue;
                if (id != int.MaxValue)
                {
                    break;
                }
            }
            if (id== int.MaxValue)
            {
                throw new ArgumentException("No Valid group found for "+name +".");
            }

            return (byte) -id;
        }
        /// <summary>
        /// Returns the length of the longest string. An empty collection makes First throw
        /// InvalidOperationException.
        /// </summary>
        private int MaxLength(IEnumerable<string> collection)
        {
            return collection.ToList().OrderByDescending(x => x.Length).First().Length;
        }
        /// <summary>
        /// Splits seconds into whole minutes and a remainder. For example, 75.5 gives (1, 15.5).
        /// Floor rounds negative times down, so -30 gives (-1, 30).
        /// </summary>
        private (float minutes, float seconds) GetMinuteSeconds(double timeStamp)
        {
            double minutes = Math.Floor(timeStamp / 60);
            double seconds = timeStamp - (minutes * 60);
            return ((float)minutes, (float)seconds);
        }
    }
}
