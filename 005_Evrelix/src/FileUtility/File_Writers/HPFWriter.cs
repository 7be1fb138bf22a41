using Evrelix.FileUtility.File_Writers.Interface;
using FileReader.Interface;
using FileReader.Shpf.Builder.ModelBuilders.Utility;
using FileReader.Shpf.Enums;
using FileUtility.File_Writers.Utility;
using System.Globalization;
using System.Text;

namespace FileUtility.File_Writers
{
	/// <summary>
	/// Class to write data to an hpf file format in single pass stream
	/// </summary>
	public class HPFWriter
	{
		#region Constants
		// file identification constants
		const byte ID_D = 0x64; // d character
		const byte ID_A = 0x61; // a character
		const byte ID_T = 0x74; // t character
		const byte ID_X = 0x78; // x character

		const long FILE_VERSION = 65537; // 1 major version, 1 minor version

		// File location constants
		const int INDEX_BYTE_LOCATION = 28; // index byte location
		const int CHUNK_LENGTH_LOCATION = 8; // chunk length location

		// Data chunk size constants
		const int DATA_HEADER_SIZE = 32; // base number of chunks in the data section
		const int DATA_CHANNEL_SIZE = 8; // base number of chunks for channels in the data section

		// Default chunk size
		const int BASE_CHUNK_LENGTH = 65536; // base length for blank chunks

		readonly Action<string>? _logger;

		// Data writing stream
		readonly FileStream _fileWritingStream;

		// Dictionary of channels for each frame
		readonly Dictionary<Guid, (ushort component, List<double> data)>[] _data;

		// Maximum sample rate and channel length
		readonly double MAX_SAMPLE_RATE;
		readonly double MAX_CHANNEL_LENGTH;
		readonly long TOTAL_FILE_SAMPLES;

		readonly int CHANNEL_COUNT;

		readonly string START_TRIGGER;
		readonly string STOP_TRIGGER;

		// Frame rate of the link timing frames
		const double TRIGNO_FRAME = 74.07407407407408;

		// invariant culture info
		private static readonly CultureInfo _usCultureInfo = new CultureInfo("en-US");
		#endregion

		/// <summary>
		/// Builds and writes the whole file inside the constructor: header chunk, channel chunk,
		/// data chunks, then the index chunk last. The stream is closed before the constructor
		/// returns, so an instance has nothing left to write.
		/// </summary>
		public HPFWriter(Action<string>? logger, string filePath, IHpfFileParameters file, LinkResampling linkSampling = LinkResampling.Linear_Trigno_Frame, double linkFreq = 0d)
		{
			_logger = logger;
			//Create HPF file for writing
			_fileWritingStream = new FileStream(filePath, FileMode.Create);

			//Read all frames
			_data = BuilderUtility.ReadAllFrames(file.Trial);
			// TotalSamples and MaxChannelLength read _data, so ReadAllFrames must run before them.
			TOTAL_FILE_SAMPLES = TotalSamples(file.Trial, linkSampling, linkFreq);
			MAX_SAMPLE_RATE = MaxSampleRate(file.Trial, linkSampling, linkFreq);
			MAX_CHANNEL_LENGTH = MaxChannelLength(file.Trial, linkSampling, linkFreq);

			// Channel order here, in FormatComponentData and in MakeChannelChunk is the same
			// component-then-channel walk, so DataIndex n in the channel chunk matches data list n
			// in the data chunks.
			CHANNEL_COUNT = file.Trial.FileComponents.SelectMany(c => c.FileChannels).Count();
			START_TRIGGER = file.Trial.IsStartTriggerEnabled ? "Trigno Wireless System (start trigger)" : "None";
			STOP_TRIGGER = file.Trial.IsStopTriggerEnabled ? "Trigno Wireless System (stop trigger)" : "None";

			// The order of this list is the order in the file and in the index, so the header must
			// stay first and the channel chunk second.
			var chunks = new List<HPFChunk>
			{
				MakeHeaderChunk(file.Trial, file.ShpfVersion),
				MakeChannelChunk(file.Trial, linkSampling, linkFreq),
			};
			chunks.AddRange(MakeDataChunks(file.Trial));

			//Write initial HPF header
			var indexChunk = new DataBuffer();
			// Index chunk layout: type, a zero length slot, the entry count, then five longs per
			// chunk (sample start, samples per channel, chunk type, group, byte offset).
			indexChunk.Add((long)HPFChunk.ChunkType.INDEX);
			indexChunk.Add(0L);
			indexChunk.Add((long)chunks.Count);// length

			// Offsets are cumulative chunk lengths from the file start. After the loop locOffset
			// is the byte position where the index chunk begins, which is the value the header
			// needs.
			long locOffset = 0;// location offset
			foreach (var componentChunk in chunks)
			{
				indexChunk.Add(componentChunk.DataSampleStart);
				indexChunk.Add(componentChunk.DataPerChannel);
				indexChunk.Add((long)componentChunk.ChunkID);
				indexChunk.Add(componentChunk.GroupID);
				indexChunk.Add(locOffset);
				locOffset += componentChunk.ChunkLength;

			}

			// Adjust index chunk size
			var chunkSize = GetNext64KB(indexChunk.GetLength());
			// Pads to the next 64 KB boundary. When the length is already an exact multiple the
			// modulo is 0 and a whole extra chunkSize is reserved; for example 65536 bytes becomes
			// 131072. The same holds for every chunk padded this way.
			indexChunk.Reserve(chunkSize - (indexChunk.GetLength() % chunkSize));

			//write chunk data
			foreach (var component in chunks)
			{
				// Only the header holds the index location. It is patched into the bytes already
				// built, so this must happen before the write below.
				if (component.ChunkID == HPFChunk.ChunkType.HEADER)
					UpdateIndexLocation(component, locOffset);
				// The length slot was written as 65536; chunks that grew past one block get their
				// real length here.
				UpdateChunkLength(component, component.ChunkLength);
				_fileWritingStream.Write(component.ChunkData);
			}

			//write index chunk
			_fileWritingStream.Write(indexChunk.GetBytes());

			_fileWritingStream.Close();
		}

