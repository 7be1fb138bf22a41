using FileReader.Interface;
using FileUtility.File_Writers;
using FileUtility.File_Writers.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileUtility;

public class ShpfWriter
{
	private const byte SHPF_IDENTIFIER = 0x51; // Ascii value of capital 'Q'
	private const int FRAME_COUNT_FILE_POSITION = 41;
	private const int INITIAL_FRAME_COUNT = 0;
	private const int START_TRIGGER_TIME_FILE_POSITION = 45;
	private const int STOP_TRIGGER_TIME_FILE_POSITION = 47;
	private const int TRIGGER_SETTINGS_FILE_POSITION = 49;
	private const ushort INITIAL_TRIGGER_TIME = 0xffff;
	private const ushort MAX_TRIGGER_OFFSET = 0x349B; // 13499
	private const long FILE_VERSION = 7;
	private const int FIXED_HEADER_SECTION_SIZE = 70;

	private readonly Action<string> _logger;

	private readonly IFileWritingStream _fileWritingStream;

	private readonly List<ComponentParameters> _components = new();
	private readonly List<ChannelParameters> _channels = new();

	private bool _isStartTriggerSet;
	private bool _isStopTriggerSet;
	private int _frameCounter;

	public ShpfWriter(Action<string> logger, IFileWritingStream fileWritingStream, ShpfFileParameters fileParameters)
	{
		_logger = logger;
		_fileWritingStream = fileWritingStream;
		FileParameters = fileParameters;
	}
	public ShpfWriter(Action<string> logger, ShpfFileParameters fileParameters, string filePath)
		: this(logger, new File_Writers.FileWritingStream(filePath), fileParameters)
	{
	}

	public ShpfFileParameters FileParameters { get; }

	/// <summary>
	/// Initializes this writer according to the given component parameters.
	/// </summary>
	/// <param name="componentParams">The component parameters to write to this SHPF file.</param>
	/// <returns>True when the writer has been initialized. False if the initialization failed.</returns>
	public bool Initialize(IEnumerable<IFileComponent> componentParams)
	{
		// Channels are flattened in component order; this order fixes both the channel parameter
		// blocks and the per-frame sample layout.
		foreach (var componentParam in componentParams)
		{
			_components.Add(new ComponentParameters(componentParam));
			foreach (var channelParam in componentParam.FileChannels)
			{
				_channels.Add(new ChannelParameters(channelParam));
			}
		}

		var buffer = new DataBuffer();

		// Header size fields depend on the component and channel lists, so those lists must be
		// filled first.
		WriteHeader(ref buffer);
		WriteFileParameters(ref buffer);

		// The whole header plus parameter section is written in one call so frames start right
		// after it.
		_fileWritingStream.Write(buffer.GetBytes());
		return true;
	}

	private void WriteHeader(ref DataBuffer buffer)
	{
		buffer.Add((byte)1);                               // Byte 0: SHPF file version number.
		buffer.Add(SHPF_IDENTIFIER);                       // Byte 1: File identifier is “Q” (ASCII representation of 81)
		buffer.Add((byte)FileParameters.ProcessorType);    // Byte 2: Processor/microcontroller type (1 = Gen 1 and HS3000, 2 = Gen2, etc.)
		buffer.Add((long)FileParameters.Software);         // Byte 3-10: Recording/co-processor software ID, such as DataFile software (0004 decimal)
		buffer.Add(FileParameters.SoftwareVersion);        // Byte 11-18: Version of recording/co-processor software that created the file
		buffer.Add(FIXED_HEADER_SECTION_SIZE);             // Byte 19-22: Byte length of fixed header section, i.e. bytes 0 to 69 inclusive.
		buffer.Reserve(9);                                 // Byte 23-31: Reserved space for potential future fields
		buffer.Add(FILE_VERSION);                          // Byte 32-39: Q-file format revision number, acts as client block version as well. See Q-file spec.
		buffer.Add((byte)FileParameters.FrameConcatenationLength); // Byte 40: Q-file frame concatenation (1) or duplication (-ve) factor. 1 means 1 Q-file frame per Q-file block, 2 means 1 Q-file frame per Q-file block but repeated twice, etc.
		buffer.Add(INITIAL_FRAME_COUNT);                   // Byte 41-44: Initial Collected Frame Count (0)
		buffer.Add(INITIAL_TRIGGER_TIME);                  // Byte 45-46: Reserved position for start trigger offset. Will be overwritten later if a trigger offset has been specified.
		buffer.Add(INITIAL_TRIGGER_TIME);                  // Byte 47-48: Reserved position for stop trigger offset. Will be overwritten later if a trigger offset has been specified.
		buffer.Add(GetTriggerByte());                      // Byte 49: Trigger properties. See < TriggerBits >
		buffer.Add(CalculateParameterSectionSize());       // Byte 50-53: Byte-length of Q parameter section
		buffer.Add(_components.Count);                     // Byte 54-57: Number of Q components contained in file. Q components are defined in Q - file Components section
		buffer.Add(_channels.Count);                       // Byte 58-61: Number of Q Channels per Q frame data block
		// The header is 70 bytes in total, matching FIXED_HEADER_SECTION_SIZE; moving or resizing
		// any field shifts the fixed positions 41, 45, 47 and 49 that are patched later.
		buffer.Add(FileParameters.RecordDate.ToUniversalTime().Ticks); // Byte 62-69: Date and Time when record was started, as the ticks of the UTC DateTime.
	}

