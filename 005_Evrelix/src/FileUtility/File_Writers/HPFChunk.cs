/*
 * Holds one chunk of an output file: its type code, group id, a copy of its bytes with their
 * length, and the first sample and per-channel sample count.
 */
using static FileUtility.File_Writers.HPFChunk;

namespace FileUtility.File_Writers
{
	/// <summary>
	/// Class HPF chunk that is included in a written HPF file
	/// </summary>
	public class HPFChunk
	{
		public enum ChunkType
		{
			HEADER = 4096,
			CHANNEL_INFO = 8192,
			DATA = 12288,
			EVENT_DEFINITION = 16384,
			EVENT_DATA = 20480,
			INDEX = 24576
		}

		/// <summary>
		/// Both stay -1 until SetChannelDataInfo is called.
		/// </summary>
		public long DataSampleStart { get; internal set; } = -1;
		public long DataPerChannel { get; internal set; } = -1;

		public HPFChunk(ChunkType chunkid, long groupid)
		{
			ChunkID = chunkid;
			GroupID = groupid;
		}

		public bool AddChunkData(byte[] array)
		{
			// The array is copied, so later changes to the caller's array do not reach ChunkData.
			ChunkData = new byte[array.Length];
			Array.Copy(array, ChunkData, array.Length);
			ChunkLength = array.Length;
			return true;
		}

		public bool SetChannelDataInfo(long dataStartSample, long dataPerChannel)
		{
			DataSampleStart = dataStartSample;
			DataPerChannel = dataPerChannel;
			return true;
		}

		public ChunkType ChunkID { get; internal set; }
		public byte[] ChunkData { get; internal set; }
		public long ChunkLength { get; internal set; }
		public long GroupID { get; internal set; }
	}
}