		public int GetNext64KB(int length)
		{
			// Rounds up to a whole number of 64 KB blocks: 100 bytes gives 65536, 70000 gives
			// 131072, and 0 gives 0.
			return (int)Math.Ceiling((length / 65536.0)) * BASE_CHUNK_LENGTH;
		}


		/// <summary>
		/// Find the maximum sample rate among all components and channels
		/// </summary>
		/// <param name="file">Open SHPF file</param>
		/// <param name="linkSampling">Resampling behavior for the file</param>
		/// <param name="linkFreq">Custom sampling frequency</param>
		/// <returns> maximum sample rate</returns>
		private double MaxSampleRate(IFileTrial file, LinkResampling linkSampling, double linkFreq)
		{
			// Starts at double.MinValue, so a trial with no channels returns that value, and the
			// rate dividers become 0 or negative.
			double maxSampleRate = double.MinValue;
			foreach (var component in file.FileComponents)
			{
				foreach (var channel in component.FileChannels)
				{
					if (channel.ChannelTiming == ChannelTiming.LinkTiming && linkSampling != LinkResampling.LegacyMaintainSampleRates)
					{
						switch (linkSampling)
						{
							case LinkResampling.SampleandHold:
								// 0.0135 s is one link frame, roughly 1 / 74.074; for example 2
								// samples per frame gives about 148.1 Hz.
								maxSampleRate = MaxSamplesPerFrame(channel) / 0.0135 > maxSampleRate ? MaxSamplesPerFrame(channel) / 0.0135 : maxSampleRate;
								break;
							case LinkResampling.PCHIP_Trigno_Frame:
							case LinkResampling.Linear_Trigno_Frame:
								maxSampleRate = TRIGNO_FRAME > maxSampleRate ? TRIGNO_FRAME : maxSampleRate;
								break;
							case LinkResampling.PCHIP_Custom:
							case LinkResampling.Linear_Custom:
								maxSampleRate = linkFreq > maxSampleRate ? linkFreq : maxSampleRate;
								break;
						}
						continue;
					}
					maxSampleRate = channel.SampleRate > maxSampleRate ? channel.SampleRate : maxSampleRate;
				}
			}

			return maxSampleRate;
		}