	private void WriteFileParameters(ref DataBuffer buffer)
	{
		foreach (var component in _components)
		{
			var fileComponent = component.BaseComponent;
			buffer.Add(component.ParameterSize);    // Byte 0:  Size of this parameters block in bytes. This is to make expansion easier by adding non-breaking fields
			buffer.Add(fileComponent.Guid.ToByteArray()); // Byte 1-16: A unique identifier for each component
			buffer.Add(fileComponent.SensorId);     // Byte 17-18: Unique Sensor ID associated with this channel
			buffer.Add(fileComponent.Type);         // Byte 19:  Component type (1 = ECG, 2 = EMG, 3 = PPG, 4 = GSR, etc.)
			buffer.Add(fileComponent.ModeId);       // Byte 20-21: Resultant Sensor mode for this component. Meaning of this field is unique to each Sensor as values are independently allocated.
			buffer.Add(fileComponent.SensorNumber); // Byte 22:  Local Sensor Component Number
			buffer.Add(fileComponent.FileChannels.Count()); // Byte 23:  Number of Channels contained in this Component
			buffer.Add((byte)fileComponent.Source); // Byte 24:   Component Sensing Source e.g. from base type Source or Custom type Source
			buffer.Add(fileComponent.DIOSettings);  // Byte 25:  Interpretation of DIO inputs if this sensor has DIO inputs.  Bitfield meaning differs by sensor (has to be bitwise OR'd with 0x80 (129) to signify it is written in bit 7)
			// Lengths are cast to byte, so names of 256 or more encoded bytes wrap here while the
			// full string is still written.
			buffer.Add((byte)component.Name.Length);  // Byte 26:  Byte length of component name string
			buffer.Add((byte)component.Firmware.Length);  // Byte 27:  Byte length of firmware name string
			buffer.Add(component.Name);             // Byte 28 to Byte length of First Component Name String: The component name string in Variable length string format. The first byte is the length of the string (implicit, but not explicitly written in the string). The second byte is the first character value in ASCII encoding (encoding comment: 'R' = 0x52). [Following byte(s) are subsequent character values].
			buffer.Add(component.Firmware);         // Byte Length of First Component Name String Byte to Byte length of (First Component Name String Byte + First Firmware Name String)  Component Firmware Name String: Same format as Component Name String.
		}

		// Channel parameters
		foreach (var channel in _channels)
		{
			var fileChannel = channel.BaseChannel;

			byte flags = ((byte)0x00).SetBit(ChannelFlags.LogThisChannel, fileChannel.LogThisChannel)
								.SetBit(ChannelFlags.DisplayChannel, fileChannel.DisplayChannel);

			buffer.Add(channel.ParameterSize);             // Byte 0: Size of this parameters block in bytes. This is to make expansion easier by adding non-breaking fields
			buffer.Add(fileChannel.Guid.ToByteArray());    // Byte 1-16: A unique identifier for each channel in form of a 128-bit GUID (byte[16])
			buffer.Add((byte)fileChannel.Origin);          // Byte 17: {Origin of the channel values; AKA source of processing conversion transforming raw sensor values to physical values}
			buffer.Add(fileChannel.InitialOffset);         // Byte 18-19: {Channel Initial Sample Frame Offset - The offset in frames from the beginning of a data block for this channel's data}
			buffer.Add((byte)fileChannel.ChannelTiming);   // Byte 20: {Channel Timing (Slow=2, Mixed=1, or Fast=0)]}
			buffer.Add(fileChannel.LocalChannelNumber);    // Byte 21: {The Channel Local Number for ordering (eg PPG ADC CH12->0, ECG ADC CH1->0, EMG ADC CH2->1 etc)}
			buffer.Add((int)fileChannel.ChannelType);      // Byte 22-23: {Channel Data Type (Ushort3<System.UInt16 with System.UInt8>;  0=Int16, 1=UInt16, 2=Int12BitOnU16, 3=UInt12BitOnU16, 4=Int24BitOnU32, 5=UInt24BitOnU32, 6=double)}
			buffer.Add((int)fileChannel.Units);            // Byte 24-25: {Data Units of channel per LSB (lowest magnitude bit) of the channel. These units are the resultant units at the end of the conversion process e.g. uint16(kOhms)}
			buffer.Add(fileChannel.RangeMin);              // Byte 26-33: {Channel range minimum value e.g. 0kOhms}
			buffer.Add(fileChannel.RangeMax);              // Byte 34-41: {Channel range maximum value}
			buffer.Add(fileChannel.SampleRate);            // Byte 42-49: {Channel sample rate in Hz e.g. e.g. 128.0000Hz}
			buffer.Add(flags);                             // Byte 50: {Status flags for channel}
			buffer.Add(fileChannel.SamplesPerFrame);       // Byte 51-52: {Q_Frame    Length (-1 for variable length)}
			buffer.Add((byte)channel.Name.Length);         // Byte 53: {First Channel Name length in bytes}
			buffer.Add((byte)channel.InternalName.Length); // Byte 54:  {First Channel String Byte Length}
			buffer.Add(channel.Name);                      // Byte 55 to End of first name/string header: Bytes (55 to 56+First Channel Name Length). The first channel name or label. Note the actual channel name string as written is given in the format: ByteMSB ByteMSB-1 ... ByteLSB; in the range (55) thru (55+First Channel Name Length).
			buffer.Add(channel.InternalName);              // Byte End of first name/string header to End of second name/sting header: Next bytes (55+First Channel Name Length thru 55+First Channel Name + First Channel Identifier Length). The first channel identifier string. Note the actual identifier string as written is given in the format: ByteMSB ByteMSB-1 ... ByteLSB; in the range (55+First Channel Name Length thru 55+First Channel Name + First Channel Identifier Length).
		}
	}
	/// <summary>
	/// Sum of every component and channel block size; it must match the bytes WriteFileParameters
	/// emits or readers misplace the first frame.
	/// </summary>
	private int CalculateParameterSectionSize()
	{
		int size = 0;
		foreach (var component in _components)
		{
			size += component.ParameterSize;
		}

		foreach (var channel in _channels)
		{
			size += channel.ParameterSize;
		}

		return size;
	}