		/// <summary>
		/// Maximum channel length across all channels
		/// </summary>
		/// <param name="file">Open SHPF file</param>
		/// <param name="linkSampling">Resampling behavior for the file</param>
		/// <param name="linkFreq">Custom sampling frequency</param>
		/// <returns></returns>
		private double MaxChannelLength(IFileTrial file, LinkResampling linkSampling, double linkFreq)
		{
			double maxLength = 0;

			foreach (var chan in file.FileComponents.SelectMany(c => c.FileChannels))
			{
				// Each link-timed channel is tested against its raw sample count first, so a
				// resampled length is only considered when the raw data is already longer than the
				// current maximum.
				if (_data.SelectMany(channels => channels[chan.Guid].data).Count() > maxLength)
				{
					if (chan.ChannelTiming == ChannelTiming.LinkTiming && linkSampling != LinkResampling.LegacyMaintainSampleRates)
					{
						switch (linkSampling)
						{
							case LinkResampling.SampleandHold:
								maxLength = MaxSamplesPerFrame(chan) * file.DataStream.TotalNumFrames > maxLength ? MaxSamplesPerFrame(chan) * file.DataStream.TotalNumFrames : maxLength;
								break;
							case LinkResampling.PCHIP_Trigno_Frame:
							case LinkResampling.Linear_Trigno_Frame:
								maxLength = file.DataStream.TotalNumFrames > maxLength ? file.DataStream.TotalNumFrames : maxLength;
								break;
							case LinkResampling.PCHIP_Custom:
							case LinkResampling.Linear_Custom:
								maxLength = Math.Floor(file.CollectionLength * linkFreq) > maxLength ? Math.Floor(file.CollectionLength * linkFreq) : maxLength;
								break;
						}
						continue;
					}
					// Assigns the raw count directly; this is safe only because the guard above
					// ensures it is larger.
					maxLength = _data.SelectMany(channels => channels[chan.Guid].data).Count();
				}
			}
			return maxLength;
		}

		/// <summary>
		/// Find the number of samples per frame for a channel
		/// </summary>
		/// <param name="channel">One sensor channel</param>
		/// <returns>The number of samples per channel in the dataset</returns>
		private double MaxSamplesPerFrame(IFileChannel channel)
		{
			// Takes the largest per-frame count over every channel in every frame, not just the
			// one passed in, so all link channels get the same value.
			double maxCount = 0;
			foreach (var frame in _data)
				foreach (var channels in frame)
				{
					maxCount = channels.Value.data.Count() > maxCount ? channels.Value.data.Count() : maxCount;
				}
			return maxCount;
		}

		/// <summary>
		/// Create the total number of samples of all channels in the dataset
		/// </summary>
		/// <param name="file">Open SHPF file</param>
		/// <param name="linkSampling">Resampling behavior for the file</param>
		/// <param name="linkFreq">Custom sampling frequency</param>
		/// <returns>The total number of samples in the dataset</returns>
		private long TotalSamples(IFileTrial file, LinkResampling linkSampling, double linkFreq)
		{
			long totalSamples = 0;

			foreach (var component in file.FileComponents)
				foreach (var channel in component.FileChannels)
				{
					if (channel.ChannelTiming == ChannelTiming.LinkTiming && linkSampling != LinkResampling.LegacyMaintainSampleRates)
					{
						switch (linkSampling)
						{
							case LinkResampling.SampleandHold:
								// Sample-and-hold fills every frame up to the largest per-frame
								// count; for example 100 frames times 2 gives 200.
								totalSamples += _data.Length * (long)MaxSamplesPerFrame(channel);
								break;
							case LinkResampling.PCHIP_Trigno_Frame:
							case LinkResampling.Linear_Trigno_Frame:
								totalSamples += file.DataStream.TotalNumFrames;
								break;
							case LinkResampling.PCHIP_Custom:
							case LinkResampling.Linear_Custom:
								// Custom rate uses recording length times frequency, rounded down:
								// 10.5 s at 100 Hz gives 1050.
								totalSamples += (long)Math.Floor(file.CollectionLength * linkFreq);
								break;
						}
						continue;
					}
					totalSamples += _data.SelectMany(channels => channels[channel.Guid].data).Count();
				}
			return totalSamples;
		}