	/// <summary>
	/// Sets the start trigger offset in this file.
	/// </summary>
	/// <remarks>
	/// This should be called before the data is added. Only one trigger can be added to the file.
	/// </remarks>
	/// <param name="startTriggerOffset">The offset of the start trigger relative to the beginning of first frame.</param>
	public void SetStartTriggerOffset(ushort startTriggerOffset)
	{
		if (!FileParameters.IsStartTriggerEnabled)
		{
			throw new InvalidOperationException("The start trigger is not enabled for this file");
		}

		if (_isStartTriggerSet)
		{
			throw new InvalidOperationException("The start trigger has already been set");
		}

		if (startTriggerOffset > MAX_TRIGGER_OFFSET)
		{
			throw new ArgumentException($"The given start trigger offset ({startTriggerOffset}) is greater than the max ({MAX_TRIGGER_OFFSET})", nameof(startTriggerOffset));
		}

		// The offset goes to bytes 45-46 in place; the patch restores the stream position, so
		// frames keep appending at the end.
		_fileWritingStream.Write(BitConverter.GetBytes(startTriggerOffset), START_TRIGGER_TIME_FILE_POSITION);
		_isStartTriggerSet = true;

		// The trigger byte is rewritten after the flag is set so that the IsStartTriggerSet bit
		// reflects this call.
		_fileWritingStream.Write([GetTriggerByte()], TRIGGER_SETTINGS_FILE_POSITION);
	}