		/// <summary>
		/// Get the gain of the channel
		/// </summary>
		/// <param name="component">The component that contains the channel</param>
		/// <param name="channel">The channel</param>
		/// <returns></returns>
		private double GetChannelGain(IFileComponent component, IFileChannel channel)
		{
			// Channel types and component or range combinations not listed here keep a gain of 0,
			// and any type not named falls to 1.
			var gain = 0d;

			switch (channel.ChannelType)
			{
				case ChannelType.EvrelixChannel16bit:
				case ChannelType.EvrelixChannel32bit:
					if (component.Type == (int)ComponentType.EMG_Avanti_Sensor)
						gain = 1;
					else
					{
						if (component.DIOSettings == (byte)DIOSettings.DIO_0_or_2 || component.DIOSettings == (byte)DIOSettings.DIO_1_or_3)
							gain = 150;
						if (component.DIOSettings == (byte)DIOSettings.DIO_2_or_3 || component.DIOSettings == (byte)DIOSettings.DIO_all_same)
							gain = 300;
					}
					break;
				case ChannelType.ImpedanceChannel16bit:
					if (component.Type == (int)ComponentType.PSM_Sensor)
					{
						if (component.DIOSettings == (byte)DIOSettings.DIO_0_or_2)
							gain = 1015;
						else if (component.DIOSettings == (byte)DIOSettings.DIO_2_or_3)
							gain = 506;
						else
							gain = 2025;
					}
					if (component.Type == (int)ComponentType.IM_EMG_Sensor)
					{
						if (component.DIOSettings == (byte)DIOSettings.DIO_0_or_2)
							gain = 1813;
						else if (component.DIOSettings == (byte)DIOSettings.DIO_2_or_3)
							gain = 1413;
						else
							gain = 2221;
					}
					break;
				case ChannelType.OldKinematics16bit:
					gain = 8;
					break;
				case ChannelType.LegacyKinematics16bit:
					if (channel.RangeMax == 2)
						gain = 16384;
					if (channel.RangeMax == 4)
						gain = 8192;
					if (channel.RangeMax == 8)
						gain = 4096;
					if (channel.RangeMax == 16)
						gain = 2048;
					break;
				case ChannelType.Kinematics16bit:
					if (channel.RangeMax == 250)
						gain = 131;
					if (channel.RangeMax == 500)
						gain = 65.5;
					if (channel.RangeMax == 1000)
						gain = 32.8;
					if (channel.RangeMax == 2000)
						gain = 16.4;
					break;
				case ChannelType.AuxMap16bit:
					gain = 6;
					break;
				default:
					gain = 1;
					break;
			}

			return gain;
		}

		/// <summary>
		/// Update the index of a chunk
		/// </summary>
		/// <param name="header">The chunk to update</param>
		/// <param name="location">The new location of the chunk</param>
		private void UpdateIndexLocation(HPFChunk header, long location)
		{
			// Writes the 8 bytes in machine byte order at offset 28 of the header, which is the 0L
			// slot placed after type, length, the four ID bytes and the version (8 + 8 + 4 + 8).
			byte[] converted = BitConverter.GetBytes(location);
			for (var i = 0; i < converted.Length; i++)
			{
				header.ChunkData[INDEX_BYTE_LOCATION + i] = converted[i];
			}
		}

		/// <summary>
		/// Update the length of a chunk
		/// </summary>
		/// <param name="chunk">The chunk to update</param>
		/// <param name="length">The new length of the chunk</param>
		private void UpdateChunkLength(HPFChunk chunk, long length)
		{
			// Chunks exactly 64 KB long already carry that value from the buffer, so nothing is
			// rewritten.
			if (length == BASE_CHUNK_LENGTH)
				return; // no update needed, it is the default initialized chunk size

			byte[] converted = BitConverter.GetBytes(length);
			for (var i = 0; i < converted.Length; i++)
			{
				// Offset 8 is the length long, right after the 8-byte chunk type.
				chunk.ChunkData[CHUNK_LENGTH_LOCATION + i] = converted[i];
			}
		}

		/// <summary>
		/// Create the header chunk
		/// </summary>
		/// <param name="file">Open SHPF file</param>
		/// <param name="ShpfVersion">Version of the SHPF file</param>
		/// <returns>the header chunk</returns>
		private HPFChunk MakeHeaderChunk(IFileTrial file, int ShpfVersion)
		{
			var headerChunk = new HPFChunk(HPFChunk.ChunkType.HEADER, 0);

			// prepare all the data above the index offset
			var buffer = new DataBuffer();
			buffer.Add((long)HPFChunk.ChunkType.HEADER);
			// Every chunk starts with this default length; UpdateChunkLength replaces it when the
			// padded chunk is larger.
			buffer.Add((long)BASE_CHUNK_LENGTH); // x10000 base length
			buffer.Add(ID_D);
			buffer.Add(ID_A);
			buffer.Add(ID_T);
			buffer.Add(ID_X);
			buffer.Add(FILE_VERSION);// file version 
			// Must stay at byte offset 28 (INDEX_BYTE_LOCATION) so UpdateIndexLocation overwrites
			// it.
			buffer.Add(0L); // placeholder for the index location, filled in before writing
			buffer.Add(Encoding.ASCII.GetBytes("<HeaderInfoV1>"));
			// The date and numeric fields are written with fixed formats so the metadata text does
			// not depend on the machine culture.
			buffer.Add(Encoding.ASCII.GetBytes($"<RecordingDate>{file.RecordDate:yyyy/MM/dd H:mm:ss.fffffff}</RecordingDate>"));
			buffer.Add(Encoding.ASCII.GetBytes("<TestRunID>0</TestRunID>"));
			buffer.Add(Encoding.ASCII.GetBytes("<TestRunName>N/A</TestRunName>"));
			buffer.Add(Encoding.ASCII.GetBytes("<SetRunID>0</SetRunID>"));
			buffer.Add(Encoding.ASCII.GetBytes("<SetRunName>N/A</SetRunName>"));
			buffer.Add(Encoding.ASCII.GetBytes("<RepRunID>0</RepRunID>"));
			buffer.Add(Encoding.ASCII.GetBytes("<RepRunName>N/A</RepRunName>"));
			buffer.Add(Encoding.ASCII.GetBytes("<TestConfigName>N/A</TestConfigName>"));
			buffer.Add(Encoding.ASCII.GetBytes("<SubjectID>0</SubjectID>"));
			buffer.Add(Encoding.ASCII.GetBytes("<SubjectName>N/A</SubjectName>"));
			buffer.Add(Encoding.ASCII.GetBytes("<OperatorID>0</OperatorID>"));
			buffer.Add(Encoding.ASCII.GetBytes("<OperatorName>N/A</OperatorName>"));
			buffer.Add(Encoding.ASCII.GetBytes($"<Comments>Converted from SHPF V{ShpfVersion}</Comments>"));
			buffer.Add(Encoding.ASCII.GetBytes("</HeaderInfoV1>"));

			// adjust buffer size
			var chunkSize = GetNext64KB(buffer.GetLength());
			buffer.Reserve(chunkSize - (buffer.GetLength() % chunkSize));

			// load the data buffer into the chunk
			headerChunk.AddChunkData(buffer.GetBytes());

			return headerChunk;
		}

		/// <summary>
		/// Create the channel chunk
		/// Contains all relevant channel information
		/// </summary>
		/// <param name="file">Open SHPF file</param>
		/// <param name="linkSampling">Resampling behavior for the file</param>
		/// <param name="linkFreq">Custom sampling frequency</param>
		/// <returns>the HPF chunk with the channel information</returns>
		private HPFChunk MakeChannelChunk(IFileTrial file, LinkResampling linkSampling, double linkFreq)
		{
			var channelChunk = new HPFChunk(HPFChunk.ChunkType.CHANNEL_INFO, 0);

			// start constructing the channel buffer for the channel primary hex value and final chunk size
			var buffer = new DataBuffer();
			buffer.Add((long)HPFChunk.ChunkType.CHANNEL_INFO);
			buffer.Add((long)BASE_CHUNK_LENGTH); // x10000 base length
			// The int overload of Add is used here, unlike the long type and length before it.
			buffer.Add(0);// encoding type
			buffer.Add(CHANNEL_COUNT);
			// add the channel information data
			buffer.Add(Encoding.ASCII.GetBytes("<ChannelInformationData>"));

			int index = 0;
			foreach (var component in file.FileComponents)
			{
				// Counts only non-link channels and restarts for each component; GetChannelName
				// uses it for the dEMG lettering.
				int avantiIndex = 0;
				// gather the channel information for each channel
				foreach (var channel in component.FileChannels)
				{
					string data = "";
					if (channel.ChannelTiming == ChannelTiming.LinkTiming)
					{//Link timing reference
						data = MakeLinkChannel(component, channel, linkSampling, linkFreq, index);
					}
					else
					{
						data = MakeAvantiChannel(component, channel, index, avantiIndex);
						avantiIndex++; // all sensors that use avanti increment the avanti count
					}
					index++;
					buffer.Add(Encoding.ASCII.GetBytes(data));
				}
			}

			buffer.Add(Encoding.ASCII.GetBytes("</ChannelInformationData>"));

			// adjust buffer size
			var chunkSize = GetNext64KB(buffer.GetLength());
			buffer.Reserve(chunkSize - (buffer.GetLength() % chunkSize));

			channelChunk.AddChunkData(buffer.GetBytes());
			return channelChunk;
		}