	/// <summary>
	/// Sets the stop trigger offset in this file.
	/// </summary>
	/// <remarks>
	/// Only one stop trigger can be added to the file.
	/// </remarks>
	/// <param name="stopTriggerOffset">The offset of the stop trigger.</param>
	public void SetStopTriggerOffset(ushort stopTriggerOffset)
	{
		if (!FileParameters.IsStopTriggerEnabled)
		{
			throw new InvalidOperationException("The stop trigger is not enabled for this file");
		}

		if (_isStopTriggerSet)
		{
			throw new InvalidOperationException("The stop trigger has already been set");
		}

		if (stopTriggerOffset > MAX_TRIGGER_OFFSET)
		{
			throw new ArgumentException($"The given stop trigger offset ({stopTriggerOffset}) is greater than the max ({MAX_TRIGGER_OFFSET})", nameof(stopTriggerOffset));
		}

		_fileWritingStream.Write(BitConverter.GetBytes(stopTriggerOffset), STOP_TRIGGER_TIME_FILE_POSITION);
		_isStopTriggerSet = true;
		// Rewritten after the flag change so the IsStopTriggerSet bit is recorded.
		_fileWritingStream.Write([GetTriggerByte()], TRIGGER_SETTINGS_FILE_POSITION);
	}

	/// <summary>
	/// IsTrigger24Bit is always set; the Set bits follow the current flags, so the byte differs
	/// before and after a trigger is applied.
	/// </summary>
	private byte GetTriggerByte()
	{
		return ((byte)0x00).SetBit(TriggerBits.HasStartTrigger, FileParameters.IsStartTriggerEnabled)
					 .SetBit(TriggerBits.HasStopTrigger, FileParameters.IsStopTriggerEnabled)
					 .SetBit(TriggerBits.IsTrigger24Bit, true)
					 .SetBit(TriggerBits.IsStartTriggerSet, _isStartTriggerSet)
					 .SetBit(TriggerBits.IsStopTriggerSet, _isStopTriggerSet);
	}

	public bool AddData(Dictionary<Guid ,(ushort offset,  List<double> samples)>[] dataIn)
	{
		// Check to make sure there's the right amount of data in each frame.
		if (dataIn[0].Count() < _channels.Count)
			return false;

		// Data cannot precede the start trigger when one is enabled, so the offset always applies
		// to the first frame written.
		if (FileParameters.IsStartTriggerEnabled && !_isStartTriggerSet)
		{
			throw new InvalidOperationException("Start trigger is enabled. Need to set start trigger before adding data");
		}

		byte[] data = GetBytes(dataIn);

		// Each input frame counts FrameConcatenationLength times, so 3 frames with a factor of 2
		// add 6 to the running count.
		_frameCounter += dataIn.Length * FileParameters.FrameConcatenationLength;
		// The running total is patched into bytes 41-44 after every append, so the header stays
		// consistent even if the file is never closed cleanly.
		WriteData(data, _frameCounter);

		return true;
	}

	private byte[] GetBytes(Dictionary<Guid, (ushort offset, List<double> samples)>[] dataIn)
	{
		var data = new List<byte>();

		// Channel Data Frames
	    foreach (var frame in dataIn)
		{
			foreach (var channel in _channels)
			{
				// Channels are written in _channels order regardless of dictionary order.
				var (offset, samples) = frame[channel.BaseChannel.Guid];
				data.AddRange(channel.DataByteConverter.ConvertDataToBytes(offset, samples));
			}
		}

		return data.ToArray();
	}

	private void WriteData(byte[] channelData, int totalCollectedFrames)
	{
		_fileWritingStream.Write(channelData);

		// BitConverter follows the machine's byte order, which is also the order the other header
		// fields are read back with.
		var totalCollectedFramesBytes = BitConverter.GetBytes(totalCollectedFrames);
		_fileWritingStream.Write(totalCollectedFramesBytes, FRAME_COUNT_FILE_POSITION);
	}

	/// <summary>
	/// Cleans up the resources used in this object. Will be called when the recording/export is finished.
	/// </summary>
	public void CleanUp()
	{
		if (FileParameters.IsStopTriggerEnabled && !_isStopTriggerSet)
		{
			_logger("Stop trigger was enabled, but the stop trigger offset was not set.");
			// An unset stop trigger is replaced by the maximum offset (13499) instead of leaving
			// the 0xffff placeholder.
			_fileWritingStream.Write(BitConverter.GetBytes(MAX_TRIGGER_OFFSET), STOP_TRIGGER_TIME_FILE_POSITION);
		}

		// The trigger fix-up above must run before the stream closes, since it writes into the
		// header.
		_fileWritingStream.Close();
	}
}