		/// <summary>
		/// Create a channel  data chunk block
		/// </summary>
		/// <param name="comp">Open SHPF file component</param>
		/// <param name="chan">One IFileChannel of the component</param>
		/// <param name="index">Index of the channel within the entire file</param>
		/// <param name="avanticount">Index of the Avanti channel within the component</param>
		/// <returns>A string summary of the channel</returns>
		private string MakeAvantiChannel(IFileComponent comp, IFileChannel chan, int index, int avanticount)
		{
			return "<ChannelInformation>"
					+ $"<Name>{comp.Name}: {GetChannelName(comp, chan, avanticount)}</Name>"
					+ $"<InternalName>{chan.InternalName}</InternalName>"
					+ $"<Unit>{GetChannelUnit(chan)}</Unit>"
					+ "<Color>#000000</Color>"
					+ "<ChannelType>RandomDataChannel</ChannelType>"
					+ "<AssignedTimeChannelIndex>-1</AssignedTimeChannelIndex>"
					+ "<DataType>Float</DataType>" //Always float
					+ $"<DataIndex>{index}</DataIndex>"
					+ $"<RangeMin>{chan.RangeMin.ToString(_usCultureInfo)}</RangeMin>"
					+ $"<RangeMax>{chan.RangeMax.ToString(_usCultureInfo)}</RangeMax>"
					+ $"<InternalGain>1</InternalGain>"
					+ $"<InternalOffset>0</InternalOffset>"
					+ $"<ExternalGain>{GetChannelGain(comp, chan).ToString(_usCultureInfo)}</ExternalGain>"
					+ $"<ExternalOffset>0</ExternalOffset>"
					+ $"<PerChannelSampleRate>{chan.SampleRate.ToString(_usCultureInfo)}</PerChannelSampleRate>"
					+ $"<RequestedPerChannelSampleRate>{MAX_SAMPLE_RATE.ToString(_usCultureInfo)}</RequestedPerChannelSampleRate>"
					+ $"<PerChannelBaseFrequencyDivider>{(chan.SampleRate / MAX_SAMPLE_RATE).ToString(_usCultureInfo)}</PerChannelBaseFrequencyDivider>"
					+ $"<PhysicalChannelNumber>{index}</PhysicalChannelNumber>"
					+ $"<SystemChannelNumber>{index}</SystemChannelNumber>"
					+ "<UsesSensorValues>True</UsesSensorValues>"
					+ $"<StartTrigger>{START_TRIGGER}</StartTrigger>"
					+ $"<StopTrigger>{STOP_TRIGGER}</StopTrigger>"
					+ $"<RequestedNumberOfSamples>{TOTAL_FILE_SAMPLES}</RequestedNumberOfSamples>"
					+ "</ChannelInformation>";
		}

		/// <summary>
		/// Create a link data chunk block
		/// </summary>
		/// <param name="comp">Open SHPF file component</param>
		/// <param name="chan">One IFileChannel of the component</param>
		/// <param name="linkSampling">Resampling behavior for the file</param>
		/// <param name="linkFreq">Custom sampling frequency</param>
		/// <param name="index">Index of the channel within the entire file</param>
		/// <returns>A string summary of the channel</returns>
		private string MakeLinkChannel(IFileComponent comp, IFileChannel chan, LinkResampling linkSampling, double linkFreq, int index)
		{
			// Determine link timing behavior
			double linkSampleRate = 0;
			switch (linkSampling)
			{
				case LinkResampling.SampleandHold:
					// Must match the SampleandHold case in MaxSampleRate so the divider below
					// matches the rate used there.
					linkSampleRate = MaxSamplesPerFrame(chan) / 0.0135; // Samples per frame over the frame duration
					break;
				case LinkResampling.PCHIP_Trigno_Frame:
				case LinkResampling.Linear_Trigno_Frame:
					linkSampleRate += TRIGNO_FRAME; // Frame rate
					break;
				case LinkResampling.PCHIP_Custom:
				case LinkResampling.Linear_Custom:
					linkSampleRate += linkFreq; // Custom frequency
					break;
				case LinkResampling.LegacyMaintainSampleRates:
					linkSampleRate = chan.SampleRate; // The channel's own rate
					break;
			}

			return "<ChannelInformation>"
					+ $"<Name>{comp.Name}: {GetChannelName(comp, chan)}</Name>"
					+ $"<InternalName>{chan.InternalName}</InternalName>"
					+ $"<Unit>{GetChannelUnit(chan)}</Unit>"
					+ "<Color>#000000</Color>"
					+ "<ChannelType>RandomDataChannel</ChannelType>"
					+ "<AssignedTimeChannelIndex>-1</AssignedTimeChannelIndex>"
					+ "<DataType>Float</DataType>" //Always float
					+ $"<DataIndex>{index}</DataIndex>"
					+ $"<RangeMin>{chan.RangeMin.ToString(_usCultureInfo)}</RangeMin>"
					+ $"<RangeMax>{chan.RangeMax.ToString(_usCultureInfo)}</RangeMax>"
					+ $"<PerChannelSampleRate>{linkSampleRate.ToString(_usCultureInfo)}</PerChannelSampleRate>"
					+ $"<PerChannelBaseFrequencyDivider>{(linkSampleRate / MAX_SAMPLE_RATE).ToString(_usCultureInfo)}</PerChannelBaseFrequencyDivider>"
					+ $"<PhysicalChannelNumber>{index}</PhysicalChannelNumber>"
					+ $"<SystemChannelNumber>{index}</SystemChannelNumber>"
					+ "<UsesSensorValues>True</UsesSensorValues>"
					+ $"<StartTrigger>{START_TRIGGER}</StartTrigger>"
					+ $"<StopTrigger>{STOP_TRIGGER}</StopTrigger>"
					+ $"<RequestedNumberOfSamples>{TOTAL_FILE_SAMPLES}</RequestedNumberOfSamples>"
					+ "</ChannelInformation>";
		}

		/// <summary>
		/// Get the rich channel name, as Legacy channel names do not contain component hierarchy
		/// </summary>
		/// <param name="component">Open SHPF file component</param>
		/// <param name="channel">One IFileChannel of the component</param>
		/// <param name="chanNumber">Index of the channel within the component</param>
		/// <returns></returns>
		private string GetChannelName(IFileComponent component, IFileChannel channel, int chanNumber = 0)
		{

			// Modify channel name when using legacy driver
			// dEMG channels have prefix protocol
			string name = "";
			// Only the first four non-link channels of this component type and DIO setting can be
			// given dEMG letters.
			if(component.Type == (int)ComponentType.Avanti_MyoMuscle 
				&& component.DIOSettings == (byte)DIOSettings.DIO_2_or_3
				&& chanNumber < 4) // Posibly DynamicEMG
			{ 
				// All of the first four channels must be 16-bit and sampled at 2000 Hz or more;
				// otherwise the stored channel name is used.
				if(component.FileChannels.Take(4).All(chan => chan.ChannelType == ChannelType.EvrelixChannel16bit && chan.SampleRate >= 2000))
				{//If true we have a dEMG
					if (chanNumber == 0)
						name = "dEMG.A " + component.SensorNumber;
					if (chanNumber == 1)
						name = "dEMG.B " + component.SensorNumber;
					if (chanNumber == 2)
						name = "dEMG.C " + component.SensorNumber;
					if (chanNumber == 3)
						name = "dEMG.D " + component.SensorNumber;
					return name;
				}
			}
			name = channel.Name;

			return name;
		}

		/// <summary>
		/// Get the string version of the channel unit
		/// </summary>
		/// <param name="Channel"></param>
		/// <returns></returns>
		private string GetChannelUnit(IFileChannel Channel)
		{
			//EMG should be V not uV
			if (Channel.Units == Unit.Microvolt && Channel.ChannelType == ChannelType.EvrelixChannel16bit)
				return "V";

			//Default unit conversion
			return Channel.Units.ToString();
		}

		//Format all data as a double per channel
		private Dictionary<int, List<double>> FormatComponentData(IFileTrial file)
		{
			var formatted = new Dictionary<int, List<double>>();

			int index = 0;
			foreach (var chan in file.FileComponents.SelectMany(c => c.FileChannels))
			{
				formatted.Add(index, new List<double>());

				for (int f = 0; f < _data.Length; f++)
				{
					// Values are appended frame by frame, so each list holds the channel's samples
					// in recording order.
					// Microvolt channels labelled V by GetChannelUnit are written in volts.
					if (chan.Units == Unit.Microvolt && chan.ChannelType == ChannelType.EvrelixChannel16bit)
					{
						foreach (var value in _data[f][chan.Guid].data)
						{
							formatted[index].Add(value / 1000000d);
						}
						continue;
					}
					formatted[index].AddRange(_data[f][chan.Guid].data);
				}

				index++;
			}
			return formatted;
		}

		/// <summary>
		/// Add channel data to the output.
		/// Dependent on only having 1 guid species.
		/// </summary>
		/// <param name="file"></param>
		/// <returns></returns>
		private List<HPFChunk> MakeDataChunks(IFileTrial file)
		{
			var chunks = new List<HPFChunk>();
			var data = FormatComponentData(file);

			long index = 0;

			// add data chunks until all the data is written
			int channelStartSize = DATA_HEADER_SIZE + (DATA_CHANNEL_SIZE * CHANNEL_COUNT);
			// One 64 KB extent per chunk for each started 300 s of recording: 650 s gives 3, so
			// chunks hold up to 196608 bytes before their headers.
			double chunksPerSecond = 1 + Math.Floor(file.CollectionLength / 300); // base chunks is 1, and 1 chunk for every 5 mins (300 seconds) of recording length
			//Calculate how many chunks are needed by the number of sample per extent needed/ (extents per channels)
			int chunkCount = (int)Math.Ceiling(MAX_CHANNEL_LENGTH * CHANNEL_COUNT * sizeof(float) / (BASE_CHUNK_LENGTH * chunksPerSecond - channelStartSize));
			int remElements = (int)MAX_CHANNEL_LENGTH;
			while (remElements > 0)
			{
				// calculate samples that will fit into the chunk
				int numElements = (int)Math.Floor(MAX_CHANNEL_LENGTH / chunkCount);
				if (remElements < numElements)
					numElements = remElements;
				var totalChunkSize = numElements * sizeof(float);

				//make the chunk
				chunks.Add(new HPFChunk(HPFChunk.ChunkType.DATA, 0));

				var buffer = new DataBuffer();
				buffer.Add((long)HPFChunk.ChunkType.DATA);
				buffer.Add((long)BASE_CHUNK_LENGTH); // x10000 base length	
				buffer.Add(0);// encoding type

				buffer.Add(index); // initial sample number
				buffer.Add(CHANNEL_COUNT); // count of channels

				// Reset because the estimate above reused this variable; these offsets are counted
				// from the start of the chunk.
				channelStartSize = DATA_HEADER_SIZE + (DATA_CHANNEL_SIZE * CHANNEL_COUNT);
				// start and stop index of channel
				for (int i = 0; i < CHANNEL_COUNT; i++)
				{
					// Each channel gets a 4-byte offset and a 4-byte length, the 8 bytes per
					// channel counted in DATA_CHANNEL_SIZE.
					buffer.Add(channelStartSize);
					buffer.Add(totalChunkSize);
					channelStartSize += totalChunkSize;
				}

				// arrange data in chunk
				for (int i = 0; i < CHANNEL_COUNT; i++)
				{
					// Channel blocks are laid out one after another, not interleaved; channels
					// shorter than MAX_CHANNEL_LENGTH are padded with zeros.
					for (var k = (int)index; k < index + numElements; k++)
					{
						if (data[i].Count > k)
							buffer.Add((float)data[i][k]);
						else
							buffer.Add(0f);// needs to be zero legacy driver can not handle nulls
					}
				}

				// adjust buffer size
				var chunkSize = GetNext64KB(buffer.GetLength());
				buffer.Reserve(chunkSize - (buffer.GetLength() % chunkSize));

				// set chunk data
				chunks.Last().AddChunkData(buffer.GetBytes());
				// The index entry for this chunk records its first sample and how many samples per
				// channel it holds.
				chunks.Last().SetChannelDataInfo(index, numElements);

				// reset for new chunk
				index += numElements;
				remElements -= numElements;
			}


			return chunks;
		}

		public enum LinkResampling
		{
			SampleandHold = 0,
			PCHIP_Trigno_Frame = 1,
			PCHIP_Custom = 2,
			Linear_Trigno_Frame = 3,
			Linear_Custom = 4,
			/// <summary>
			/// Link channels keep their own sample rates and samples, like the other channels.
			/// </summary>
			LegacyMaintainSampleRates = 5,
		}
	}
}
